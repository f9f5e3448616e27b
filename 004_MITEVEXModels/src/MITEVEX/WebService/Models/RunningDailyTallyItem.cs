namespace MITEVEX.WebService.Models;

public class RunningDailyTallyItem
{
    public int BillingAccountId { get; set; }
    public DateTime AsAtDate { get; set; }
    public decimal RunningTotal { get; set; }
    public DateTime UpdatedAt { get; set; }
}
