namespace MITEVEX.WebService.Models;

public class CreditsUsedByUser
{
    public DateTime AsAtDate { get; set; }
    public string Email { get; set; }
    public long CreditsUsed { get; set; }
}
