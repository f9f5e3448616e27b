/*
 * Hands out the sockets that have been built, keyed by Guid, runs callbacks when a socket is built
 * or torn down, and appends one exchange's subscription details to a given StringBuilder.
 */
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Models.EngineModels;
using System.Text;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces;
public interface IBosSocketTracker
{
    Dictionary<Guid, IBosSocket> GetConstructedBosSockets();
    void SubscribeToBosSocketConstructedOrDestructed(SWSubscribeType subscribeType, Func<BosSocketConstructedOrDestructed, Task> callback);
    void AppendBosSocketSubscriptionInfo(StringBuilder sb, ExchangeName exchangeName);
}
