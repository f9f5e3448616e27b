namespace MITEVEX.WebService.Models;

public enum ExchangeInstrumentKind
{
    /// <summary>
    /// None is -1, so Spot is 0 and becomes the default value instead of None.
    /// </summary>
    None = -1,
    Spot,
    Margin,
    Future,
    Swap,
    Option,
    Unified,
    UnifiedDerivatives,
    CrossMargin,
    IsolatedMargin,
    USDTMarginedFuture,
    CoinMarginedFuture,
    InversePerpetual,
    USDTPerpetual,
    InverseFuture,
    USDCPerpetual,
    Derivative,
    UnifiedTrading,
    InverseDerivative,
    Funding,
    NFT,
    Wallet,
    Claimable,
    Vault,
    Farm,
    App,
    USDCFuture,
    LinearDerivative,
    Earn,
    Saving,
    Staking,
    Mining,
}
