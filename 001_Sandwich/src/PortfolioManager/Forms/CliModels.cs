/*
 * Wraps exchange data in the types that feed command-line tables. Each property marked with
 * CliTablePropertyFormat gives a column header and index; most of them just pass through an
 * inherited or wrapped value, sometimes under a new name. The static Create methods turn lists of
 * domain objects into these wrappers. The CompareTo methods set a sort order: first the exchange's
 * name as text, then the kind of instrument or asset, then the symbol, coin or account name.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Utilities;


namespace Sandwich.PortfolioManager.Forms;


/// <summary>
/// Table row for one instrument. Exchange, SymbolSW, InstrumentKind and SymbolExchange read through
/// Instrument, so Instrument must be set before these are read or a row is sorted. The price fields
/// are set by the caller.
/// </summary>
public class InstrumentInfo : IComparable<InstrumentInfo>
{
    public SWInstrumentDTO Instrument { get; set; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Exchange", ColumnIndex = 0)]
    public ExchangeName Exchange
    {
        get
        {
            return Instrument.ExchangeName;
        }
    }


    [CliTablePropertyFormat(HideFromOutput = false, Header = "SymbolSW", ColumnIndex = 1)]
    public string SymbolSW
    {
        get
        {
            return Instrument.SymbolSW;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Type", ColumnIndex = 30)]
    public InstrumentKind InstrumentKind
    {
        get
        {
            return Instrument.InstrumentKind;
        }
    }
    [CliTablePropertyFormat(HideFromOutput = false, Header = "Symbol (Exch)", ColumnIndex = 20)]
    public string SymbolExchange
    {
        get
        {
            return Instrument.SymbolExchange;
        }
    }
  
    [CliTablePropertyFormat(HideFromOutput = false, Header = "BB", ColumnIndex = 4)]
    public decimal BestBid { get; set; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "BO", ColumnIndex = 5)]
    public decimal BestOffer { get; set; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Spread", ColumnIndex = 6)]
    public decimal Spread { get => Math.Round(BestOffer - BestBid, 2); }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Last Price", ColumnIndex = 7)]
    public decimal LastPrice { get; set; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Open Interest", ColumnIndex = 8)]
    public decimal OpenInterest { get; set; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Funding Rate", ColumnIndex = 9)]
    public decimal FundingRate { get; set; }

    /// <summary>
    /// A null other sorts first. Exchanges are compared by enum name, not by numeric value. Kinds
    /// are compared as enum values, and symbols by the current culture's string comparison.
    /// </summary>
    public int CompareTo(InstrumentInfo? other)
    {
        if (other is null)
            return 1;

        var result = Exchange.ToString().CompareTo(other.Exchange.ToString());
        if (result != 0) return result;

        result = Instrument.InstrumentKind.CompareTo(other.InstrumentKind);
        if (result != 0) return result;

        return SymbolSW.CompareTo(other.SymbolSW);
    }
}

/// <summary>
/// Order row built on DisplayOrder. Several properties only repeat an inherited member under a new
/// name so that the column attribute can be attached.
/// </summary>
public record CliOrder : DisplayOrder, IComparable<CliOrder>
{
    public CliOrder(SWOrderDTO swOrder) : base(swOrder)
    {
    }
    /// <summary>
    /// Builds one CliOrder per input through the SWOrderDTO constructor and keeps the input order.
    /// An empty list gives an empty result.
    /// </summary>
    public static List<CliOrder> CreateCliOrders(List<DisplayOrder> orders)
    {
        List<CliOrder> list = new List<CliOrder>();
        foreach (var order in orders)
        {
            list.Add(new CliOrder(order));
        }
        return list;
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Exchange", ColumnIndex = 0)]
    public ExchangeName Exchange
    {
        get
        {
            return ExchangeName;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Acc. Name", ColumnIndex = 1)]
    public string AccName
    {
        get
        {
            return AccountName;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Symbol Sw", ColumnIndex = 2)]
    public string SymbolSw
    {
        get
        {
            return SymbolSW;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Type", ColumnIndex = 3)]
    public InstrumentKind InstrumentKind { get => base.InstrumentKind; }


    [CliTablePropertyFormat(HideFromOutput = false, Header = "State", ColumnIndex = 4)]
    public OrderState State
    {
        get
        {
            return OrderState;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Symbol (Exch)", ColumnIndex = 5)]
    public string SymbolExchange
    {
        get
        {
            return base.SymbolExchange;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Order Side", ColumnIndex = 6)]
    public OrderSide OrderSide
    {
        get
        {
            return base.OrderSide;
        }
    }


    [CliTablePropertyFormat(HideFromOutput = false, Header = "Qty", ColumnIndex = 7)]
    public decimal Qty
    {
        get
        {
            // The column shows the exchange-side quantity, which goes with the unit in the next
            // column.
            return QuantityExchange;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Qty Unit", ColumnIndex = 8)]
    public string QuantityExchangeUnit { get => base.QuantityExchangeUnit; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Price", ColumnIndex = 9)]
    public decimal? Price { get => base.Price; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Fill Qty", ColumnIndex = 10)]
    public decimal? FilledQuantity { get => base.FilledQuantity; }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Site", ColumnIndex = 11)]
    public ExchangeSite Site
    {
        get
        {
            return ExchangeSite;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Complete", ColumnIndex = 12)]
    public bool Completed
    {
        get
        {
            return IsCompleted;
        }
    }
    /// <summary>
    /// Same three keys as InstrumentInfo. Orders for the same symbol on one exchange compare equal,
    /// so their relative order after a sort is not fixed by this method.
    /// </summary>
    public int CompareTo(CliOrder? other)
    {
        if (other is null)
            return 1;

        var result = Exchange.ToString().CompareTo(other.Exchange.ToString());
        if (result != 0) return result;

        result = InstrumentKind.CompareTo(other.InstrumentKind);
        if (result != 0) return result;

        return SymbolSW.CompareTo(other.SymbolSW);
    }

    /// <summary>
    /// The attribute also passes MaxWidth 9 and three leading and three trailing characters to the
    /// table formatter for this long identifier.
    /// </summary>
    [CliTablePropertyFormat(HideFromOutput = false, Header = "Order ID", LeadingCharacters =3, TrailingCharacters =3, MaxWidth =9, ColumnIndex = 13)]
    public string OrderId
    {
        get
        {
            return Id;
        }
    }
}
/// <summary>
/// Account row copied from an API key record. The constructor copies only exchange, account name,
/// site and unique id.
/// </summary>
public record CliAccount : ApiKeyDTO, IComparable<CliAccount>
{
    [CliTablePropertyFormat(HideFromOutput = false, Header = "Exchange", ColumnIndex = 0)]
    public ExchangeName Exchange
    {
        get
        {
            return ExchangeName;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Acc. Name", ColumnIndex = 1)]
    public string Name
    {
        get
        {
            return AccountName;
        }
    }


    [CliTablePropertyFormat(HideFromOutput = false, Header = "Site", ColumnIndex = 2)]
    public ExchangeSite ExchangeSite
    {
        get
        {
            return Site;
        }
    }

    /// <summary>
    /// The ID column uses the same width settings as the order ID.
    /// </summary>
    [CliTablePropertyFormat(HideFromOutput = false, Header = "ID", LeadingCharacters =3, TrailingCharacters =3, MaxWidth =9, ColumnIndex = 3)]
    public string Id
    {
        get
        {
            return UniqueId;
        }
    }

    /// <summary>
    /// Distinct removes repeated exchange entries by their own equality before the rows are built.
    /// Each remaining entry supplies its key record through SWExchangeInfo.KeyDTO.
    /// </summary>
    public static List<CliAccount> CreateCliAccounts(List<ISWExchange> sandwichManager_Accounts)
    {
        var result = new List<CliAccount>();

        var list = sandwichManager_Accounts.Distinct();

        foreach (var account in list)
        {
            result.Add(new CliAccount(account.SWExchangeInfo.KeyDTO));
        }
        return result;
    }


    public CliAccount(ApiKeyDTO sandwichManager_Account)
    {
        ExchangeName = sandwichManager_Account.ExchangeName;

        AccountName = sandwichManager_Account.AccountName;

        Site = sandwichManager_Account.Site;

        UniqueId = sandwichManager_Account.UniqueId;


    }

    /// <summary>
    /// Returns the account name, so anywhere this object is turned into text it shows that name.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }


    /// <summary>
    /// Orders by exchange name, then account name. A null account name on this side throws when the
    /// exchanges tie.
    /// </summary>
    public int CompareTo(CliAccount? other)
    {
        if (other is null)
            return 1;

        var result = Exchange.ToString().CompareTo(other.Exchange.ToString());
        if (result != 0) return result;

        return Name.CompareTo(other.Name);
    }
}

/// <summary>
/// Balance row built on DisplayBalance, with short property names mapped to the base-currency and
/// user-currency amounts.
/// </summary>
public record CliBalance:DisplayBalance,  IComparable<CliBalance>
{

    public CliBalance(SWBalanceDTO sWBalance) : base(sWBalance)
    {
    }

    /// <summary>
    /// Accepts any sequence, including a lazily evaluated one, and enumerates it once.
    /// </summary>
    public static List<CliBalance> CreateBalances(IEnumerable<DisplayBalance> balances)
    {
        List<CliBalance> cliBalances = new List<CliBalance>();
        foreach (var balance in balances)
        {
            cliBalances.Add(new CliBalance(balance));
        }
        return cliBalances;
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Exchange", ColumnIndex = 0)]
    public ExchangeName Exchange
    {
        get
        {
            return ExchangeName;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Acc. Name", ColumnIndex = 1)]
    public string AccName
    {
        get
        {
            return AccountName;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Type", ColumnIndex = 2)]
    public string AssetKind
    {
        get
        {
            return ExchangeInstrumentKindToDisplay;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Coin", ColumnIndex = 3)]
    public string Coin
    {
        get
        {
            return BaseCurrencyToDisplay;
        }
    }

   
    [CliTablePropertyFormat(HideFromOutput = false, Header = "Avail Bal (Coin)", ColumnIndex = 4)]
    public decimal? AB_Ex
    {
        get
        {
            return BaseCurrency_Available;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Wallet Balance (Coin)", ColumnIndex = 5)]
    public decimal WB_Ex
    {
        get
        {
            return BaseCurrency_WalletBalance;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Price (User)", ColumnIndex = 6)]
    public decimal? PriceUser
    {
        get
        {
            return PriceInUserCurrency;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "NAV (User)", ColumnIndex = 7)]
    public decimal? NAVUser
    {
        get
        {
            return UserCurrency_NAV;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "UPnL (User)", ColumnIndex = 8)]
    public decimal? UPnLUser
    {
        get
        {
            return UserCurrency_UPnl;
        }
    }

    /// <summary>
    /// This property and NAV_Ex carry no column attribute, so they are not given a header or column
    /// index.
    /// </summary>
    public decimal UPnL_Ex
    {
        get
        {
            return BaseCurrency_UPnl;
        }
    }

    public decimal NAV_Ex
    {
        get
        {
            return BaseCurrency_NAV;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Site", ColumnIndex = 9)]
    public ExchangeSite Site
    {
        get
        {
            return ExchangeSite;
        }
    }



    /// <summary>
    /// Type and coin are compared as strings. If this row's text is null, the call throws when it
    /// reaches that key.
    /// </summary>
    public int CompareTo(CliBalance? other)
    {
        if (other is null)
            return 1;

        var result = Exchange.ToString().CompareTo(other.Exchange.ToString());
        if (result != 0) return result;

        result = AssetKind.CompareTo(other.AssetKind);
        if (result != 0) return result;

        return Coin.CompareTo(other.Coin);
    }
}


/// <summary>
/// Instrument row for an account. The members are redeclared to attach column metadata to the
/// inherited values.
/// </summary>
public record CliInstrument : AccountInstrumentDTO, IComparable<CliInstrument>
{
    [CliTablePropertyFormat(HideFromOutput = false, Header = "Symbol SW", ColumnIndex = 0)]
    public string SymbolSW
    {
        get
        {
            return base.SymbolSW;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Type", ColumnIndex = 1)]
    public InstrumentKind InstrumentKind
    {
        get
        {
            return base.InstrumentKind;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Exchange", ColumnIndex = 2)]
    public ExchangeName Exchange
    {
        get
        {
            return ExchangeName;
        }
    }

    [CliTablePropertyFormat(HideFromOutput = false, Header = "Symbol (Exch)", ColumnIndex = 3)]
    public string SymbolExchange
    {
        get
        {
            return base.SymbolExchange;
        }
    }


    /// <summary>
    /// Converts each entry with As and skips every null result, so the returned list can be shorter
    /// than the input.
    /// </summary>
    public static List<CliInstrument> CreateCliAccounts(List<IAccountInstrument> instruments)
    {
        var result = new List<CliInstrument>();

        foreach (var instrument in instruments)
        {
            var newInstrument = instrument.As<CliInstrument>(); ;
            if (newInstrument != null) result.Add(newInstrument);
        }
        return result;
    }

    /// <summary>
    /// Same ordering as InstrumentInfo: exchange name, kind, then symbol.
    /// </summary>
    public int CompareTo(CliInstrument? other)
    {
        if (other is null)
            return 1;

        var result = Exchange.ToString().CompareTo(other.Exchange.ToString());
        if (result != 0) return result;

        result = InstrumentKind.CompareTo(other.InstrumentKind);
        if (result != 0) return result;

        return SymbolSW.CompareTo(other.SymbolSW);
    }   

}

/// <summary>
/// CommandToDisplay stays null when nothing completes. Options defaults to an empty list so callers
/// can enumerate it without a null check.
/// </summary>
public class AutoCompleteResult
{
    public string CommandToDisplay { get; set; }
    public IEnumerable<string> Options { get; set; } = new List<string>();
}
