/*
 * Wraps an AccountInstrumentDTO inside an SWInstrument so that per-account trading settings
 * (tradeable flag, position and margin modes, leverage and position limits) are read and written
 * through properties backed by that DTO. Each setter writes only when the value differs and then
 * raises IsDirty, so repeated writes of the same value do not count as changes. GetDTO returns a
 * copy with HedgeMode filled in from a computed value rather than from stored state.
 */
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Models.Private;

[GenerateUpdateMethod(typeof(ISWInstrument))]
[GenerateUpdateMethod(typeof(AccountInstrumentDTO))]
public partial class AccountInstrument : SWInstrument, IAccountInstrument, IGetDTO<AccountInstrumentDTO>
{
	/// <summary>
	/// Every property reads and writes the base _dto through this cast. The constructor stores an
	/// AccountInstrumentDTO, and the cast throws InvalidCastException if _dto ever holds some other
	/// type.
	/// </summary>
	private AccountInstrumentDTO GetTypedDTO()
		=> (AccountInstrumentDTO) _dto;

	/// <summary>
	/// Only ApiKeyUniqueId is set here. Its property setter discards values, so in the shown code
	/// this constructor argument is what fills it.
	/// </summary>
	public AccountInstrument(string apiKeyUniqueId)
	{
		_dto = new AccountInstrumentDTO()
		       {
		           ApiKeyUniqueId = apiKeyUniqueId,
		       };
	}
	
	public bool AccountInstrumentTradeable
	{
		get => GetTypedDTO().AccountInstrumentTradeable;
		set
		{
			// The comparison comes first, so writing an unchanged value leaves IsDirty as it was.
			// For example, setting false when the flag is already false does nothing.
			if (GetTypedDTO().AccountInstrumentTradeable != value)
			{
				GetTypedDTO().AccountInstrumentTradeable = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	// Market API is hedged or not
	public bool HedgeMode
	{
		// GetIsHedgeMode computes the value on each read. The empty setter discards assigned
		// values, so the stored DTO's HedgeMode is never set through this property.
		get => this.GetIsHedgeMode();
		set
		{}
	}

	public MITEVEX.Models.EngineModels.PositionMode PositionMode
	{
		get => GetTypedDTO().PositionMode;
		set
		{
			if (GetTypedDTO().PositionMode != value)
			{
				GetTypedDTO().PositionMode = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public bool CanAdjustHedgeMode
	{
		get => GetTypedDTO().CanAdjustHedgeMode;
		set
		{
			if (GetTypedDTO().CanAdjustHedgeMode != value)
			{
				GetTypedDTO().CanAdjustHedgeMode = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string ApiKeyUniqueId { get => GetTypedDTO().ApiKeyUniqueId; set {} }

	public decimal? MaxPositionQuantity
	{
		get => GetTypedDTO().MaxPositionQuantity;
		set
		{
			// For decimal? a null and a 0 are unequal, so replacing null with 0 counts as a change
			// and marks the instrument dirty.
			if (GetTypedDTO().MaxPositionQuantity != value)
			{
				GetTypedDTO().MaxPositionQuantity = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? MaxPositionValue
	{
		get => GetTypedDTO().MaxPositionValue;
		set
		{
			if (GetTypedDTO().MaxPositionValue != value)
			{
				GetTypedDTO().MaxPositionValue = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public string MaxPositionValueCurrency
	{
		get => GetTypedDTO().MaxPositionValueCurrency;
		set
		{
			if (GetTypedDTO().MaxPositionValueCurrency != value)
			{
				GetTypedDTO().MaxPositionValueCurrency = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public MITEVEX.Models.EngineModels.MarginMode MarginMode
	{
		get => GetTypedDTO().MarginMode;
		set
		{
			if (GetTypedDTO().MarginMode != value)
			{
				GetTypedDTO().MarginMode = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public MITEVEX.Models.EngineModels.AdjustmentLevel MarginModeAdjustmentLevel
	{
		get => GetTypedDTO().MarginModeAdjustmentLevel;
		set
		{
			if (GetTypedDTO().MarginModeAdjustmentLevel != value)
			{
				GetTypedDTO().MarginModeAdjustmentLevel = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? CrossMarginLeverage
	{
		get => GetTypedDTO().CrossMarginLeverage;
		set
		{
			if (GetTypedDTO().CrossMarginLeverage != value)
			{
				GetTypedDTO().CrossMarginLeverage = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public decimal? IsolatedMarginLeverage
	{
		get => GetTypedDTO().IsolatedMarginLeverage;
		set
		{
			if (GetTypedDTO().IsolatedMarginLeverage != value)
			{
				GetTypedDTO().IsolatedMarginLeverage = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public MITEVEX.Models.EngineModels.AdjustmentLevel CrossMarginLeverageAdjustmentLevel
	{
		get => GetTypedDTO().CrossMarginLeverageAdjustmentLevel;
		set
		{
			if (GetTypedDTO().CrossMarginLeverageAdjustmentLevel != value)
			{
				GetTypedDTO().CrossMarginLeverageAdjustmentLevel = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	public MITEVEX.Models.EngineModels.AdjustmentLevel IsolatedMarginLeverageAdjustmentLevel
	{
		get => GetTypedDTO().IsolatedMarginLeverageAdjustmentLevel;
		set
		{
			if (GetTypedDTO().IsolatedMarginLeverageAdjustmentLevel != value)
			{
				GetTypedDTO().IsolatedMarginLeverageAdjustmentLevel = value;
				if (IsDirty == false) IsDirty = true;
			}
		}
	}

	/// <summary>
	/// Builds a with-copy of the stored DTO and sets its HedgeMode from the computed property.
	/// Changing top-level properties of the returned copy does not alter the stored DTO.
	/// </summary>
	public AccountInstrumentDTO GetDTO()
		=> GetTypedDTO() with
		                 {
			                 HedgeMode = HedgeMode,
		                 };
}
