namespace MITEVEX.Models.Interfaces;

/// <summary>
/// Implementers must also provide the builder code members of IBranTheBuilder.
/// </summary>
public interface IApiKeyEntryHelper : IBranTheBuilder
{
    /// <summary>
    /// Important: the API key is either the private key (prefixed with 0x) or the API secret. 
    /// Lighter's API key, index and L1 address are finicky :(. Reference: 
    /// https://docs.lighter.xyz/typescript-sdk/4-account-types#standard
    /// https://docs.lighter.xyz/typescript-sdk/4-account-types#using-api-key
    /// </summary>
    Task<string> TryGetLighterKeyIndex(string apiKey, string apiKey1);
    /// <summary>
    /// The account index is passed as a string, as TryGetLighterKeyIndex returns it.
    /// </summary>
    Task<string> TryGetLighterL1Address(string accountIndex);
    string GetLighterSignerValidationErrors();

}
