/*
 * Declares the service that instantiates bots from a BotName and an API key id, notifies
 * subscribers when the set of bots changes, and stops, archives, deletes or looks up bots by Guid.
 */
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces.Algos.Bots;

public interface IBotFather
{
    public Task<(IBot bot, BotParametersDTO prms)> InstantiateBot(BotName botName, string apiKeyUniqueId);


    public Task<bool> SubscribeToBotsChanged(SWSubscribeType subscribe, Func<BotsChangedDTO, Task> callback);


    public Task StopAllBots();

    public Task ArchiveBot(BotInfoDTO botInfo);

    public Task DeleteArchivedBot(Guid botGuid);



    public bool TryGetSessionBot(Guid botGuid, out IBot bot);
}
