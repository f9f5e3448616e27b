/*
 * Tracks whether one bob's public data feeds are stable, keeping REST and socket stability as
 * separate flags in a BobInfoDTO and stamping the time whenever either flips. Id, exchange name
 * and site are fixed at construction and read-only. GetDTO copies the DTO with the combined
 * PublicDataIsStable filled in.
 */
namespace MITEVEX.Engine.Models.Public;

using System;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

public class BobInfo : IBobInfo
{
    private BobInfoDTO _dto = new BobInfoDTO();
    public bool IsDirty { get; set; } = true;

    /// <summary>
    /// Both feeds start out stable and the change time is stamped now, so a new entry reports
    /// PublicDataIsStable as true.
    /// </summary>
    public BobInfo(int id, ExchangeName exchangeName, ExchangeSite exchangeSite)
    {
        _dto.Id = id;
        _dto.ExchangeName = exchangeName;
        _dto.ExchangeSite = exchangeSite;
        _dto.PublicRestDataIsStable = true;
        _dto.PublicSocketDataIsStable = true;
        _dto.PublicDataStabilityChangedUTC = SWDateTime.UTCNow;
        IsDirty = true;
    }

    public int Id
    {
        get => _dto.Id;
    }

    public ExchangeName ExchangeName
    {
        get => _dto.ExchangeName;
    }

    public ExchangeSite ExchangeSite
    {
        get => _dto.ExchangeSite;
    }

    public bool PublicDataIsStable
    {
        // True only when both feeds are stable. It is derived on each read and not kept in _dto.
        get => PublicRestDataIsStable && PublicSocketDataIsStable;
    }

    public bool PublicRestDataIsStable
    {
        get=> _dto.PublicRestDataIsStable;
        set
        {
            if(_dto.PublicRestDataIsStable != value)
            {
                _dto.PublicRestDataIsStable = value;
                // Either flag flipping restamps the shared change time; setting a flag to its
                // current value leaves the stamp and IsDirty alone.
                _dto.PublicDataStabilityChangedUTC = SWDateTime.UTCNow;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public bool PublicSocketDataIsStable
    {
        get => _dto.PublicSocketDataIsStable;
        set
        {
            if(_dto.PublicSocketDataIsStable != value)
            {
                _dto.PublicSocketDataIsStable = value;
                _dto.PublicDataStabilityChangedUTC = SWDateTime.UTCNow;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public DateTime PublicDataStabilityChangedUTC
    {
        get => _dto.PublicDataStabilityChangedUTC;
        // Lets a caller overwrite the stamp directly without flipping either flag.
        set {
            if(_dto.PublicDataStabilityChangedUTC != value)
            {
                _dto.PublicDataStabilityChangedUTC = value;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public BobInfoDTO GetDTO()
    {
        return _dto with{ PublicDataIsStable = PublicDataIsStable};
    }
}
