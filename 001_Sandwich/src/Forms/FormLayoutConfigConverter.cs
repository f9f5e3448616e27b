/*
 * Lets Json.NET deserialize the abstract FormLayoutConfig into the right subclass. ReadJson
 * buffers the object, reads its LayoutConfigType value into _currentObjectType, and passes a fresh
 * reader to the base class. The base class then calls Create, which builds the subclass that
 * matches the stored type and lets the serializer fill its properties.
 */
using Newtonsoft.Json.Linq;
using Sandwich.SupportTools;
using System;
using System.Linq;

namespace Sandwich.Forms
{
    // In order to deserialize the FormConfig, we need to create a converter so it will know which objects to deserialize
    // https://stackoverflow.com/questions/28280464/deserializing-derived-types-using-json-net/28281278#28281278
    public class FormLayoutConfigConverter : Newtonsoft.Json.Converters.CustomCreationConverter<FormLayoutConfig>
    {
        /// <summary>
        /// Carries the type from ReadJson to the Create call made inside it, so the two steps must
        /// run in that order on this instance.
        /// </summary>
        FormLayoutConfigType _currentObjectType;

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // Load JObject from stream and set current object type
            JToken jObject = JToken.ReadFrom(reader);
            // The JSON must contain LayoutConfigType. If it is missing, the indexer returns null
            // and this line throws.
            _currentObjectType = jObject["LayoutConfigType"].ToObject<FormLayoutConfigType>();
            // The original reader has already been consumed, so the buffered token supplies a new
            // one.
            return base.ReadJson(jObject.CreateReader(), objectType, existingValue, serializer);
        }

        public override FormLayoutConfig Create(Type objectType)
        {
            switch (_currentObjectType)
            {
                case FormLayoutConfigType.DMASelection:
                    return new DMASelection();
                case FormLayoutConfigType.WidgetLayout:
                    return new WidgetLayout();
                case FormLayoutConfigType.DataGridViewSettings:
                    return new DataGridViewSettings();
                case FormLayoutConfigType.OrderBookSettings:
                    return new OrderbookSettings();
                case FormLayoutConfigType.DOMTraderSettings:
                    return new PortfolioManager.Forms.DOMTrader.DOMTraderSettings();
                // An unmapped type value throws, which fails the whole deserialization.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
