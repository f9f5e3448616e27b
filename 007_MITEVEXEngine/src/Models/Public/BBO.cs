/*
 * Holds one best-bid/best-offer record for a bob by wrapping a BBODTO and exposing each field as a
 * property that writes through to it. Every setter compares first and sets IsDirty to true only on
 * a real change, so repeated identical updates leave the flag alone. IsDirty starts true and
 * nothing here sets it false, so resetting it is up to the caller. GetDTO returns a
 * with-expression copy rather than the held DTO instance.
 */
namespace MITEVEX.Engine.Models.Public;

using System;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

public class BBO : IBBO, IGetDTO<BBODTO>, IIsDirty
{
    private BBODTO _dto;

    public bool IsDirty { get;  set; } = true;

    public BBO()
    {
        _dto = new BBODTO();
    }

    public BBO(BBODTO dto)
    {
        _dto = dto;
    }

    /// <summary>
    /// Assigns through the property setters rather than the initializer. Because IsDirty already
    /// starts true, the object is dirty after construction either way.
    /// </summary>
    public BBO(ExchangeName exchangeName, ExchangeSite exchangeSite, int bobId)
    {
        _dto = new BBODTO()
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
            if (_dto.ExchangeName != value)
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
            if (_dto.SymbolExchange != value)
            {
                _dto.SymbolExchange = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public ExchangeInstrumentKind ExchangeInstrumentKind
    {
        get => _dto.ExchangeInstrumentKind;
        set
        {
            if(_dto.ExchangeInstrumentKind != value)
            {
                _dto.ExchangeInstrumentKind = value;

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

    /// <summary>
    /// Stored as given; nothing here ties it to Bid, Offer or the size fields.
    /// </summary>
    public CurrencyType SizeCurrencyType
    {
        get => _dto.SizeCurrencyType;
        set
        {
            if(_dto.SizeCurrencyType != value)
            {
                _dto.SizeCurrencyType = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    /// <summary>
    /// DateTime equality compares ticks only, so a value that differs from the stored one just in
    /// Kind counts as unchanged and is not written.
    /// </summary>
    public DateTime DateTimeUTC
    {
        get => _dto.DateTimeUTC;
        set
        {
            if(_dto.DateTimeUTC != value)
            {
                _dto.DateTimeUTC = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    /// <summary>
    /// decimal equality ignores scale, so setting 1.00 when 1.0 is stored is treated as no change.
    /// The stored value keeps its old scale and IsDirty is untouched; the same holds for BidSize,
    /// Offer and OfferSize.
    /// </summary>
    public decimal Bid
    {
        get => _dto.Bid;
        set
        {
            if(_dto.Bid != value)
            {
                _dto.Bid = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public decimal BidSize
    {
        get => _dto.BidSize;
        set
        {
            if(_dto.BidSize != value)
            {
                _dto.BidSize = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public decimal Offer
    {
        get => _dto.Offer;
        set
        {
            if(_dto.Offer != value)
            {
                _dto.Offer = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public decimal OfferSize
    {
        get => _dto.OfferSize;
        set
        {
            if(_dto.OfferSize != value)
            {
                _dto.OfferSize = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }    

    /// <summary>
    /// The empty with-expression produces a copy of the held DTO; unlike SWCurrency, no field is
    /// overridden on the way out.
    /// </summary>
    public BBODTO GetDTO()
    {
        return _dto with
        {
        };
    }
}
