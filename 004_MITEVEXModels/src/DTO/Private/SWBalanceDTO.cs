#pragma warning disable CA2252
#nullable enable

using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Private;

/// <summary>
/// This contains a balance row from many different tables.
/// </summary>
[GenerateUpdateMethod(typeof(SWBalanceDTO))]
public record SWBalanceDTO : CCUserRecord, ISWBalance, IHasUniqueIdentifier
{
    /// <summary>
    /// Sets eleven string properties to empty so they start non-null under the nullable context.
    /// DexName, BaseCurrency, SWDisplayBaseCurrency and UserCurrency are not assigned here and stay
    /// null until a caller sets them. The enum, decimal and DateTime properties take their language
    /// defaults, for example 0 for BaseCurrency_NAV and DateTime.MinValue for LastUpdateTimeUTC.
    /// </summary>
    public SWBalanceDTO()
    {
        ExchangeBalanceKey = "";
        AccountName = "";
        ApiKeyUniqueId = "";
        Location = "";
        CoinGeckoId = "";
        CoinGeckoSymbol = "";
        CoinGeckoName = "";
        Protocol = "";
        Network = "";
        AppName = "";
        TokenId = "";
    }

    /// <summary>
    /// A record with-expression calls this constructor, and because it is declared explicitly it
    /// replaces the one the language would otherwise generate. base(original) copies the
    /// CCUserRecord part first, and then each property of this record is copied from its
    /// counterpart.
    /// </summary>
    protected SWBalanceDTO(SWBalanceDTO original) : base(original)
    {
        UniqueId = original.UniqueId;
        ExchangeBalanceKey = original.ExchangeBalanceKey;
        ExchangeName = original.ExchangeName;
        ExchangeSite = original.ExchangeSite;
        AccountName = original.AccountName;
        ApiKeyUniqueId = original.ApiKeyUniqueId;
        ExchangeInstrumentKind = original.ExchangeInstrumentKind;
        DexName = original.DexName;
        BaseCurrency = original.BaseCurrency;
        SWDisplayBaseCurrency = original.SWDisplayBaseCurrency;
        BaseCurrency_WalletBalance = original.BaseCurrency_WalletBalance;
        BaseCurrency_UPnl = original.BaseCurrency_UPnl;
        BaseCurrency_NAV = original.BaseCurrency_NAV;
        BaseCurrency_Available = original.BaseCurrency_Available;
        BaseCurrency_InitialMargin = original.BaseCurrency_InitialMargin;
        BaseCurrency_VariationMargin = original.BaseCurrency_VariationMargin;
        BaseCurrency_RPnl = original.BaseCurrency_RPnl;
        BaseCurrency_TotalPnl = original.BaseCurrency_TotalPnl;
        BTC_UPnl = original.BTC_UPnl;
        BTC_NAV = original.BTC_NAV;
        UserCurrency = original.UserCurrency;
        UserCurrency_WalletBalance = original.UserCurrency_WalletBalance;
        UserCurrency_UPnl = original.UserCurrency_UPnl;
        UserCurrency_NAV = original.UserCurrency_NAV;
        UserCurrency_Available = original.UserCurrency_Available;
        PriceInUserCurrency = original.PriceInUserCurrency;
        // Tag is an object reference, so this assignment makes the copy and the original share the
        // same UI object rather than two separate ones.
        Tag = original.Tag;
        USD_NAV = original.USD_NAV;
        LastUpdateTimeUTC = original.LastUpdateTimeUTC;
        Classification = original.Classification;
        Location = original.Location;
        CoinGeckoId = original.CoinGeckoId;
        CoinGeckoSymbol = original.CoinGeckoSymbol;
        CoinGeckoName = original.CoinGeckoName;
        Protocol = original.Protocol;
        Network = original.Network;
        AppName = original.AppName;
        TokenId = original.TokenId;
        // A property added to this record also needs a line in this list. Without it, every
        // with-expression copy would leave that property at its default, such as null or 0,
        // instead of the original's value.
        ZapperLastUpdated = original.ZapperLastUpdated;
    }

    /// <summary>
    /// Holds 0 in a newly constructed row until the table key is assigned, so 0 cannot be told
    /// apart from an unset key.
    /// </summary>
    private int _UniqueId;
    /// <summary>
    /// This is the primary key for the underlying table so we don't have to reference business keys.
    /// </summary>
    [JsonPropertyName("a1")]
    public int UniqueId
    {
        get { return _UniqueId; }
        set { _UniqueId = value; }
    }

    /// <summary>
    /// Starts as an empty string from the parameterless constructor rather than null, so string
    /// operations on a fresh row do not need a null check.
    /// </summary>
    private string _ExchangeBalanceKey;
    /// <summary>
    /// This is the unique identifier for pretty much all tables in MITEVEX.
    /// </summary>
    [JsonPropertyName("a2")]
    public string ExchangeBalanceKey
    {
        get { return _ExchangeBalanceKey; }
        set { _ExchangeBalanceKey = value; }
    }

    private MITEVEX.WebService.Models.ExchangeName _ExchangeName;
    /// <summary>
    /// The exchange providing this balance. 
    /// </summary>
    [JsonPropertyName("a3")]
    public MITEVEX.WebService.Models.ExchangeName ExchangeName
    {
        get { return _ExchangeName; }
        set { _ExchangeName = value; }
    }

    private MITEVEX.WebService.Models.ExchangeSite _ExchangeSite;
    /// <summary>
    /// The environment tied to this balance, Production, Test, etc.
    /// </summary>
    [JsonPropertyName("a4")]
    public MITEVEX.WebService.Models.ExchangeSite ExchangeSite
    {
        get { return _ExchangeSite; }
        set { _ExchangeSite = value; }
    }

    private string _AccountName;
    /// <summary>
    /// The name of the API key account for this balance.
    /// </summary>
    [JsonPropertyName("a5")]
    public string AccountName
    {
        get { return _AccountName; }
        set { _AccountName = value; }
    }

    private string _ApiKeyUniqueId;
    /// <summary>
    /// The unique identifier for this balances Account table.
    /// </summary>
    [JsonPropertyName("a6")]
    public string ApiKeyUniqueId
    {
        get { return _ApiKeyUniqueId; }
        set { _ApiKeyUniqueId = value; }
    }

    private MITEVEX.WebService.Models.ExchangeInstrumentKind _ExchangeInstrumentKind;
    /// <summary>
    /// The exchange instrument type for this balance. 
    /// </summary>
    [JsonPropertyName("a7")]
    public MITEVEX.WebService.Models.ExchangeInstrumentKind ExchangeInstrumentKind
    {
        get { return _ExchangeInstrumentKind; }
        set { _ExchangeInstrumentKind = value; }
    }

    private string _DexName;
    /// <summary>
    /// The wallets dex name.
    /// </summary>
    [JsonPropertyName("a8")]
    public string DexName
    {
        get { return _DexName; }
        set { _DexName = value; }
    }

    private string _BaseCurrency;
    /// <summary>
    /// The original exchange or wallet unit for this balance, values come from the integration source.
    /// </summary>
    [JsonPropertyName("a9")]
    public string BaseCurrency
    {
        get { return _BaseCurrency; }
        set { _BaseCurrency = value; }
    }

    private string _SWDisplayBaseCurrency;
    /// <summary>
    /// The display name for our base currency.
    /// </summary>
    [JsonPropertyName("a10")]
    public string SWDisplayBaseCurrency
    {
        get { return _SWDisplayBaseCurrency; }
        set { _SWDisplayBaseCurrency = value; }
    }

    /// <summary>
    /// These are the original values in the base currency claimed by the given exchange.
    /// </summary>
    private decimal _BaseCurrency_WalletBalance;
    /// <summary>
    /// The a-numbered keys are the names used on the wire. Renaming a property leaves its
    /// serialized JSON unchanged, but changing a key breaks reading JSON written with the old key.
    /// A new property needs a key no other property uses.
    /// </summary>
    [JsonPropertyName("a11")]
    public decimal BaseCurrency_WalletBalance
    {
        get { return _BaseCurrency_WalletBalance; }
        set { _BaseCurrency_WalletBalance = value; }
    }

    /// <summary>
    /// Like WalletBalance and NAV, this value is a non-nullable decimal, so an unset value
    /// serializes as 0 rather than null.
    /// </summary>
    private decimal _BaseCurrency_UPnl;
    [JsonPropertyName("a12")]
    public decimal BaseCurrency_UPnl
    {
        get { return _BaseCurrency_UPnl; }
        set { _BaseCurrency_UPnl = value; }
    }

    private decimal _BaseCurrency_NAV;
    [JsonPropertyName("a13")]
    public decimal BaseCurrency_NAV
    {
        get { return _BaseCurrency_NAV; }
        set { _BaseCurrency_NAV = value; }
    }

    /// <summary>
    /// From here on the base-currency figures are nullable, so a value that was never set stays
    /// null and is distinct from a reported 0.
    /// </summary>
    private decimal? _BaseCurrency_Available;
    [JsonPropertyName("a14")]
    public decimal? BaseCurrency_Available
    {
        get { return _BaseCurrency_Available; }
        set { _BaseCurrency_Available = value; }
    }

    private decimal? _BaseCurrency_InitialMargin;
    [JsonPropertyName("a15")]
    public decimal? BaseCurrency_InitialMargin
    {
        get { return _BaseCurrency_InitialMargin; }
        set { _BaseCurrency_InitialMargin = value; }
    }

    private decimal? _BaseCurrency_VariationMargin;
    [JsonPropertyName("a16")]
    public decimal? BaseCurrency_VariationMargin
    {
        get { return _BaseCurrency_VariationMargin; }
        set { _BaseCurrency_VariationMargin = value; }
    }

    private decimal? _BaseCurrency_RPnl;
    [JsonPropertyName("a17")]
    public decimal? BaseCurrency_RPnl
    {
        get { return _BaseCurrency_RPnl; }
        set { _BaseCurrency_RPnl = value; }
    }

    /// <summary>
    /// Stored exactly as assigned. Nothing in this record derives it from BaseCurrency_UPnl and
    /// BaseCurrency_RPnl, so the three values agree only if the caller keeps them in step.
    /// </summary>
    private decimal? _BaseCurrency_TotalPnl;
    [JsonPropertyName("a18")]
    public decimal? BaseCurrency_TotalPnl
    {
        get { return _BaseCurrency_TotalPnl; }
        set { _BaseCurrency_TotalPnl = value; }
    }

    /// <summary>
    /// The standarded format is to get everything converted to usd, and then when we need an exchange
    /// rate we use a different reference. We use btc since it is a global reference.
    /// </summary>
    private decimal? _BTC_UPnl;
    /// <summary>
    /// Both BTC figures are nullable and are assigned independently of the base-currency values.
    /// This record does no conversion between them.
    /// </summary>
    [JsonPropertyName("a19")]
    public decimal? BTC_UPnl
    {
        get { return _BTC_UPnl; }
        set { _BTC_UPnl = value; }
    }

    private decimal? _BTC_NAV;
    [JsonPropertyName("a20")]
    public decimal? BTC_NAV
    {
        get { return _BTC_NAV; }
        set { _BTC_NAV = value; }
    }

    private string _UserCurrency;
    /// <summary>
    /// The users configured desired currency. This balance is in the unit set by the user,
    /// BTC, USD, KRW, JPY, EUR, etc. Each account has their own unit graining preference.
    /// </summary>
    [JsonPropertyName("a21")]
    public string UserCurrency
    {
        get { return _UserCurrency; }
        set { _UserCurrency = value; }
    }

    /// <summary>
    /// These amounts are expressed in the unit named by UserCurrency. Changing UserCurrency alone
    /// does not rescale them, so the caller must update the unit and the amounts together.
    /// </summary>
    private decimal? _UserCurrency_WalletBalance;
    [JsonPropertyName("a22")]
    public decimal? UserCurrency_WalletBalance
    {
        get { return _UserCurrency_WalletBalance; }
        set { _UserCurrency_WalletBalance = value; }
    }

    private decimal? _UserCurrency_UPnl;
    [JsonPropertyName("a23")]
    public decimal? UserCurrency_UPnl
    {
        get { return _UserCurrency_UPnl; }
        set { _UserCurrency_UPnl = value; }
    }

    private decimal? _UserCurrency_NAV;
    [JsonPropertyName("a24")]
    public decimal? UserCurrency_NAV
    {
        get { return _UserCurrency_NAV; }
        set { _UserCurrency_NAV = value; }
    }

    private decimal? _UserCurrency_Available;
    [JsonPropertyName("a25")]
    public decimal? UserCurrency_Available
    {
        get { return _UserCurrency_Available; }
        set { _UserCurrency_Available = value; }
    }

    /// <summary>
    /// Nullable like the other user-currency values. No code here multiplies it by a quantity, so
    /// it stays separate from UserCurrency_WalletBalance.
    /// </summary>
    private decimal? _PriceInUserCurrency;
    [JsonPropertyName("a26")]
    public decimal? PriceInUserCurrency
    {
        get { return _PriceInUserCurrency; }
        set { _PriceInUserCurrency = value; }
    }

    /// <summary>
    /// The balance object for use by the UIs.
    /// </summary>
    private object? _Tag;
    /// <summary>
    /// Because Tag is declared as object, System.Text.Json writes it using its runtime type but
    /// reads it back as a JsonElement. A round trip therefore does not restore the original type.
    /// </summary>
    [JsonPropertyName("a27")]
    public object? Tag
    {
        get { return _Tag; }
        set { _Tag = value; }
    }

    /// <summary>
    /// Kept in its own field apart from the user-currency values. When UserCurrency is USD, the two
    /// NAV figures are still stored and set independently.
    /// </summary>
    private decimal? _USD_NAV;
    [JsonPropertyName("a28")]
    public decimal? USD_NAV
    {
        get { return _USD_NAV; }
        set { _USD_NAV = value; }
    }

    /// <summary>
    /// This value is non-nullable, so a row that never had it set holds DateTime.MinValue. The
    /// setter does not check DateTime.Kind, so the UTC in the name is a convention callers must
    /// keep.
    /// </summary>
    private DateTime _LastUpdateTimeUTC;
    [JsonPropertyName("a29")]
    public DateTime LastUpdateTimeUTC
    {
        get { return _LastUpdateTimeUTC; }
        set { _LastUpdateTimeUTC = value; }
    }

    /// <summary>
    /// If the value is never set, this enum holds whichever member has the value 0.
    /// </summary>
    private MITEVEX.Models.EngineModels.CoinClassification _Classification;
    [JsonPropertyName("a30")]
    public MITEVEX.Models.EngineModels.CoinClassification Classification
    {
        get { return _Classification; }
        set { _Classification = value; }
    }

    /// <summary>
    /// Location and the CoinGecko fields below start as empty strings from the parameterless
    /// constructor. A copy carries them over unchanged.
    /// </summary>
    private string _Location;
    [JsonPropertyName("a31")]
    public string Location
    {
        get { return _Location; }
        set { _Location = value; }
    }

    private string _CoinGeckoId;
    [JsonPropertyName("a32")]
    public string CoinGeckoId
    {
        get { return _CoinGeckoId; }
        set { _CoinGeckoId = value; }
    }

    private string _CoinGeckoSymbol;
    [JsonPropertyName("a33")]
    public string CoinGeckoSymbol
    {
        get { return _CoinGeckoSymbol; }
        set { _CoinGeckoSymbol = value; }
    }

    private string _CoinGeckoName;
    [JsonPropertyName("a34")]
    public string CoinGeckoName
    {
        get { return _CoinGeckoName; }
        set { _CoinGeckoName = value; }
    }

    /// <summary>
    /// Protocol, Network, AppName and TokenId are free-form strings with no validation here. An
    /// empty string and a real value are stored the same way.
    /// </summary>
    private string _Protocol;
    [JsonPropertyName("a35")]
    public string Protocol
    {
        get { return _Protocol; }
        set { _Protocol = value; }
    }

    private string _Network;
    [JsonPropertyName("a36")]
    public string Network
    {
        get { return _Network; }
        set { _Network = value; }
    }

    private string _AppName;
    [JsonPropertyName("a37")]
    public string AppName
    {
        get { return _AppName; }
        set { _AppName = value; }
    }

    private string _TokenId;
    [JsonPropertyName("a38")]
    public string TokenId
    {
        get { return _TokenId; }
        set { _TokenId = value; }
    }

    /// <summary>
    /// This timestamp is nullable, unlike LastUpdateTimeUTC, so null shows that it was never set
    /// rather than falling back to DateTime.MinValue. The two timestamps are assigned
    /// independently.
    /// </summary>
    private DateTime? _ZapperLastUpdated;
    [JsonPropertyName("a39")]
    public DateTime? ZapperLastUpdated
    {
        get { return _ZapperLastUpdated; }
        set { _ZapperLastUpdated = value; }
    }
}
