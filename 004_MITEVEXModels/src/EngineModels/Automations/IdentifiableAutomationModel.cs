/*
 * Abstract base that gives each automation model a new Guid per instance, serialized as "ID";
 * ResetId replaces it with a fresh one.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Automations;

public abstract class IdentifiableAutomationModel
{
    [JsonInclude]
    [JsonPropertyName("ID")] 
    public Guid Id { get; private set; } = Guid.NewGuid();

    protected IdentifiableAutomationModel()
    {
        
    }

    public void ResetId()
    {
        Id = Guid.NewGuid();
    }
}
