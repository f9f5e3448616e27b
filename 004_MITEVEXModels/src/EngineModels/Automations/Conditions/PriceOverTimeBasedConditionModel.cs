/*
 * Base for price conditions, pairing a required instrument with a Parameters view that each
 * subclass maps to its typed parameters.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Conditions;

public abstract class PriceOverTimeBasedConditionModel : ConditionModelBase {
 
    public required SWInstrumentDTO Instrument { get; init; }
   
    public abstract PriceOverTimeConditionParameterBase Parameters { get; }
}
