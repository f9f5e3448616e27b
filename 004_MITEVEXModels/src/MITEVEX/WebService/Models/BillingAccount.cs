namespace MITEVEX.WebService.Models;

public class BillingAccount
{
    public int BillingAccountId { get; set; }
    public string BillingAccountName { get; set; }
    public AccountUserEmails AccountUserEmails { get; set; } = new();
}

public class AccountUserEmails
{
    public string LoggedInUserEmail { get; set; }
    public string PrimaryUserEmail { get; set; }
    public List<string> OtherUserEmails { get; set; } = new();
}
