/*
 * Wraps an SWTradeMetadatumDTO that holds every value the properties expose; the class keeps no
 * other data. Each setter compares the new value with the DTO's current one, writes it only if
 * they differ, and then sets IsDirty. IsDirty starts true, and this class never clears it. A
 * caller that saves the object must set it to false itself, or every later check will still report
 * a change. GetDTO hands out a copy of the stored record.
 */
using System;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels
{
	/// <summary>
	///     This is an abstraction on top of <see cref="WebService.Models.TradeMetaDatum"/> that adds 
	///     extra properties for point-in-time metadata such as exchange name, exchange symbol, etc.
	/// </summary>
	public class SWTradeMetadatum : ISWTradeMetaDatum, DTO.IGetDTO<SWTradeMetadatumDTO>, Engine.Models.IIsDirty
	{
		/// <summary>
		/// The only storage. Every getter and setter goes through it, so it must be non-null before
		/// any property is touched.
		/// </summary>
		private SWTradeMetadatumDTO _dto;
		/// <summary>
		/// Starts true, so a new or freshly loaded object counts as unsaved until a caller sets
		/// this to false.
		/// </summary>
		public bool IsDirty { get; set; } = true;
		public SWTradeMetadatum()
		{
			_dto = new SWTradeMetadatumDTO();
		}
		/// <summary>
		/// Stores the given reference without copying it. Edits made later through that same DTO
		/// bypass the setters and leave IsDirty untouched.
		/// </summary>
		public SWTradeMetadatum(SWTradeMetadatumDTO dto)
		{
			_dto = dto;
		}
		/// <summary>
		/// Builds a fresh DTO and assigns through the setters. IsDirty is already true, so the
		/// object is dirty whatever values are passed.
		/// </summary>
		public SWTradeMetadatum(ExchangeName exchangeName, ExchangeSite exchangeSite, int bobId)
		{
			// Must come before the setter calls below, because each setter reads _dto and would
			// otherwise hit a null reference.
			_dto = new SWTradeMetadatumDTO();
			ExchangeName = exchangeName;
			ExchangeSite = exchangeSite;
			BobId = bobId;
		}
		public int BobId
		{
			get => _dto.BobId;
			set
			{
				// The comparison keeps no-op writes from marking the object dirty. After a caller
				// resets IsDirty, setting BobId from 5 to 5 leaves it false, while 5 to 6 sets it
				// true.
				if (_dto.BobId != value)
				{
					_dto.BobId = value;
					// Assigning only when false gives the same result as assigning
					// unconditionally.
					if (!IsDirty)
						IsDirty = true;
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
					if (!IsDirty)
						IsDirty = true;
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
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		/// <summary>
		/// String != compares ordinal content. "btc" to "BTC" marks the object dirty, and so does
		/// null to "".
		/// </summary>
		public string SymbolSW
		{
			get => _dto.SymbolSW;
			set
			{
				if (_dto.SymbolSW != value)
				{
					_dto.SymbolSW = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public string SymbolExchange
		{
			get => _dto.SymbolExchange;
			set
			{
				if (_dto.SymbolExchange != value)
				{
					_dto.SymbolExchange = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		/// <summary>
		/// Lifted decimal? comparison treats null and null as equal and null and 0 as different, so
		/// clearing 1.5 to null marks dirty. Decimal equality ignores scale, so setting 1.00m over
		/// 1.0m writes nothing and the DTO keeps 1.0m.
		/// </summary>
		public decimal? Change24Hr
		{
			get => _dto.Change24Hr;
			set
			{
				if (_dto.Change24Hr != value)
				{
					_dto.Change24Hr = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? High24Hr
		{
			get => _dto.High24Hr;
			set
			{
				if (_dto.High24Hr != value)
				{
					_dto.High24Hr = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? Low24Hr
		{
			get => _dto.Low24Hr;
			set
			{
				if (_dto.Low24Hr != value)
				{
					_dto.Low24Hr = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? Volume24HrInDefaultCurrency
		{
			get => _dto.Volume24HrInDefaultCurrency;
			set
			{
				if (_dto.Volume24HrInDefaultCurrency != value)
				{
					_dto.Volume24HrInDefaultCurrency = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? Volume24HrInUserCurrency
		{
			get => _dto.Volume24HrInUserCurrency;
			set
			{
				if (_dto.Volume24HrInUserCurrency != value)
				{
					_dto.Volume24HrInUserCurrency = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? OpenInterestInDefaultCurrency
		{
			get => _dto.OpenInterestInDefaultCurrency;
			set
			{
				if (_dto.OpenInterestInDefaultCurrency != value)
				{
					_dto.OpenInterestInDefaultCurrency = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? OpenInterestInUserCurrency
		{
			get => _dto.OpenInterestInUserCurrency;
			set
			{
				if (_dto.OpenInterestInUserCurrency != value)
				{
					_dto.OpenInterestInUserCurrency = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? PredictedFundingRate
		{
			get => _dto.PredictedFundingRate;
			set
			{
				if (_dto.PredictedFundingRate != value)
				{
					_dto.PredictedFundingRate = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? PredictedFundingAPR
		{
			get => _dto.PredictedFundingAPR;
			set
			{
				if (_dto.PredictedFundingAPR != value)
				{
					_dto.PredictedFundingAPR = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? PredictedFundingEIR
		{
			get => _dto.PredictedFundingEIR;
			set
			{
				if (_dto.PredictedFundingEIR != value)
				{
					_dto.PredictedFundingEIR = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		/// <summary>
		/// DateTime? equality compares ticks only. A value with the same ticks but a different Kind
		/// is not written and does not mark the object dirty.
		/// </summary>
		public DateTime? PredictedFundingTimeUTC
		{
			get => _dto.PredictedFundingTimeUTC;
			set
			{
				if (_dto.PredictedFundingTimeUTC != value)
				{
					_dto.PredictedFundingTimeUTC = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? LastFundingRate
		{
			get => _dto.LastFundingRate;
			set
			{
				if (_dto.LastFundingRate != value)
				{
					_dto.LastFundingRate = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? LastFundingAPR
		{
			get => _dto.LastFundingAPR;
			set
			{
				if (_dto.LastFundingAPR != value)
				{
					_dto.LastFundingAPR = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? LastFundingEIR
		{
			get => _dto.LastFundingEIR;
			set
			{
				if (_dto.LastFundingEIR != value)
				{
					_dto.LastFundingEIR = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public DateTime? LastFundingTimeUTC
		{
			get => _dto.LastFundingTimeUTC;
			set
			{
				if (_dto.LastFundingTimeUTC != value)
				{
					_dto.LastFundingTimeUTC = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? ContinuouslyCompoundedImpliedFundingCostPerYear
		{
			get => _dto.ContinuouslyCompoundedImpliedFundingCostPerYear;
			set
			{
				if (_dto.ContinuouslyCompoundedImpliedFundingCostPerYear != value)
				{
					_dto.ContinuouslyCompoundedImpliedFundingCostPerYear = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		public decimal? ImpliedFundingCostEIR
		{
			get => _dto.ImpliedFundingCostEIR;
			set
			{
				if (_dto.ImpliedFundingCostEIR != value)
				{
					_dto.ImpliedFundingCostEIR = value;
					if (!IsDirty)
						IsDirty = true;
				}
			}
		}
		/// <summary>
		/// The copy means that setting properties on the returned DTO does not change this object
		/// or its dirty flag.
		/// </summary>
		public SWTradeMetadatumDTO GetDTO() => _dto with { };
	}
}
