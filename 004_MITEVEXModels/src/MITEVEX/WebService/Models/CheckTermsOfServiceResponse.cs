namespace MITEVEX.WebService.Models;

public class CheckTermsOfServiceResponse
{
    public bool IsRequiredVersionMet { get; set; }
    public TermsOfServiceVersion RequiredVersion { get; set; }
    /// <summary>
    /// Null when the user has signed no terms yet.
    /// </summary>
    public AcknowledgedTermsOfService LatestSigned { get; set; }
}

public class AcknowledgedTermsOfService
{
    public TermsOfServiceVersion TermsOfServiceVersion { get; set; }
}
