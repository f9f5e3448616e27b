/*
 * Deserializes a close-position algo configuration into its concrete record. ReadJson buffers the
 * JSON, reads its ExecutionAlgoName into a field, and replays the buffered token through the base
 * converter. The base converter calls Create to build the record, then fills in its properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Models.DTO.Settings;

public class ClosePositionAlgoParamsConverter : CustomCreationConverter<ClosePositionWithAlgoConfiguration>
{
    private ExecutionAlgoName _currentObjectType;

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        JToken jo = JToken.ReadFrom(reader);

        _currentObjectType = jo["ExecutionAlgoName"].ToObject<ExecutionAlgoName>();

        return base.ReadJson(jo.CreateReader(), objectType, existingValue, serializer);
    }

    /// <summary>
    /// Depends on ReadJson having just set _currentObjectType; any algo name other than SmartTWAP
    /// or AdaptiveChase throws.
    /// </summary>
    public override ClosePositionWithAlgoConfiguration Create(Type objectType) =>
        _currentObjectType switch
        {
            ExecutionAlgoName.SmartTWAP => new ClosePositionWithTWAPConfiguration(),
            ExecutionAlgoName.AdaptiveChase => new ClosePositionWithAdaptiveChaseConfiguration(),
            _ => throw new NotImplementedException(),
        };
}
