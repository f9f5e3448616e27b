/*
 * Holds one balance entry as an SWBalanceDTO and exposes its fields as properties that write
 * through to that DTO and mark the object dirty on real changes. Amounts appear in base-currency,
 * BTC, user-currency and USD forms, alongside descriptive fields such as exchange, account, coin
 * identifiers and location. IsDirty starts true, so a new balance counts as changed before any
 * setter runs. Three base-currency figures also raise IsDirtyForCurrencyConversion. GetDTO returns
 * a copy completed with the computed price and currency conversions, GetDTOReadOnly returns the
 * stored DTO as is, and SetToZero clears the figures through the same setters.
 */
using System;
using System.Text.Json.Serialization;
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Models.Private;

[GenerateUpdateMethod(typeof(SWBalanceDTO))]
public partial class SWBalance : CCUser, ISWBalance, IGetDTO<SWBalanceDTO>, IIsDirty
{
	/// <summary>
	/// This is the backing store for every property. Each getter reads it and each setter writes
	/// it, so the object keeps no separate copies of the values.
	/// </summary>
	private SWBalanceDTO _dto;

	/// <summary>
	/// Starts true, so a freshly built or freshly wrapped balance is treated as changed. Setters in
	/// this class only ever raise it, and no member of this file sets it back to false.
	/// </summary>
	public bool IsDirty { get; set; } = true;

	public SWBalance()
	{
		_dto = new();
	}

	/// <summary>
	/// Uses the given DTO as the backing store, so later setters write into it. IsDirty still
	/// starts true for a wrapped DTO.
	/// </summary>
	public SWBalance(SWBalanceDTO dto)
	{
		_dto = dto;
	}

	public int UniqueId
	{
		get => _dto.UniqueId;
		set
		{
			// Setters compare before writing, so assigning the current value, such as the same
			// UniqueId again, neither writes nor raises IsDirty.
			if (_dto.UniqueId != value)
			{
				_dto.UniqueId = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public ExchangeName ExchangeName
	{
		get => _dto.ExchangeName;
		set
		{
			if (_dto.ExchangeName != value)
			{
				_dto.ExchangeName = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public ExchangeSite ExchangeSite
	{
		get => _dto.ExchangeSite;
		set
		{
			if (_dto.ExchangeSite != value)
			{
				_dto.ExchangeSite = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string AccountName
	{
		get => _dto.AccountName;
		set
		{
			if (_dto.AccountName != value)
			{
				_dto.AccountName = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string ApiKeyUniqueId
	{
		get => _dto.ApiKeyUniqueId;
		set
		{
			if (_dto.ApiKeyUniqueId != value)
			{
				_dto.ApiKeyUniqueId = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public ExchangeInstrumentKind ExchangeInstrumentKind
	{
		get => _dto.ExchangeInstrumentKind;
		set
		{
			if (_dto.ExchangeInstrumentKind != value)
			{
				_dto.ExchangeInstrumentKind = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string DexName
	{
		get => _dto.DexName;
		set
		{
			if (_dto.DexName != value)
			{
				_dto.DexName = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string BaseCurrency
	{
		get => _dto.BaseCurrency;
		set
		{
			if (_dto.BaseCurrency != value)
			{
				_dto.BaseCurrency = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string SWDisplayBaseCurrency
	{
		get => _dto.SWDisplayBaseCurrency;
		set
		{
			if (_dto.SWDisplayBaseCurrency != value)
			{
				_dto.SWDisplayBaseCurrency = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	/// <summary>
	/// Wallet balance, UPnl and NAV in base currency are the only setters that also raise
	/// IsDirtyForCurrencyConversion. A change to Available, the margins or the PnL totals alone
	/// leaves that flag untouched.
	/// </summary>
	public decimal BaseCurrency_WalletBalance
	{
		get => _dto.BaseCurrency_WalletBalance;
		set
		{
			if (_dto.BaseCurrency_WalletBalance != value)
			{
				_dto.BaseCurrency_WalletBalance = value;
				if (IsDirty == false) IsDirty = true;
				if (IsDirtyForCurrencyConversion == false) IsDirtyForCurrencyConversion = true;
			}
		}
	}

	public decimal BaseCurrency_UPnl
	{
		get => _dto.BaseCurrency_UPnl;
		set
		{
			if (_dto.BaseCurrency_UPnl != value)
			{
				_dto.BaseCurrency_UPnl = value;
				if (IsDirty == false) IsDirty = true;
				if (IsDirtyForCurrencyConversion == false) IsDirtyForCurrencyConversion = true;
			}
		}
	}

	public decimal BaseCurrency_NAV
	{
		get => _dto.BaseCurrency_NAV;
		set
		{
			if (_dto.BaseCurrency_NAV != value)
			{
				_dto.BaseCurrency_NAV = value;
				if (IsDirty == false) IsDirty = true;
				if (IsDirtyForCurrencyConversion == false) IsDirtyForCurrencyConversion = true;
			}
		}
	}

	public decimal? BaseCurrency_Available
	{
		get => _dto.BaseCurrency_Available;
		set
		{
			// A null and a 0 differ here, so moving from no value to zero counts as a change and
			// raises IsDirty.
			if (_dto.BaseCurrency_Available != value)
			{
				_dto.BaseCurrency_Available = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? BaseCurrency_InitialMargin
	{
		get => _dto.BaseCurrency_InitialMargin;
		set
		{
			if (_dto.BaseCurrency_InitialMargin != value)
			{
				_dto.BaseCurrency_InitialMargin = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? BaseCurrency_VariationMargin
	{
		get => _dto.BaseCurrency_VariationMargin;
		set
		{
			if (_dto.BaseCurrency_VariationMargin != value)
			{
				_dto.BaseCurrency_VariationMargin = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? BaseCurrency_RPnl
	{
		get => _dto.BaseCurrency_RPnl;
		set
		{
			if (_dto.BaseCurrency_RPnl != value)
			{
				_dto.BaseCurrency_RPnl = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? BaseCurrency_TotalPnl
	{
		get => _dto.BaseCurrency_TotalPnl;
		set
		{
			if (_dto.BaseCurrency_TotalPnl != value)
			{
				_dto.BaseCurrency_TotalPnl = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? BTC_UPnl
	{
		get => _dto.BTC_UPnl;
		set
		{
			if (_dto.BTC_UPnl != value)
			{
				_dto.BTC_UPnl = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? BTC_NAV
	{
		get => _dto.BTC_NAV;
		set
		{
			if (_dto.BTC_NAV != value)
			{
				_dto.BTC_NAV = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string UserCurrency
	{
		get => _dto.UserCurrency;
		set
		{
			if (_dto.UserCurrency != value)
			{
				_dto.UserCurrency = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? UserCurrency_WalletBalance
	{
		get => _dto.UserCurrency_WalletBalance;
		set
		{
			if (_dto.UserCurrency_WalletBalance != value)
			{
				_dto.UserCurrency_WalletBalance = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? UserCurrency_UPnl
	{
		get => _dto.UserCurrency_UPnl;
		set
		{
			if (_dto.UserCurrency_UPnl != value)
			{
				_dto.UserCurrency_UPnl = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? UserCurrency_NAV
	{
		get => _dto.UserCurrency_NAV;
		set
		{
			if (_dto.UserCurrency_NAV != value)
			{
				_dto.UserCurrency_NAV = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? UserCurrency_Available
	{
		get => _dto.UserCurrency_Available;
		set
		{
			if (_dto.UserCurrency_Available != value)
			{
				_dto.UserCurrency_Available = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	/// <summary>
	/// GetPriceInUserCurrency computes this on each read, and nothing stores it through this
	/// property. GetDTO copies the current result into the DTO it returns.
	/// </summary>
	public decimal? PriceInUserCurrency => this.GetPriceInUserCurrency();
	/// <summary>
	/// Tag and LastUpdateTimeUTC write the DTO without raising IsDirty, so changing only them does
	/// not mark the balance as changed.
	/// </summary>
	public object Tag
	{
		get => _dto.Tag;
		set
		{
			// For object the != operator compares references, so assigning an equal but separately
			// boxed value still replaces the stored one.
			if (_dto.Tag != value)
			{
				_dto.Tag = value;
			}
		}
	}

	public decimal? USD_NAV 
	{
		get => _dto.USD_NAV;
		set
		{
			if (_dto.USD_NAV != value)
			{
				_dto.USD_NAV = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}


	public DateTime LastUpdateTimeUTC
	{
		get => _dto.LastUpdateTimeUTC;
		set
		{
			if (_dto.LastUpdateTimeUTC != value)
			{
				_dto.LastUpdateTimeUTC = value;
			}
		}
	}

	public CoinClassification Classification
	{
		get => _dto.Classification;
		set
		{
			if (_dto.Classification != value)
			{
				_dto.Classification = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string Location
	{
		get => _dto.Location;
		set
		{
			if (_dto.Location != value)
			{
				_dto.Location = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string CoinGeckoId
	{
		get => _dto.CoinGeckoId;
		set
		{
			if (_dto.CoinGeckoId != value)
			{
				_dto.CoinGeckoId = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string CoinGeckoSymbol
	{
		get => _dto.CoinGeckoSymbol;
		set
		{
			if (_dto.CoinGeckoSymbol != value)
			{
				_dto.CoinGeckoSymbol = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string CoinGeckoName
	{
		get => _dto.CoinGeckoName;
		set
		{
			if (_dto.CoinGeckoName != value)
			{
				_dto.CoinGeckoName = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string Protocol
	{
		get => _dto.Protocol;
		set
		{
			if (_dto.Protocol != value)
			{
				_dto.Protocol = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string Network
	{
		get => _dto.Network;
		set
		{
			if (_dto.Network != value)
			{
				_dto.Network = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string ExchangeBalanceKey
	{
		get => _dto.ExchangeBalanceKey;
		set
		{
			if (_dto.ExchangeBalanceKey != value)
			{
				_dto.ExchangeBalanceKey = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string AppName // app name, sheet name
	{
		get => _dto.AppName;
		set
		{
			// Strings compare by value here, so assigning an equal string from another source is
			// not a change.
			if (value != _dto.AppName)
			{
				_dto.AppName = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string TokenId  // token name
	{
		get => _dto.TokenId;
		set
		{
			if (value != _dto.TokenId)
			{
				_dto.TokenId = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public DateTime? ZapperLastUpdated
    {
        get => _dto.ZapperLastUpdated;
        set
        {
            if (value != _dto.ZapperLastUpdated)
            {
                _dto.ZapperLastUpdated = value;
                if (IsDirty == false) IsDirty = true;
            }
        }
    }

	/// <summary>
	/// Builds a with-copy of the stored DTO and fills PriceInUserCurrency and CurrencyConversions
	/// from their current values. The stored DTO's own copies of those two fields are left as they
	/// were.
	/// </summary>
	public SWBalanceDTO GetDTO()
		=> _dto with
		{
			PriceInUserCurrency = PriceInUserCurrency,
			CurrencyConversions = CurrencyConversions
		};

	/// <summary>
	/// Returns _dto without the with-copy step, so its PriceInUserCurrency and CurrencyConversions
	/// are not refreshed from the computed values.
	/// </summary>
	public SWBalanceDTO GetDTOReadOnly()
		=> _dto;
	
	/// <summary>
	/// Goes through the setters, so flags rise only for figures that were not already zero.
	/// UserCurrency and the descriptive fields are left as they are,
	/// and USD_NAV becomes null rather than 0. IsDirtyForCurrencyConversion rises if
	/// BaseCurrency_WalletBalance, BaseCurrency_UPnl or BaseCurrency_NAV was non-zero.
	/// </summary>
	public void SetToZero()
	{
		BaseCurrency_WalletBalance = decimal.Zero;
		BaseCurrency_UPnl = decimal.Zero;
		BaseCurrency_NAV = decimal.Zero;
		// For the nullable figures a stored null also differs from zero. BaseCurrency_Available
		// going from null to 0 raises IsDirty even though no amount changed.
		BaseCurrency_Available = decimal.Zero;
		BaseCurrency_InitialMargin = decimal.Zero;
		BaseCurrency_VariationMargin = decimal.Zero;
		BaseCurrency_RPnl = decimal.Zero;
		BaseCurrency_TotalPnl = decimal.Zero;
		BTC_UPnl = decimal.Zero;
		BTC_NAV = decimal.Zero;
		UserCurrency_WalletBalance = decimal.Zero;
		UserCurrency_UPnl = decimal.Zero;
		UserCurrency_NAV = decimal.Zero;
		UserCurrency_Available = decimal.Zero;
		// If USD_NAV is already null, this assignment is not a change and raises no flag.
		USD_NAV = null;
	}
}
