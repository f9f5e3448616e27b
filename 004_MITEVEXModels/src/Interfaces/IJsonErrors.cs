/*
 * Returns the JSON errors held for one API key, looked up by its unique id string.
 */
using MITEVEX.Models.EngineModels;
namespace MITEVEX.Models.Interfaces;

public interface IJsonErrors
{
    List<JsonError> GetJsonErrors(string apiKeyUniqueId);
}
