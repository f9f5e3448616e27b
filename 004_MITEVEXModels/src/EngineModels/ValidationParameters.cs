/*
 * Holds an optional two-factor code and challenge, plus a flag for signing builder codes, used in
 * validation.
 */
namespace MITEVEX.Models.EngineModels;

public class ValidationParameters
{
	public string? TwoFactorAuthenticationCode { get; set; }
	public string? Challenge { get; set; }
	public bool IsRequiredToSignBuilderCodes { get; set; }
}
