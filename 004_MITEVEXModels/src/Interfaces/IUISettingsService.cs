/*
 * Serves UI settings: it returns the defaults or a clone of the current values, applies a
 * replacement set, and notifies subscribers of changes.
 */
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.Interfaces;

public interface IUISettingsService
{
    public UISettingsDTO GetUISettingsDefaults();

    public UISettingsDTO GetUISettingsClone();

    public Task<bool> UpdateTo(UISettingsDTO newUISettings);

    public bool SubscribeToSettingsChanged(SWSubscribeType subscribeType, Func<UISettingsDTO, Task> callback);
}
