/*
 * Wraps an exposure DTO and exposes each of its fields as a property that reads and writes
 * straight through to that DTO. Every setter compares the incoming value with the stored one, and
 * only when they differ does it assign the value and raise IsDirty. Callers can therefore tell
 * whether anything changed since the flag was last cleared. GetDTO hands out a copy rather than
 * the wrapped instance. The flag starts true, so a freshly built or freshly wrapped exposure
 * counts as changed until something clears it.
 */
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Models.Private;

public class SWExposure : ISWExposure, IGetDTO<SWExposureDTO>, IHasUniqueIdentifier
{
    /// <summary>
    /// Single backing store for every property; there are no separate fields, so the object's state
    /// is exactly this DTO's state.
    /// </summary>
    private SWExposureDTO _dto;

    /// <summary>
    /// Nothing in this class ever sets it to false; the setters only raise it.
    /// </summary>
    public bool IsDirty { get; set; } = true;

    /// <summary>
    /// Starts from an empty DTO, and since IsDirty is already true, the new exposure is reported as
    /// changed before any property is set.
    /// </summary>
    public SWExposure()
    {
        _dto = new();
    }

    /// <summary>
    /// Keeps the given DTO as the backing store; IsDirty stays at its initial true, so a loaded
    /// exposure also starts out dirty.
    /// </summary>
    public SWExposure(SWExposureDTO dto)
    {
        _dto = dto;
    }

    public ExchangeName ExchangeName
    {
        get => _dto.ExchangeName;
        set
        {
            // Same guard in every setter: an equal value leaves both the DTO and IsDirty
            // untouched, so writing the same value again is not reported as a change.
            if (_dto.ExchangeName != value)
            {
                _dto.ExchangeName = value;
                // This check only skips a redundant write; the flag ends up true either way once a
                // value differs.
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

    public string AccountName
    {
        get => _dto.AccountName;
        set
        {
            // String != compares content, so assigning an equal but separate string instance does
            // not mark the object dirty.
            if (_dto.AccountName != value)
            {
                _dto.AccountName = value;
                if (!IsDirty)
                    IsDirty = true;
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
                if (!IsDirty)
                    IsDirty = true;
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
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public PositionSide PositionSide
    {
        get => _dto.PositionSide;
        set
        {
            if (_dto.PositionSide != value)
            {
                _dto.PositionSide = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public SWDataType DataType
    {
        get => _dto.DataType;
        set
        {
            if (_dto.DataType != value)
            {
                _dto.DataType = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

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

    public string Coin
    {
        get => _dto.Coin;
        set
        {
            if (_dto.Coin != value)
            {
                _dto.Coin = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public string Underlying
    {
        get => _dto.Underlying;
        set
        {
            if (_dto.Underlying != value)
            {
                _dto.Underlying = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal EE_FromWalletBalance
    {
        get => _dto.EE_FromWalletBalance;
        set
        {
            // Decimal equality ignores scale: replacing 1.0 with 1.00 compares equal, so the DTO
            // keeps 1.0 and IsDirty is not raised.
            if (_dto.EE_FromWalletBalance != value)
            {
                _dto.EE_FromWalletBalance = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal EE_FromUPnL
    {
        get => _dto.EE_FromUPnL;
        set
        {
            if (_dto.EE_FromUPnL != value)
            {
                _dto.EE_FromUPnL = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal EE_FromNAV
    {
        get => _dto.EE_FromNAV;
        set
        {
            if (_dto.EE_FromNAV != value)
            {
                _dto.EE_FromNAV = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal EE_FromPositions
    {
        get => _dto.EE_FromPositions;
        set
        {
            if (_dto.EE_FromPositions != value)
            {
                _dto.EE_FromPositions = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal Effective_Exposure
    {
        get => _dto.Effective_Exposure;
        set
        {
            if (_dto.Effective_Exposure != value)
            {
                _dto.Effective_Exposure = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public string? UserCurrency
    {
        get => _dto.UserCurrency;
        set
        {
            // Null compares unequal to any string, so going from null to a currency or back counts
            // as a change; null to null does not.
            if (_dto.UserCurrency != value)
            {
                _dto.UserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? EE_FromWalletBalance_UC
    {
        get => _dto.EE_FromWalletBalance_UC;
        set
        {
            // Lifted comparison on nullable decimals: null versus 0 is a change, null versus null
            // is not, and 5 versus 5.00 is not.
            if (_dto.EE_FromWalletBalance_UC != value)
            {
                _dto.EE_FromWalletBalance_UC = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? EE_FromUPnL_UC
    {
        get => _dto.EE_FromUPnL_UC;
        set
        {
            if (_dto.EE_FromUPnL_UC != value)
            {
                _dto.EE_FromUPnL_UC = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? EE_FromNAV_UC
    {
        get => _dto.EE_FromNAV_UC;
        set
        {
            if (_dto.EE_FromNAV_UC != value)
            {
                _dto.EE_FromNAV_UC = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? EE_FromPositions_UC
    {
        get => _dto.EE_FromPositions_UC;
        set
        {
            if (_dto.EE_FromPositions_UC != value)
            {
                _dto.EE_FromPositions_UC = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? Effective_Exposure_UC
    {
        get => _dto.Effective_Exposure_UC;
        set
        {
            if (_dto.Effective_Exposure_UC != value)
            {
                _dto.Effective_Exposure_UC = value;
                if (!IsDirty)
                    IsDirty = true;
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
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? Perc_EE
    {
        get => _dto.Perc_EE;
        set
        {
            if (_dto.Perc_EE != value)
            {
                _dto.Perc_EE = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    /// <summary>
    /// The identifier goes through the same guard, so changing it also marks the object dirty.
    /// </summary>
    public int UniqueId
    {
        get => _dto.UniqueId;
        set
        {
            if (_dto.UniqueId != value)
            {
                _dto.UniqueId = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    /// <summary>
    /// The with expression returns a new DTO holding the same values, so edits to the returned DTO
    /// do not reach this wrapper; members that are themselves references stay shared.
    /// </summary>
    public SWExposureDTO GetDTO() => _dto with { };

}
