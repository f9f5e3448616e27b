using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
namespace MITEVEX.Models.Interfaces;
public interface IEngineSettingsService
{
    string GetUserBaseCurrency();
    /// <summary>
    /// Edit the returned settings and pass them to UpdateTo to apply them.
    /// </summary>
    EngineSettingsDTO GetEngineSettingsClone();
    /// <summary>
    /// Makes an update and checks if a broadcast is needed
    /// </summary>
    bool UpdateTo(EngineSettingsDTO newEngineSettings);
    /// <summary>
    /// Subscribe to changes in settings. <br/><b>Important: Do not change the settings
    /// in your callback - unless you have a circuit breaker logic to break the infinte
    /// loop.</b>
    /// </summary>
    bool SubscribeToSettingsChanged(SWSubscribeType subscribeType, 
        Func<EngineSettingsDTO, Task> callback);
}
