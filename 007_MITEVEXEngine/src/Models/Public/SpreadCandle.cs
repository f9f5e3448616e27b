/*
 * Holds one open-high-low-close spread candle for a symbol and interval by wrapping a
 * SpreadCandleDTO, with no exchange, bob or volume fields. Setters write through to the DTO and
 * set IsDirty only on change; IsDirty starts true. Final is the exception, since its change check
 * uses a private _final copy rather than the DTO. GetDTO returns a with-expression copy.
 */
namespace MITEVEX.Engine.Models.Public;

using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;

public class SpreadCandle : ISpreadCandle, IGetDTO<SpreadCandleDTO>, IIsDirty
{
    private SpreadCandleDTO _dto;
    /// <summary>
    /// Starts false; the Final setter compares against this field instead of _dto.Final.
    /// </summary>
    private bool _final;

    public bool IsDirty { get;  set; } = true;

    /// <summary>
    /// The only constructor, so every field starts at the DTO's defaults.
    /// </summary>
    public SpreadCandle()
    {
        _dto = new SpreadCandleDTO();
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
                {
                    IsDirty = true;
                }
            }
        }
    }

    public Interval Interval
    {
        get => _dto.Interval;
        set
        {
            if (value != _dto.Interval)
            {
                _dto.Interval = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public DateTime StartDateTimeUTC
    {
        get => _dto.StartDateTimeUTC;
        set
        {
            if (value != _dto.StartDateTimeUTC)
            {
                _dto.StartDateTimeUTC = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public decimal Open
    {
        get => _dto.Open;
        set
        {
            if (value != _dto.Open)
            {
                _dto.Open = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }

        }
    }

    public decimal High
    {
        get => _dto.High;
        set
        {
            if (value != _dto.High)
            {
                _dto.High = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }

        }
    }

    public decimal Low
    {
        get => _dto.Low;
        set
        {
            if (value != _dto.Low)
            {
                _dto.Low = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }

        }
    }

    public decimal Close
    {
        get => _dto.Close;
        set
        {
            if (value != _dto.Close)
            {
                _dto.Close = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }

        }
    }
    
    public bool Final 
    { 
        get => _dto.Final;
        set
        {
            // The comparison uses _final, so on a new instance setting false is a no-op while
            // setting true writes both copies. The getter reads _dto.Final, and the two stay equal
            // as long as Final is only changed through this setter.
            if (value != _final)
            {
                _dto.Final = value;
                _final = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public SpreadCandleDTO GetDTO()
    {
        return _dto with
        {
        };
    }
}
