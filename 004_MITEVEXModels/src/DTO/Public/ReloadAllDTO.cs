using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public;
/// <summary>
/// DTO used to inform WebClients of the reload all status
/// of the sender.
/// </summary>
public record ReloadAllDTO
{
    /// <summary>
    /// The private setter means only the constructor assigns the status.
    /// </summary>
    public ReloadAllStatus Status { get; private set; }

    public ReloadAllDTO(ReloadAllStatus status)
    {
        Status = status;
    }
}
