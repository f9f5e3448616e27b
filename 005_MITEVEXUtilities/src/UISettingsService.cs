/*
 * Holds the UI settings in memory, loaded once in the constructor from the settings file, or
 * built-in defaults when the file is missing or unreadable. UpdateTo replaces them and Save writes
 * them as JSON, then queues a copy on a buffer created at the end of construction. The buffer
 * passes queued copies to NotifySettingsChanged, which awaits each registered subscriber in turn.
 */
using ConcurrentCollections;
using Newtonsoft.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;

namespace MITEVEX.Utilities;

public class UISettingsService : IUISettingsService
{
    private IFilePathService _filePathservice;

    private UISettingsDTO _settings;

    private ConcurrentHashSet<Func<UISettingsDTO, Task>> _onSettingsChangedSubscribers = [];
    private SWBuffer<UISettingsDTO> _onSettingsChangedBuffer;
    private readonly IBufferManager _bufferManager;

    public UISettingsService(IFilePathService filePathService, IBufferManager bufferManager)
    {
        _bufferManager = bufferManager;
        if (filePathService == null)
        {
            throw new ArgumentException($"{nameof(IFilePathService)} cannot be null");
        }
        _filePathservice = filePathService;

        var path = _filePathservice.GetUISettingsFilePath();

        if (File.Exists(path))
        {
            var contentsofUISettings = File.ReadAllText(path);

            UISettingsDTO? dtoFromFile = null;
            try
            {
                // A parse failure is logged and leaves dtoFromFile null; the deserializer can also
                // return null without throwing, such as for a file holding only the JSON literal
                // null, and both take the fallback below.
                dtoFromFile = JsonConvert.DeserializeObject<UISettingsDTO>(contentsofUISettings, new ClosePositionAlgoParamsConverter());
            }
            catch (Exception)
            {
                GlobalServices.Logger.Error("There was an error derserialising the settings file. Default layout settings will be applied.");
            }

            if (dtoFromFile == null)
            {
                try
                {
                    // The unreadable file is copied beside itself with "_backup" before ".json";
                    // File.Copy fails if that backup already exists, and the failure is swallowed
                    // so loading still reaches the defaults.
                    var pathForBackup = path.Replace(".json", "_backup.json");
                    GlobalServices.Logger.Debug($"There was an error reading the settings file. It should be backed up to {pathForBackup}");
                    File.Copy(path, pathForBackup);
                }
                catch
                {
                    //swallow
                }

                // Defaults are only held in memory here; nothing is written to disk until the next
                // Save.
                dtoFromFile = GetUISettingsDefaults();
            }

            _settings = dtoFromFile;
        }
        else
        {
            GlobalServices.Logger.Debug($"Could not find settings file at {path}");
            _settings = GetUISettingsDefaults();
        }

        _onSettingsChangedBuffer = _bufferManager.CreateAllItemsBuffer<UISettingsDTO>(NotifySettingsChanged, "OnUISettingsChanged");
    }

    public UISettingsDTO GetUISettingsDefaults()
    {
        var quickTradeQtys = new List<decimal> { 1_000, 10_000, 50_000, 100_000, 250_000 };
        var pricingIncrements = new List<decimal> { 0.001m, 0.002m, 0.005m, 0.01m };

        var dto = new UISettingsDTO
        {
            QuickTradeQuantities = quickTradeQtys,
            PricingWidgetIncrement = pricingIncrements,
            QuantityInputView = Models.Enums.QuantityInputOption.ExchangeCurrency
        };

        // Fresh GUIDs on each call, so separate default sets never share keys; the label describes
        // .05m and 300 as a 5% deviation over five minutes.
        ClosePositionWithAlgoConfiguration twap = new ClosePositionWithTWAPConfiguration(ExecutionAlgoName.SmartTWAP, "SmartTWAP - 5 Minute 5% Deviation ", Guid.NewGuid(), .05m, 300);
        ClosePositionWithAlgoConfiguration chase = new ClosePositionWithAdaptiveChaseConfiguration(ExecutionAlgoName.AdaptiveChase, "Adaptive Chase - Neutral", Guid.NewGuid(), Models.Enums.AggressionLevel.Neutral, Models.Enums.AggressionLevel.Neutral, Models.Enums.AggressionLevel.Neutral);
        dto.ClosePositionsAlgoParams.TryAdd(twap.Guid, twap);
        dto.ClosePositionsAlgoParams.TryAdd(chase.Guid, chase);

        return dto;
    }

    public UISettingsDTO GetUISettingsClone()
    {
        // A record with-expression copies member by member by default, so collections inside the
        // clone are the stored settings' instances.
        return _settings with { };
    }

    public async Task<bool> UpdateTo(UISettingsDTO newUISettings)
    {
        try
        {
            // The caller's instance is stored as is; if Save throws, memory already holds it while
            // file and subscribers do not, and false is returned.
            this._settings = newUISettings;
            Save();
            return true;
        }
        catch (Exception ex)
        {
            await GlobalServices.Logger.Error(ex, nameof(UpdateTo));
            return false;
        }
    }

    private void Save()
    {
        var content = JsonConvert.SerializeObject(this._settings);
        File.WriteAllText(_filePathservice.GetUISettingsFilePath(), content);
        // The copy is queued only after the write succeeds, and a later UpdateTo replacing
        // _settings does not change what was queued.
        _onSettingsChangedBuffer.Enqueue(this._settings with { });
    }

    public bool SubscribeToSettingsChanged(SWSubscribeType subscribeType, Func<UISettingsDTO, Task> callback)
    {
        // Add returns false when the callback is already registered, TryRemove false when it was
        // not; any type other than Subscribe removes.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            return _onSettingsChangedSubscribers.Add(callback);
        }
        else
        {
            return _onSettingsChangedSubscribers.TryRemove(callback);
        }
    }

    private async Task NotifySettingsChanged(UISettingsDTO dto)
    {
        foreach (var func in _onSettingsChangedSubscribers)
        {
            // One subscriber throwing is logged and the remaining subscribers still run.
            try
            {
                await func(dto);
            }
            catch (Exception ex)
            {
                GlobalServices.Logger.Error(ex, nameof(NotifySettingsChanged));
            }
        }
    }
}
