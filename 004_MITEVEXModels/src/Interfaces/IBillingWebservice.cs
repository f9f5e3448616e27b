/*
 * Async calls that read the billing account, deposits, running tallies, credit usage by exchange
 * and by user, incomplete payments, payment history and affiliates. Other calls create a payment
 * request, check its status, and update or check an affiliate code.
 */
using MITEVEX.WebService.Models;
namespace MITEVEX.Models.Interfaces;

public interface IBillingWebservice
{
    Task<BillingAccount> GetBillingAccount();
    Task<List<BillingDeposit>> GetRecentDeposits();
    Task<List<RunningDailyTallyItem>> GetRunningTally();
    /// <summary>
    /// Returns one tally item, where GetRunningTally returns the whole list.
    /// </summary>
    Task<RunningDailyTallyItem> GetLatestRunningTotalItem();
    Task<List<CreditsUsedByExchange>> GetCreditsUsedByExchange();
    Task<List<CreditsUsedByUser>> GetDailyCreditsUsedByUser();
    Task<List<OutstandingTransaction>> GetAllIncompletePayments();
    Task<List<BillingDeposit>> GetPaymentHistory();
    Task<UserAffiliates> GetUserAffiliates();
    Task<PaymentStatusResult> GetPaymentStatus(string alfaCoinsTransactionId);
    Task<PaymentRequestResult> CreatePaymentRequest(string currency, decimal amountUSD);
    Task<bool> UpdateUserAffiliate(string newCode);
    Task<bool> CheckAffiliateCodeStatus(string affiliateCode);//returns true if address has been used, don't use for cached result!!
}
