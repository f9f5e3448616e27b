namespace MITEVEX.WebService.Models;

public class AcknowledgedBillingPolicy
{
    public int PolicyId { get; set; }
}
