using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces;

public interface ISubWay
{
    /// <summary>
    /// Unlike the subscriptions below, these take no SWSubscribeType and return bool, and this
    /// interface has no matching unsubscribe call.
    /// </summary>
    public bool SubscribeToSWExchangeConstructed(Func<ISWExchange, Task> callback);
    public bool SubscribeToBobConstructed(Func<IBob, Task> callback);

    public void SubscribeToReloadAllProgress(SWSubscribeType subscribeType, Func<ReloadAllDTO, Task> callback);
    public void SubscribeToSWExchangeLoadProgress(SWSubscribeType subscribeType, Func<SWExchangeLoadProgressDTO, Task> callback);

    /// <summary>
    /// Get (or create) an instance of the BOB of the specified ExchangeName and ExchangeSite.
    /// </summary>
    /// <returns>
    /// null if the api key is not SORA_VALIDATED cached or if the API Key is invalid.
    /// </returns>
    public Task<IBob?> GetBob(ExchangeName exchangeName, ExchangeSite site, bool initAndCache = true);

    public List<BobDTO> GetBobDTOs();

    /// <summary>
    /// Keyed by the same ExchangeName and ExchangeSite pair that GetBob takes.
    /// </summary>
    public void UnloadBob(ExchangeName exchangeName, ExchangeSite site);

    public void UnloadAllBobs();





    /// <summary>
    /// Async, unlike UnloadBob and UnloadAllBobs, which return void.
    /// </summary>
    public Task UnloadKey(ApiKeyDTO key);

    public Task<List<SWExchangeDTO>> GetSWExchangeDTOs();

    public List<ISWExchange> GetLoadedSWExchanges();

    /// <summary>
    /// Keyed by apiKeyUniqueId, the same id IBotFather.InstantiateBot takes.
    /// </summary>
    public bool TryGetSWExchange(string apiKeyUniqueId, out ISWExchange swExchange);

    /// <summary>
    /// Can also be used to reload existing keys. Sets their validation to perform a full account validation (expensive).
    /// </summary>
    public Task LoadKeys(List<ApiKeyDTO> apiKeyDTOs);

    /// <summary>
    /// Single-key counterpart of LoadKeys.
    /// </summary>
    public Task LoadKey(ApiKeyDTO keyDTO);

    public Task UnloadAllKeys();

    /// <summary>
    /// Unloads all bobs and keys. Refreshes API Key validations.
    /// </summary>
    /// <param name="afterSleep">
    /// True if SubWay should act like it was just started but did not unload after a sleep period.
    /// </param>
    public Task ReloadAll(bool afterSleep);


    /// <summary>
    /// Logs a warning or error if the account is busy performing certain actions. Returns true if the account was busy.
    /// </summary>
    public Task<bool> LogWarningIfAccountIsBusyLoading(string accountName, SWExchangeLoadingStatus status);
}
