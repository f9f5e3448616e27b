namespace MITEVEX.Models.EngineModels
{
    /// <summary>
    /// This is used to specify the different currency types that are referred to by the sandwich engine
    /// - use sensibly!
    /// </summary>
    public enum CurrencyType
    {
        /// <summary>
        /// None is 0, so an unset CurrencyType field, such as ISWInstrument.MultiplierCurrencyType
        /// or IBBO.SizeCurrencyType, reads None. Inserting a member renumbers those after it.
        /// </summary>
        None,

        /// <summary>
        /// This is either the currency being bought or the currency that has been borrowed for margin trading
        /// - this is the what is traded in the instrument being referenced
        /// </summary>
        BaseCurrency,

        /// <summary>
        /// This is the currency being used to buy the base currency
        /// - this is the currency that the instrument being referenced is priced in
        /// </summary>
        QuoteCurrency,

        /// <summary>
        /// This is denomination of the instrument for delivery purposes
        /// </summary>
        SettlementCurrency,

        /// <summary>
        /// This requires further context as what it means highly depends on instrument. OPeration requires specific instrument... 
        /// </summary>
        Contracts,
    
        /// <summary>
        /// Use the sandwich engine's user settings to decide the currency to use
        /// </summary>
        UserCurrency,

        /// <summary>
        /// This is the currency being used for the instrument's multiplier
        /// </summary>
        MultiplierCurrency,






    }
}
