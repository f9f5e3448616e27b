namespace MITEVEX.WebService.Models;

public class SandwichUser
{
    public string Email { get; set; }
    public string Name { get; set; }
    public bool IsGuest { get; set; }
    public string AffiliateCode { get; set; }
    public string SandwichToken { get; set; }
    public int? SessionId { get; set; }
    public int? SingedInDeviceId { get; set; }
    public List<Permission> Permissions { get; set; } = new();
}
