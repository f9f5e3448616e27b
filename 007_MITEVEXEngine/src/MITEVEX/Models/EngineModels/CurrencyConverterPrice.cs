/*
 * Wraps a CurrencyConverterPriceDTO and exposes its fields as properties that read and write it
 * directly. Each setter writes only when the new value differs, then sets IsDirty. IsDirty starts
 * true, and nothing in this class sets it back to false. A caller must reset it after saving to
 * notice later edits.
 */
using MITEVEX.Engine.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class CurrencyConverterPrice : ICurrencyConverterPrice, IGetDTO<CurrencyConverterPriceDTO>, IIsDirty
{
	private CurrencyConverterPriceDTO _dto;
	public bool IsDirty { get; set; } = true;

	public CurrencyConverterPrice()
	{
		_dto = new CurrencyConverterPriceDTO();
	}
	public CurrencyConverterPrice(CurrencyConverterPriceDTO dto)
	{
		// Keeps the caller's instance, so later changes made straight to that DTO show through the
		// getters without setting IsDirty.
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

	public string BaseCurrency
	{
		get => _dto.BaseCurrency;
		set
		{
			if (value != _dto.BaseCurrency)
			{
				_dto.BaseCurrency = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	public string QuoteCurrency
	{
		get => _dto.QuoteCurrency;
		set
		{
			if (value != _dto.QuoteCurrency)
			{
				_dto.QuoteCurrency = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	public decimal LastPrice
	{
		get => _dto.LastPrice;
		set
		{
			if (value != _dto.LastPrice)
			{
				_dto.LastPrice = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	public decimal? BaseCurrency24HrVolume
	{
		get => _dto.BaseCurrency24HrVolume;
		set
		{
			if (value != _dto.BaseCurrency24HrVolume)
			{
				_dto.BaseCurrency24HrVolume = value;
				if (!IsDirty)
				{
					IsDirty = true;
				}
			}
		}
	}

	/// <summary>
	/// An empty `with` gives a record copy, so setting properties on the returned DTO leaves this
	/// object's fields unchanged.
	/// </summary>
	public CurrencyConverterPriceDTO GetDTO() => _dto with { };
}
