using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public;
/// <summary>
/// This DTO is broadcast via the DataChannel, when the Trader
/// or the Websocket status changes.
/// </summary>
public record StatusChangedDTO<T>
{
    public T OldStatus { get; set; }
    public T NewStatus { get; set; }

    /// <summary>
    /// Both values are stored as given, even when they are equal or null.
    /// </summary>
    public StatusChangedDTO(T oldStatus, T newStatus)
    {
        OldStatus = oldStatus;
        NewStatus = newStatus;
    }
}
