namespace MITEVEX.WebService.Models;

public class UserAffiliates
{
    public string ReferredBy { get; set; }
    public List<string> AffiliatedUsers { get; set; } = new();
}
