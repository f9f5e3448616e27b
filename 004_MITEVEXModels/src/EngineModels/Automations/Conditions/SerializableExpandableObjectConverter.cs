/*
 * Type converter that keeps ExpandableObjectConverter's behavior for every type except string. It
 * reports string as neither a source nor a target, so callers looking for a text conversion find
 * none.
 */
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Automations.Conditions
{
    public class SerializableExpandableObjectConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Prevent GetTypeConverter on string conversions
            if (destinationType == typeof(string))
                return false;

            // Any other destination type gets the base converter's answer unchanged.
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Prevent GetTypeConverter on string-to-object conversions
            if (sourceType == typeof(string))
                return false;

            return base.CanConvertFrom(context, sourceType);
        }
    }
}
