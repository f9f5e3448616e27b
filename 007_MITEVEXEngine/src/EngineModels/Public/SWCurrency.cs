/*
 * Wraps an SWCurrencyDTO and exposes its fields as properties that write straight into it. Each
 * setter raises IsDirty only when the stored value actually changes. IsDirty starts true and is
 * never cleared here, so a new instance already counts as changed. GetDTO hands out a with-copy
 * whose HashCode is recomputed from CurrencySW and BobId.
 */
namespace MITEVEX.Engine.EngineModels.Public;

using MITEVEX.Models.DTO.Public;
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.Models;

[GenerateUpdateMethod(typeof(SWCurrency))]
public class SWCurrency : ISWCurrency, IGetDTO<SWCurrencyDTO>, IIsDirty
{
    private SWCurrencyDTO _dto;

    public bool IsDirty { get;  set; } = true;

    public SWCurrency()
    {
        _dto = new SWCurrencyDTO();
    }

    public SWCurrency(SWCurrencyDTO dto)
    {
        _dto = dto;
    }

    public int HashCode
    {
        // Recomputed on every read from CurrencySW and BobId, e.g. "USD|7" hashed. The value held
        // in _dto.HashCode is never read here, so the setter cannot change what this getter
        // returns.
        get => $"{CurrencySW}|{BobId}".GetDeterministicHashCode();
        set
        {
            if (value != _dto.HashCode)
            {
                _dto.HashCode = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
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

    public string CurrencyExchange    
    {
        get => _dto.CurrencyExchange;
        set
        {
            if (value != _dto.CurrencyExchange)
            {
                _dto.CurrencyExchange = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public string CurrencySW
    {
        get => _dto.CurrencySW;
        set
        {
            if (value != _dto.CurrencySW)
            {
                _dto.CurrencySW = value;

                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public SWCurrencyDTO GetDTO()
    {
        return _dto with
        {
            HashCode = HashCode
        };
    }
}
