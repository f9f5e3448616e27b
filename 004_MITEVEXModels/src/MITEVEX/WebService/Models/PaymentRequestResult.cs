namespace MITEVEX.WebService.Models;

public class PaymentRequestResult
{
    public string Id { get; set; }
    public string Address { get; set; }
    public decimal CoinAmount { get; set; }
}
