namespace MITEVEX.WebService.Models;

public class OutstandingTransaction
{
    public string AlfaCoinsTransactionId { get; set; }
    public PaymentStatus PaymentStatus { get; set; }
}
