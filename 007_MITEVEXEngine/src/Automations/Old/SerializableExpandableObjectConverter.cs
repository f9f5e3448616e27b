using MessagePack;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using System.ComponentModel;
using System.Reflection.Emit;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels.Automations;

namespace MITEVEX.Engine.Automations.Old;

/// <summary>
/// The converter that allows Expandable Object properties to show up as expandable, but not be convertible to a string.
/// Taken from here: https://stackoverflow.com/questions/3534454/propertygrid-flags-attribute-does-not-work/3536811#3536588
/// </summary>
public class SerializableExpandableObjectConverter : ExpandableObjectConverter
{
    /// <summary>
    /// Saying no to string stops the grid from drawing a text summary in the row. All other target
    /// types still go through the base converter.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            return false;
        }
        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Refusing to parse from string keeps the row from being edited as text, while it can still be
    /// expanded.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return false;
        }
        return base.CanConvertFrom(context, sourceType);
    }
}
