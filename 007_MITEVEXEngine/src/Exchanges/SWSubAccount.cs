/*
 * Wraps an SWSubAccountDTO behind properties that set IsDirty only when an assigned value differs
 * from the stored one, so callers can detect changes since they last cleared the flag. A new
 * instance starts dirty. GetDTO returns a shallow record copy, so changing the copy's scalar
 * fields leaves this object unchanged, but the copy shares the same Balances dictionary instance.
 */
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO;

namespace MITEVEX.Engine.Exchanges;

public class SWSubAccount : ISWSubAccount, IGetDTO<SWSubAccountDTO>, IIsDirty
{
    /// <summary>
    /// Every property reads from and writes to this record; no state is kept elsewhere.
    /// </summary>
    private SWSubAccountDTO _dto;

    public SWSubAccount()
    {
        _dto = new();
    }

    /// <summary>
    /// Only the setters raise this flag; nothing here clears it, so resetting it is up to callers.
    /// </summary>
    public bool IsDirty { get; set; } = true;

    public string AccountName
    {
        get
        {
            return _dto.AccountName;
        }
        set
        {
            // Assigning an equal value leaves IsDirty as it is, e.g. setting the same name twice
            // flags the object only once.
            if (value != _dto.AccountName)
            {
                _dto.AccountName = value;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public string AccountId
    {
        get
        {
            return _dto.AccountId;
        }
        set
        {
            if (value != _dto.AccountId)
            {
                _dto.AccountId = value;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public bool IsMainAccount
    {
        get
        {
            return _dto.IsMainAccount;
        }
        set
        {
            if (value != _dto.IsMainAccount)
            {
                _dto.IsMainAccount = value;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public bool IsUnified
    {
        get
        {
            return _dto.IsUnified;
        }
        set
        {
            if (value != _dto.IsUnified)
            {
                _dto.IsUnified = value;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public SWConcDictionary<string, SWBalance> Balances
    {
        get
        {
            return _dto.Balances;
        }
        set
        {
            // Compares by reference, so assigning a different dictionary with equal contents still
            // marks the object dirty. Adding or removing entries in the current dictionary does
            // not set the flag.
            if ((object)value != (object)_dto.Balances)
            {
                _dto.Balances = value;
                if (!IsDirty)
                {
                    IsDirty = true;
                }
            }
        }
    }

    public SWSubAccountDTO GetDTO()
    {
        return _dto with { };
    }
}
