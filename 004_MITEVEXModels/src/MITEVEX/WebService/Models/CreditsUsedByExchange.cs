namespace MITEVEX.WebService.Models;

public class CreditsUsedByExchange
{
    public DateTime AsAtDate { get; set; }
    public ExchangeName Exchange { get; set; }
    public long CreditsUsed { get; set; }
}
