using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private;

// these are instrument specific. Exchanges like Binance calculate margin and cash at account level, so we need to allocate to each to be clear on target margin and allocate sensibly
// These go under the private namespace because they are user specific

[GenerateUpdateMethod(typeof(ISWBalance))]
public interface ISWBalance
{
   
    /// <summary>
    /// Settable numeric id for this balance entry.
    /// </summary>
    int UniqueId { get; set; }

    // these relate to where the account is held
    ExchangeName ExchangeName { get; set; }
    ExchangeSite ExchangeSite { get; set; }
    string AccountName { get; set; }
    string ApiKeyUniqueId { get; set; }


    // Wallet Identifiers
    ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
    /// <summary>
    /// Wallet identifiers sit beside the exchange and account fields that locate the balance.
    /// </summary>
    string DexName { get; set; }


    // Balance Base Currency Specific Values
    string BaseCurrency { get; set; } // may NOT be a USD asset - could be BTC or another Crypto currency
    string SWDisplayBaseCurrency { get;  set; } 
    decimal BaseCurrency_WalletBalance { get; set; }
    decimal BaseCurrency_UPnl { get; set; }
    decimal BaseCurrency_NAV { get; set; } // this would be a settlement balance for a curr like BTCUSD
   
    /// <summary>
    /// From here on the base-currency values are nullable. Wallet balance, UPnl and NAV above
    /// always hold a number, 0 by default.
    /// </summary>
    decimal? BaseCurrency_Available { get; set; }
    decimal? BaseCurrency_InitialMargin { get; set; }
    decimal? BaseCurrency_VariationMargin { get; set; }
    decimal? BaseCurrency_RPnl { get; set; } // if the exchange sends this and allows separation of UPnlL we are good, but some exchanges dont allow that like Bit Flyer and Bit Mex
    decimal? BaseCurrency_TotalPnl { get; set; } // if the exchange sends this and allows separation of UPnlL we are good, but some exchanges dont allow that like Bit Flyer and Bit Mex
    /// <summary>
    /// BTC figures are kept apart from the base-currency ones, which may be in a different coin.
    /// </summary>
    decimal? BTC_UPnl { get; set; }
    decimal? BTC_NAV { get; set; }
   


    // User Currency Values

    string UserCurrency { get; set; } //Bitmex has thiss but seems to convert to USD from mBTC which is a bit odd

    /// <summary>
    /// Every user-currency amount is nullable, so an unset value stays null rather than 0.
    /// </summary>
    decimal? UserCurrency_WalletBalance { get; set; }
    decimal? UserCurrency_UPnl { get; set; } // no exchange seems to calculate the UPnl on USDT currently
    decimal? UserCurrency_NAV { get; set; }
    decimal? UserCurrency_Available { get; set; }
    /// <summary>
    /// Get-only, so this price cannot be assigned through the interface.
    /// </summary>
    decimal? PriceInUserCurrency { get; }



    // Generic properties
    object Tag { get; set; }


   

    /// <summary>
    /// Kept apart from UserCurrency_NAV. The two differ whenever the user currency is not USD.
    /// </summary>
    decimal? USD_NAV { get; set; }
    DateTime LastUpdateTimeUTC { get; set; }

   
    CoinClassification Classification { get; set; }
 
    string Location { get; set; }


    /// <summary>
    /// The CoinGecko fields are nullable, so a balance may carry none of them.
    /// </summary>
    string? CoinGeckoId { get; set; }
    string? CoinGeckoSymbol { get; set; }
    string? CoinGeckoName { get; set; }


    string? Protocol { get; set; }
    string? Network { get; set; }

    string? ExchangeBalanceKey { get; set; }

    #region ZAPPER Properties

    /// <summary>
    /// Zapper fields are nullable and set independently of the exchange fields.
    /// </summary>
    string? AppName { get; set; }
    string? TokenId { get; set; }
    DateTime? ZapperLastUpdated { get; set; }

    #endregion
   

   
   
    


}
