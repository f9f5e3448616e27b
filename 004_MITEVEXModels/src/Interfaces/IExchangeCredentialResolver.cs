/*
 * Describes which credentials an exchange and site need (key, secret, password, third entry) and
 * their formats, namely a long hex key or a 32-byte Base58 secret.
 */
using MITEVEX.WebService.Models;
namespace MITEVEX.Models.Interfaces;
public interface IExchangeCredentialResolver
{
    bool ExchangeNeedsApiKey { get; }
    bool ExchangeNeedsApiSecret { get; }
    bool ExchangeNeedsApiPassword { get; }
    bool ExchangeNeedsApiThirdEntry { get; }
    bool ExchangeApiKeyIsLongHex { get; }
    bool ExchangeApiSecretIs32ByteBase58 { get; }
    ExchangeName ExchangeName { get; }
    ExchangeSite ExchangeSite { get; }
}
