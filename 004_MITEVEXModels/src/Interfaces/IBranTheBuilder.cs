using MITEVEX.WebService.Models;
namespace MITEVEX.Models.Interfaces;

public interface IBranTheBuilder
{
    /// <summary>
    /// Checks whether the wallet address has already signed a Builder Code or not
    /// </summary>
    Task<bool?> HasSignedSandwichBuilderCode(ExchangeSite site, ExchangeName exchange, string walletAddressOrAccountNumber);
    /// <summary>
    /// secret and thirdEntry are optional and default to empty strings.
    /// </summary>
    Task<string> GenerateSignBuilderCodeUrl(ExchangeName exchangeName, string key, string secret = "", string thirdEntry = "");
}
