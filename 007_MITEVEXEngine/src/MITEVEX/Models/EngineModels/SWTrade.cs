using System;
using MITEVEX.Engine.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

/// <summary>
///     An abstraction on top of <see cref="WebService.Models.Trade"/> that adds 
///     extra properties for point-in-time metadata such as exchange name, exchange symbol, etc.
/// </summary>
public class SWTrade : ISWTrade, IGetDTO<SWTradeDTO>, IIsDirty, IEquatable<SWTrade>
{
	private SWTradeDTO _dto;
	/// <summary>
	/// This starts true, and setters only ever raise it. Clearing it is up to the caller.
	/// </summary>
	public bool IsDirty { get; set; } = true;
	public SWTrade()
	{
		_dto = new SWTradeDTO();
	}
	public SWTrade(SWTradeDTO dto)
	{
		_dto = dto;
	}
	public int BobId
	{
		get => _dto.BobId;
		set
		{
			if (value != _dto.BobId)
			{
				_dto.BobId = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}
	public MITEVEX.WebService.Models.ExchangeName ExchangeName
	{
		get => _dto.ExchangeName;
		set
		{
			if (value != _dto.ExchangeName)
			{
				_dto.ExchangeName = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}
	public string SymbolSW
	{
		get => _dto.SymbolSW;
		set
		{
			if (value != _dto.SymbolSW)
			{
				_dto.SymbolSW = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	public string SymbolExchange
	{
		get => _dto.SymbolExchange;
		set
		{
			if (value != _dto.SymbolExchange)
			{
				_dto.SymbolExchange = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	// This has a different name to ExchangeSharp.MarketCandle's property CloseDateTime
	// this is an intentional difference, because the field DateTimeUTC is slightly less 
	// vague than CloseDateTime. For example when you see OpenDateTime or CloseDateTime 
	// it's slightly unclear whether that refers to the start/end time of the period or 
	// whether it refers to the opening price/closing price of the period.
	public DateTime DateTimeUTC
	{
		get => _dto.DateTimeUTC;
		set
		{
			// DateTime != compares ticks only. Changing just the Kind, for example Utc to
			// Unspecified, leaves IsDirty untouched.
			if (value != _dto.DateTimeUTC)
			{
				_dto.DateTimeUTC = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	public decimal Price
	{
		get => _dto.Price;
		set
		{
			if (value != _dto.Price)
			{
				_dto.Price = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}
	public decimal Volume
	{
		get => _dto.Volume;
		set
		{
			if (value != _dto.Volume)
			{
				_dto.Volume = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}
	public BuySell BuySell
	{
		get => _dto.BuySell;
		set
		{
			if (value != _dto.BuySell)
			{
				_dto.BuySell = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}
	public OrderType OrderType
	{
		get => _dto.OrderType;
		set
		{
			if (value != _dto.OrderType)
			{
				_dto.OrderType = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}
	public string TradeID
	{
		get => _dto.TradeID;
		set
		{
			// String != is an ordinal, case-sensitive comparison, so "ab" and "AB" count as a
			// change.
			if (value != _dto.TradeID)
			{
				_dto.TradeID = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	/// <summary>
	/// GetDTO returns a copy, so changes to it are not seen by this object or its IsDirty flag.
	/// </summary>
	public SWTradeDTO GetDTO() => _dto with { };

    /// <summary>
    /// Identity is the exchange, the MITEVEX symbol, the trade id and the timestamp. Price,
    /// Volume, BuySell, OrderType, SymbolExchange and BobId are ignored. A null argument gives
    /// false. The timestamp check compares ticks and ignores Kind.
    /// </summary>
    public bool Equals(SWTrade? t) =>
        t != null &&
        t.ExchangeName == ExchangeName &&
        t.SymbolSW == SymbolSW &&
        t.TradeID == TradeID &&
        t.DateTimeUTC == DateTimeUTC;
}
