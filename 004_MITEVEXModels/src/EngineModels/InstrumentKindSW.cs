namespace MITEVEX.Models.EngineModels
{
    /// <summary>
    /// This is the standardised representation/classification of instruments in sandwich.
    /// </summary>
    public enum InstrumentKindSW
    {
        /// <summary>
        /// Unlike InstrumentKind, perps and futures split by how the multiplier is measured:
        /// inverse, linear or quanto. There is no Margin member; spot margin maps to Spot. Mapping
        /// to InstrumentKind folds each pair back into Perp or Future. With 1 contract = 10 USD, 5
        /// inverse contracts are 50 USD; with 1 contract = 10 BTC, 5 linear contracts are 50 BTC.
        /// None is 0, the unset value.
        /// </summary>
        None,
        /// <summary>
        /// Spot trade where base currency is bought for quote currency. Spot margin trades are also considered spot currently.
        /// </summary>
        Spot,

        /// <summary>
        /// A non-expiring perp where contract size (ie multiplier) is measured in terms of an asset in currency terms.
        /// Eg 1 contract = 10 USD
        /// </summary>
        Inverse_Perp,
        /// <summary>
        /// An expiring future where contract size (ie multiplier) is measured in terms of an asset in currency terms.
        /// Eg 1 contract = 10 USD
        /// </summary>
        Inverse_Future,

        /// <summary>
        /// A non-expiring perp where contract size (ie multiplier) is measured in terms of number or fraction of an underlying asset.
        /// Eg 1 contract = 10 BTC
        /// </summary>
        Linear_Perp,

        /// <summary>
        /// An expiring future where contract size (ie multiplier) is measured in terms of number or fraction of an underlying asset.
        /// Eg 1 contract = 10 BTC
        /// </summary>
        Linear_Future,

        /// <summary>
        /// A non-expiring perp where contract size (ie multiplier) is measured in terms of some arbitrary unit e.g. contract, share, bananas etc.
        /// those units cannot be mapped to an underlying currency (e.g. BTC) with certainty and neither does it mapp to
        /// THE number or fraction of an undelying asset with certainty
        /// For simplicity sake we call this as a "quanto" because it is consistent or similar to how both inverse and linear
        /// can be considered as "quanto" as well... or simply an indeterminate form with certain quantities undefined.. :-)
        /// </summary>
        Quanto_Perp,
        /// <summary>
        /// An expiring future where contract size (ie multiplier) is measured in terms of some arbitrary unit e.g. contract, share, bananas etc.
        /// those units cannot be mapped to an underlying currency (e.g. BTC) with certainty and neither do they map to
        /// THE number or fraction of an undelying asset with certainty
        /// For simplicity sake we call this as a "quanto" because it is consistent or similar to how both inverse and linear
        /// can be considered as "quanto" as well... or simply an indeterminate form with certain quantities undefined.. :-)
        /// </summary>
        Quanto_Future,


        /// <summary>
        /// Any type of option for any currency e.g. puts and calls, exotics etc.
        /// </summary>
        Option
    }
}
