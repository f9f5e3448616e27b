/*
 * Result of validating an API key: its metadata, a Valid flag and an Error text. Expiry may be
 * null.
 */
namespace MITEVEX.Models.EngineModels;

public class SWApiKeyValidationResultInfo
{
	public DateTime Created { get; set; }
	public DateTime? Expiry { get; set; }
	public string EmailAddress { get; set; }
	public string Name { get; set; }
	public string Permissions { get; set; }
	public string Tag { get; set; }
    public long UserID { get; set; }
	public bool Valid { get; set; }
	public string Error { get; set; }
}
