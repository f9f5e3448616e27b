/*
 * Wraps a balance DTO as a grid row, adding an identity, a last-update time and display-friendly
 * text for the currency and instrument kind. Update copies a fresh DTO onto the row, and Contains
 * matches rows to DTOs by identity fields, ignoring amounts. AggregateValuesForSingleProperty
 * builds a summary value for one column over a group of rows, returning null wherever no single
 * value fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Core.Utilities;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms;

[GenerateUpdateMethod(typeof(SWBalanceDTO))]
public record DisplayBalance : SWBalanceDTO, IDisplayObject<SWBalanceDTO>, IAggregator<DisplayBalance>
{
    public DisplayBalance() : base()
    {
    }

    public DisplayBalance(SWBalanceDTO balance) : this()
    {
        Update(balance);
    }

    /// <summary>
    /// A new Guid per instance, so two rows built from the same DTO still have different IDs.
    /// </summary>
    private readonly Guid _id = Guid.NewGuid();
    public Guid ID => _id;

    private readonly List<string> _lastUpdatedProperties = new();
    public List<string> LastUpdatedProperties => _lastUpdatedProperties;


    private DateTime _updateDateTime = DateTime.Now;
    public DateTime UpdateDateTime
    {
        get => _updateDateTime;
        set => _updateDateTime = value;
    }

    /// <summary>
    /// Precedence: for Binance euro balances the AppName is shown, then a non-empty
    /// CoinGeckoSymbol, then the base currency tagged with the DEX name, and finally the bare base
    /// currency.
    /// </summary>
    public string BaseCurrencyToDisplay
    {
        get
        {
            if (ExchangeName == MITEVEX.WebService.Models.ExchangeName.Binance && ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.Euro)
                return AppName;
            if (!string.IsNullOrEmpty(CoinGeckoSymbol))
                return CoinGeckoSymbol;
            if (!string.IsNullOrEmpty(DexName))
                return BaseCurrency + " (" + DexName + ")";
            return BaseCurrency;
        }
    }

    public string ExchangeInstrumentKindToDisplay
    {
        get
        {
            // The listed kinds show their enum name as is, two derivative kinds get fixed labels,
            // and any other kind is passed to StringUtils.SeparateOnCapitalLetters.
            switch (ExchangeInstrumentKind)
            {
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.BlockChainEVM:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.LiquidityPoolV2:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.LiquidityPoolV3:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.Liquidation:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.Coin:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.PerpetualSwap:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.Future:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.Deposit:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.Euro:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.Exotic:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.CanadianDollar:
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.USTreasury:
                    return ExchangeInstrumentKind.ToString();
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.StableSwapDerivative:
                    return "Stable Coin Margined Derivative";
                case MITEVEX.WebService.Models.ExchangeInstrumentKind.InverseDerivative:
                    return "Coin Margined Derivative";
                default:
                    return StringUtils.SeparateOnCapitalLetters(ExchangeInstrumentKind);
            }
        }
    }
    
    /// <summary>
    /// True only when all ten identity fields listed below are equal; balances, PnL and time fields
    /// are not compared. The leading true just lets each condition sit on its own line.
    /// </summary>
    public bool Contains(SWBalanceDTO sw_object)
    {
        return true
               && ExchangeInstrumentKind == sw_object.ExchangeInstrumentKind
               && ExchangeBalanceKey == sw_object.ExchangeBalanceKey
               && CoinGeckoId == sw_object.CoinGeckoId
               && CoinGeckoName == sw_object.CoinGeckoName
               && CoinGeckoSymbol == sw_object.CoinGeckoSymbol
               && Location == sw_object.Location
               && Protocol == sw_object.Protocol
               && Network == sw_object.Network
               && BaseCurrency == sw_object.BaseCurrency
               && TokenId == sw_object.TokenId
            ;
    }

    /// <summary>
    /// Refreshes UpdateDateTime with local time on every call, even if no values change.
    /// </summary>
    public void Update(SWBalanceDTO s)
    {
        UpdateDateTime = DateTime.Now;

        SWModelsDTOPrivateExtensions.Update(this, s);

        // CurrencyConversions and PriceInUserCurrency are copied explicitly after the general
        // update, and assigned only when they differ.
        if (CurrencyConversions != s.CurrencyConversions)
        {
            CurrencyConversions = s.CurrencyConversions;
        }

        if (PriceInUserCurrency != s.PriceInUserCurrency)
        {
            PriceInUserCurrency = s.PriceInUserCurrency;
        }

    }



    public object AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayBalance> values)
    {
        // Base-currency amounts are summed only when every row shares one BaseCurrency: rows of
        // 1.5 and 0.5 BTC give 2.0, while a BTC row plus an ETH row give null. With an empty list
        // those cases give null, whereas the user-currency and BTC sums give 0.
        switch (property.Name)
        {
            case nameof(BaseCurrency_WalletBalance):
                if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    return values.Sum(x => x.BaseCurrency_WalletBalance);
                return null;
            case nameof(BaseCurrency_NAV):
                if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    return values.Sum(x => x.BaseCurrency_NAV);
                return null;
            case nameof(BaseCurrency_UPnl):
                if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    return values.Sum(x => x.BaseCurrency_UPnl);
                return null;
            case nameof(BaseCurrency_RPnl):
                if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    return values.Sum(x => x.BaseCurrency_RPnl);
                return null;
            case nameof(BaseCurrency_TotalPnl):
                if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    return values.Sum(x => x.BaseCurrency_TotalPnl);
                return null;
            case nameof(UserCurrency_WalletBalance):
                // Rows with no value count as zero, because mixing currencies is not an issue for
                // these columns.
                return values.Sum(x => x.UserCurrency_WalletBalance.GetValueOrDefault());
            case nameof(UserCurrency_NAV):
                return values.Sum(x => x.UserCurrency_NAV.GetValueOrDefault());
            case nameof(UserCurrency_UPnl):
                return values.Sum(x => x.UserCurrency_UPnl.GetValueOrDefault());
            case nameof(BTC_NAV):
                return values.Sum(x => x.BTC_NAV.GetValueOrDefault());
            case nameof(BTC_UPnl):
                return values.Sum(x => x.BTC_UPnl.GetValueOrDefault());
            case nameof(BaseCurrency_Available):
                if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    return values.Sum(x => x.BaseCurrency_Available.GetValueOrDefault());
                return null;
            case nameof(UpdateDateTime):
                return null;
            default:
                // For text, flag and enum columns the shared value is shown when all rows agree,
                // for example one Network name across every row; if any row differs the cell stays
                // null.
                if (property.PropertyType == typeof(string) ||
                    property.PropertyType == typeof(bool) ||
                    property.PropertyType.IsEnum)
                {
                    var distinctResults = values
                        .Select(d => property.GetValue(d))
                        .Distinct()
                        .ToList();
                    if (distinctResults.Count == 1)
                        return distinctResults.Single();
                }

                return null;
        }
    }
}
