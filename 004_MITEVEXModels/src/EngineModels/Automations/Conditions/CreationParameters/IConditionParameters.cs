/*
 * Parameters for creating an automation condition, identified by ConditionType; the attribute
 * sends JSON handling of this interface to ConditionParametersConverter.
 */
using System.Text.Json.Serialization;
namespace MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
[JsonConverter(typeof(ConditionParametersConverter))]
public interface IConditionParameters
{
    ConditionType ConditionType { get; }
}
