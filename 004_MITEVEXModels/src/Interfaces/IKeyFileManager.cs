/*
 * Manages a file of exchange API keys: creating, opening, closing and saving it, including
 * save-as. It can set, change, remove and check a password, set a machine lock, and list recent
 * files. Keys can be listed in several DTO shapes, filtered by tag, validated, added, updated,
 * deleted or imported from another file, and subscribers get a callback when the key file changes.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
namespace MITEVEX.Models.Interfaces;

public interface IKeyFileManager
{
    bool Validated { get; }
    string FilePath { get; }
    void SubscribeToOnKeyFileChanged(SWSubscribeType subscribeType, Func<EventArgs, Task> callback);
    KeyFileProperties GetLoadedKeyFileProperties();
    Task SetMachineLock(bool isLocked);
    bool ValidatePassword(string passwordInput);
    List<RecentFileDTO> GetRecentFiles();
    void CloseFile();
    Task OpenKeyFile(string fullPath);
    Task<bool> ImportKeys(string filePath, List<string> uniqueKeyId, string optionalPassword = null);
    Task SaveKeyFileAs(string path);
    /// <summary>
    /// Reads keys from any given path, not only the loaded file, and takes an optional password
    /// like ImportKeys.
    /// </summary>
    Task<List<ApiKeyDTO>> GetKeyDTOsFrom(string filePath, string optionalPassword = null);
    List<string> GetAvailableTags();
    List<ApiKeyDTO> GetLastLoaded();
    List<ApiKeyDTO> GetApiKeyDTOs();
    List<ApiKeyExcludingPublicAndSecret> GetApiKeyExclusingPublicAndSecretDTOs();
    List<ApiKeyFullDTO> GetApiKeyFullDTOs();
    Task SaveKeyFile();
    List<ApiKeyDTO> GetApiKeyDTOsByTag(string tag);
    Task<SWApiKeyValidationResultInfo> ValidateApiKey(ApiKeyFullDTO fullKey, ValidationParameters validationParameters);
    Task<ApiKeyFullDTO> AddKey(ApiKeyFullDTO key);
    Task UpdateKey(ApiKeyFullDTO key);
    Task New(string filePath);
    Task SetPassword(string newPassword);
    Task UpdatePassword(string oldPassword, string newPassword);
    Task RemovePassword(string oldPassword);
    /// <summary>
    /// Returns a bool instead of a plain Task, unlike OpenKeyFile, which takes no password.
    /// </summary>
    Task<bool> TryOpenKeyFile(string filePath, string password);
    bool DoesFileHavePassword(string filePath);
    Task DeleteKey(string uniqueId);
}
