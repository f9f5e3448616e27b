namespace MITEVEX.Models.EngineModels;

/// <summary>
/// The 'classification' of a coin
/// </summary>
public enum CoinClassification
{
    /// <summary>
    /// None is 0, the unset value. Members are numbered by position, so inserting one renumbers
    /// those after it.
    /// </summary>
    None,
    /// <summary>
    /// This is a Bitcoin
    /// </summary>
    BTC,

    /// <summary>
    /// This is an Ethereum
    /// </summary>
    ETH,
    /// <summary>
    /// This is an alt coin that that is not BTC or ETH
    /// </summary>
    Alts,
    /// <summary>
    /// This is a stablecoin
    /// </summary>
    Stable,
    /// <summary>
    /// This is a fiat currency
    /// </summary>
    Fiat,

    /// <summary>
    /// This is an NFT
    /// </summary>
    NFT
}
