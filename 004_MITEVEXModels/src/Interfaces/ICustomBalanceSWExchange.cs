using MITEVEX.Models.EngineModels;
namespace MITEVEX.Models.Interfaces;

public interface ICustomBalanceSWExchange
{
    List<CustomBalance> GetCustomBalances();
    /// <summary>
    /// Adding returns no result, unlike removal, which reports whether the id existed.
    /// </summary>
    Task AddCustomBalance(CustomBalance balance);
    Task<bool> RemoveCustomBalance(Guid customBalanceId);  // Returns true if balance was removed, false if not found
}
