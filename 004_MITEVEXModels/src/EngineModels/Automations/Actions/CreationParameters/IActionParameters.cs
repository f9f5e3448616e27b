/*
 * Parameters for creating an automation action: the action type, the account and the order
 * creation source. System.Text.Json cannot deserialize an interface directly, so the attribute
 * routes this interface through ActionParametersConverter.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;
namespace MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;

[JsonConverter(typeof(ActionParametersConverter))]
public interface IActionParameters
{
    ActionType ActionType { get; }
    ApiKeyDTO Account { get; }
    OrderCreationSource CreationSource { get; }
}
