/*
 * Plain holders for a payment's coin, amounts, transaction id and status, and for a selectable
 * coin with a message.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.UIModels;

/// <summary>
/// Both amounts may be null, and the constructor sets every property from its arguments.
/// </summary>
public class Payment
{
    public Payment(string paymentCoin, decimal? paymentAmount, decimal? amountDue, string alfaCoinsTransactionId, PaymentStatusResult paymentStatusResult)
    {
        PaymentCoin = paymentCoin;
        PaymentAmount = paymentAmount;
        AlfaCoinsTransactionId = alfaCoinsTransactionId;
        PaymentStatusResult = paymentStatusResult;
        AmountDue = amountDue;
    }

    public string? PaymentCoin { get; set; }
    public decimal? PaymentAmount { get; set; }
    public string AlfaCoinsTransactionId { get; set; }
    public PaymentStatusResult PaymentStatusResult { get; set; }
    public decimal? AmountDue { get; set; }
}

/// <summary>
/// Pairs a coin identifier with an optional message to show alongside it.
/// </summary>
public class PaymentCoin
{
    public PaymentCoin(string coin, string message)
    {
        Coin = coin;
        CoinMessage = message;
    }

    public string Coin { get; set; }
    public string? CoinMessage { get; set; }
}
