/*
 * Plain mutable record of sub-account fields that SWSubAccount reads and writes through its
 * properties; Balances starts as an empty dictionary rather than null.
 */
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Utilities;

namespace MITEVEX.Engine.Exchanges;

public record SWSubAccountDTO() : ISWSubAccount
{
    public string AccountName { get; set; }

    public string AccountId { get; set; }

    public bool IsMainAccount { get; set; }

    public bool IsUnified { get; set; }

    public SWConcDictionary<string, SWBalance> Balances { get; set; } = new();
}
