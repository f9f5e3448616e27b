namespace MITEVEX.WebService.Models;

public class BillingDeposit
{
    public DateTime DepositsTime { get; set; }
    public string PaymentCurrency { get; set; }
    public decimal PaymentAmount { get; set; }
    public long CreditsAdded { get; set; }
    public string TransactionIdOrBankAccountNum { get; set; }
    public string Description { get; set; }
}
