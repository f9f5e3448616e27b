/*
 * Holds one OHLCV candle for a symbol, interval and start time on a given exchange and site by
 * wrapping a MarketCandleDTO. Each property writes through to the DTO and sets IsDirty only when
 * the new value differs from the stored one. IsDirty starts true and is never cleared here, so
 * code elsewhere must reset it to notice later changes. Constructors either start empty, adopt a
 * given DTO, or seed exchange, site and bob id. GetDTO returns a with-expression copy as the
 * snapshot.
 */
namespace MITEVEX.Engine.Models.Public;

using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

public class MarketCandle : IMarketCandle, IGetDTO<MarketCandleDTO>, IIsDirty
{
    /// <summary>
    /// All candle state lives here; apart from IsDirty the class has no other fields.
    /// </summary>
    private MarketCandleDTO _dto;

    public bool IsDirty { get;  set; } = true;

    public MarketCandle()
    {
        _dto = new MarketCandleDTO();
    }

    public MarketCandle(MarketCandleDTO dto)
    {
        _dto = dto;
    }

    /// <summary>
    /// Goes through the property setters. The empty initializer leaves every other field at its
    /// default until set.
    /// </summary>
    public MarketCandle(ExchangeName exchangeName, ExchangeSite exchangeSite, int bobId)
    {
        _dto = new MarketCandleDTO()
        {
        };
        this.ExchangeName = exchangeName;
        this.ExchangeSite = exchangeSite;
        this.BobId = bobId;
    }

    public int BobId
    {
        get => _dto.BobId;
        set
        {
            if (_dto.BobId != value)
            {
                _dto.BobId = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public ExchangeName ExchangeName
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

    public ExchangeSite ExchangeSite
    {
        get => _dto.ExchangeSite;
        set
        {
            if (_dto.ExchangeSite != value)
            {
                _dto.ExchangeSite = value;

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

    /// <summary>
    /// Nothing here checks StartDateTimeUTC against Interval; any pair is accepted.
    /// </summary>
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

    /// <summary>
    /// Open, High, Low and Close are stored independently; nothing here checks that High is at
    /// least Low or that Open and Close fall between them. decimal comparison ignores scale, so
    /// 5.00 over 5.0 is no change.
    /// </summary>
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

    /// <summary>
    /// Accepted as given, zero or negative included.
    /// </summary>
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

    /// <summary>
    /// Nullable, so null, false and true are three distinct states: setting false over null counts
    /// as a change and marks IsDirty.
    /// </summary>
    public bool? Final
    {
        get => _dto.Final;
        set
        {
            if (value != _dto.Final)
            {
                _dto.Final = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }

        }
    }

    /// <summary>
    /// Copies the held DTO through an empty with-expression rather than handing out _dto itself.
    /// </summary>
    public MarketCandleDTO GetDTO()
    {
        return _dto with
        {
        };
    }
}
