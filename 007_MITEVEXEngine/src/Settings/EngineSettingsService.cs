/*
 * Keeps the engine's settings in memory, backed by a JSON file whose path comes from
 * IFilePathService. The constructor loads that file, falling back to defaults and a backup copy
 * when it cannot be deserialized, and decrypts the Telegram secrets into a plain property.
 * UpdateTo swaps in new settings, encrypts those secrets back into TelegramSecretsEncrpted, writes
 * the file and enqueues a copy to a buffer. That buffer's callback, NotifySettingsChanged, passes
 * the copy to every subscribed callback.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Settings;

public class EngineSettingsService : IEngineSettingsService
{
    /// <summary>
    /// Hashed with SHA-256 into the 32-byte AES key shared by decryption and encryption. Changing
    /// it leaves previously saved secrets unreadable, so loading falls back to empty secrets.
    /// </summary>
    private const string TelGramKey = "<telegram-secrets-key>";
    private ILogger _logger { get; }
    private IFilePathService _filePathservice;
    private EngineSettingsDTO _engineSettings;
    private ConcurrentHashSet<Func<EngineSettingsDTO, Task>> _onSettingsChangedSubscribers = [];
    private SWBuffer<EngineSettingsDTO> _onSettingsChangedBuffer;
    private readonly IBufferManager _bufferManager;

    public EngineSettingsService(IFilePathService filePathService, ILogger logger, IBufferManager bufferManager)
    {
        _bufferManager = bufferManager;
        _logger = logger;
        if (filePathService == null)
        {
            throw new ArgumentException("IFilePathService cannot be null");
        }
        _filePathservice = filePathService;

        var settingsFilePath = _filePathservice.GetEngineSettingsFilePath();
        if (File.Exists(settingsFilePath))
        {
            var settings = SWSerializer.Deserialize<EngineSettingsDTO>(File.ReadAllText(settingsFilePath));
            if (settings == null)
            {
                // Need to write this settings file somewhere
                try
                {
                    // Replaces every ".json" in the path. File.Copy throws if the path has no such
                    // part or the backup already exists, and the catch ignores that, so loading
                    // continues with defaults.
                    var backupFilePath = settingsFilePath.Replace(".json", "_backup.json");
                    _logger.Debug("There was an error reading the settings file. It should be backed up to " + backupFilePath);
                    File.Copy(settingsFilePath, backupFilePath);
                }
                catch { }
                settings = new EngineSettingsDTO();
            }
            _engineSettings = settings;
            SetTelegramSecrets(_engineSettings);
        }
        else
        {
            _logger.Debug("Could not find settings file at " + settingsFilePath);
            _engineSettings = new EngineSettingsDTO();
        }
        _onSettingsChangedBuffer = _bufferManager.CreateAllItemsBuffer<EngineSettingsDTO>(NotifySettingsChanged, "OnEngineSettingsChanged");
    }
    private void SetTelegramSecrets(EngineSettingsDTO engineSettings)
    {
        try
        {
            byte[] key;
            using (SHA256 sHA256 = SHA256.Create())
            {
                key = sHA256.ComputeHash(Encoding.UTF8.GetBytes(TelGramKey));
            }
            var decryptedTelegramSecrets = EngineUtils.AesDecrypt(engineSettings.TelegramSecretsEncrpted, key);
            var trueTelegramSecrets = SWSerializer.Deserialize<TelegramBotSecrets>(decryptedTelegramSecrets);
            engineSettings.TelegramSecrets = trueTelegramSecrets ?? new TelegramBotSecrets(); // null check needed for first time when values shouldnt be encrypted.
        }
        catch
        {
            engineSettings.TelegramSecrets = new TelegramBotSecrets();
        }
    }
    private async Task SetTelegramSecretsEncrypted(EngineSettingsDTO engineSettings)
    {
        try
        {
            byte[] key;
            using (SHA256 sHA256 = SHA256.Create())
            {
                key = sHA256.ComputeHash(Encoding.UTF8.GetBytes(TelGramKey));
            }
            var realTelegramSecrets = SWSerializer.Serialize(engineSettings.TelegramSecrets);
            engineSettings.TelegramSecretsEncrpted = EngineUtils.AesEncrypt(realTelegramSecrets, key);
        }
        catch (Exception ex)
        {
            // On failure the field is replaced by a new 192-byte array rather than left holding
            // the previous ciphertext, and the error is logged.
            engineSettings.TelegramSecretsEncrpted = new byte[192];
            await _logger.Error(ex);
        }
    }
    public string GetUserBaseCurrency()
    {
        return _engineSettings.UserBaseCurrency;
    }
    public EngineSettingsDTO GetEngineSettingsClone()
    {
        // Copies the record and its TelegramSettings one level deep. Other reference-typed members
        // remain shared with the stored settings.
        return _engineSettings with { TelegramSettings = _engineSettings.TelegramSettings with { } };
    }
    public bool UpdateTo(EngineSettingsDTO newEngineSettings)
    {
        try
        {
            // The new object is stored before saving, so if the file write throws, memory already
            // holds it while the method returns false.
            _engineSettings = newEngineSettings;
            // The returned task is not awaited. The success path has no await, so
            // TelegramSecretsEncrpted is set before Save serializes it.
            SetTelegramSecretsEncrypted(_engineSettings);
            Save();
            return true;
        }
        catch (Exception e)
        {
            _logger?.Error(e);
            return false;
        }
    }

    private void Save()
    {
        var serializedEngineSettings = SWSerializer.Serialize(_engineSettings);
        File.WriteAllText(_filePathservice.GetEngineSettingsFilePath(), serializedEngineSettings);
        // A shallow copy is queued so the buffer's consumer sees the top-level fields as they were
        // at save time.
        _onSettingsChangedBuffer.Enqueue(_engineSettings with { });
    }

    public bool SubscribeToSettingsChanged(SWSubscribeType subscribeType, Func<EngineSettingsDTO, Task> callback)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Set semantics apply: subscribing the same delegate twice returns false, as does
            // removing one that was never added.
            return _onSettingsChangedSubscribers.Add(callback);
        }
        else
        {
            return _onSettingsChangedSubscribers.TryRemove(callback);
        }
    }

    private async Task NotifySettingsChanged(EngineSettingsDTO dto)
    {
        // Subscribers run one after another. An exception from one is logged and the rest still
        // run.
        foreach (var sub in _onSettingsChangedSubscribers)
        {
            try
            {
                await sub(dto);
            }
            catch (Exception ex)
            {
                await _logger.Error(ex);
            }
        }
    }
}
