namespace MITEVEX.WebService.Models;

public class UserExists
{
    public bool Exists { get; set; }
    public bool AuthenticationConfigured { get; set; }
}
