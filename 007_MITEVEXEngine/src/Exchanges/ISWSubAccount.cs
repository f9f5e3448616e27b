using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Utilities;

namespace MITEVEX.Engine.Exchanges;

/// <summary>
/// A sub-account of an exchange account and the balances it holds.
/// </summary>
public interface ISWSubAccount
{
    string AccountName { get; set; }
    string AccountId { get; set; }
    bool IsMainAccount { get; set; }
    bool IsUnified { get; set; }
    SWConcDictionary<string, SWBalance> Balances { get; set; }
}
