/*
 * Holds one instrument's available balances for two currencies, each also given in the user's
 * currency, plus spot-and-net-mode buying and selling power in that currency. Every value sits in
 * a private field behind a plain get/set property, except the second currency, which is a public
 * field. Because this is a record, the generated equality compares all of these fields, so two
 * DTOs are equal only when every symbol, currency and amount matches.
 */
namespace MITEVEX.Models.EngineModels
{
    public record AvailableBalanceDTO
    {
        /// <summary>
        /// Only the two currency codes start as empty strings; the symbol and user-currency strings
        /// stay null until set.
        /// </summary>
        public AvailableBalanceDTO()
        {
            AvailableBalance1Currency = "";
            AvailableBalance2Currency = "";
        }
        string _symbolSW;
        public string SymbolSW { get => _symbolSW; set => _symbolSW = value; }
        string _symbolExchange;
        public string SymbolExchange { get => _symbolExchange; set => _symbolExchange = value; }
        string _availableBalance1Currency;
        public string AvailableBalance1Currency { get => _availableBalance1Currency; set => _availableBalance1Currency = value; }
        decimal _availableBalance1;
        public decimal AvailableBalance1 { get => _availableBalance1; set => _availableBalance1 = value; }
        decimal _availableBalance1InUserCurrency;
        public decimal AvailableBalance1InUserCurrency { get => _availableBalance1InUserCurrency; set => _availableBalance1InUserCurrency = value; }

        public string AvailableBalance2Currency;

        decimal _availableBalance2;
        public decimal AvailableBalance2 { get => _availableBalance2; set => _availableBalance2 = value; }
        decimal _availableBalance2InUserCurrency;
        public decimal AvailableBalance2InUserCurrency { get => _availableBalance2InUserCurrency; set => _availableBalance2InUserCurrency = value; }
        string _userCurrency;
        public string UserCurrency { get => _userCurrency; set => _userCurrency = value; }
        decimal _spotAndNetModeBuyingPowerInUserCurrency;
        public decimal SpotAndNetModeBuyingPowerInUserCurrency { get => _spotAndNetModeBuyingPowerInUserCurrency; set => _spotAndNetModeBuyingPowerInUserCurrency = value; }
        decimal _spotAndNetModeSellingPowerInUserCurrency;
        public decimal SpotAndNetModeSellingPowerInUserCurrency { get => _spotAndNetModeSellingPowerInUserCurrency; set => _spotAndNetModeSellingPowerInUserCurrency = value; }
    }
}
