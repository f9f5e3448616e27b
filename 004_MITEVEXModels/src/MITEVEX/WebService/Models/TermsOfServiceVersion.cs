namespace MITEVEX.WebService.Models;

public class TermsOfServiceVersion
{
    public int Id { get; set; }
    public int Version { get; set; }
}
