namespace MITEVEX.WebService.Models;

public class PaymentStatusResult
{
    public string Status { get; set; }
    public PaymentStatus PaymentStatus { get; set; }
    public DateTime? DateTime_UTC { get; set; }
    /// <summary>
    /// The coin's type code.
    /// </summary>
    public string Type { get; set; }
    public string Currency { get; set; }
    public string Address { get; set; }
    public decimal? CoinAmount { get; set; }
    public decimal CoinRequestedAmount { get; set; }
    public decimal CoinReceivedAmount { get; set; }
    public int RequiredConfirmations { get; set; }
    /// <summary>
    /// On-chain transactions by transaction id.
    /// </summary>
    public Dictionary<string, OnChainTransactionIDs> TxIDs { get; set; }
}

public class OnChainTransactionIDs
{
    public int? TransactionConfirmations { get; set; }
}
