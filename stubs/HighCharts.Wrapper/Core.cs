// Stands in for the HighCharts.Wrapper library (namespace HighCharts.Wrapper.Core), which no registry serves:
// the axis and option names used by HighCharts.UI and Sandwich, written as Highcharts options JSON.
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace HighCharts.Wrapper.Core
{
    // The callers name some members in both spellings; each is written as its Highcharts name.
    public enum RenderType { Line, line, Area, area, AreaSpline, [EnumMember(Value = "pie")] PIE_CHART }

    public enum Stacking { Normal, normal }

    public enum AxisType { category, datetime }

    public class Axis
    {
        public AxisLabels labels { get; set; } = new AxisLabels();
        public AxisType? type { get; set; }
        public int? tickLength { get; set; }
        public string lineColor { get; set; }
        public string gridLineColor { get; set; }
        public double? max { get; set; }
        public TitleOption title { get; set; } = new TitleOption();
    }

    public class AxisLabels
    {
        public bool? enabled { get; set; }
        public TextStyle style { get; set; } = new TextStyle();
    }

    public class TitleOption
    {
        public string text { get; set; }
    }

    public class TextStyle
    {
        public string color { get; set; }
        public string textOutline { get; set; }
    }

    /// <summary>
    /// Writes an enum as its Highcharts option name: the EnumMember value, else the name in lower case.
    /// </summary>
    internal class OptionNameConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType) => (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var name = value.ToString();
            writer.WriteValue(value.GetType().GetField(name).GetCustomAttribute<EnumMemberAttribute>()?.Value ?? name.ToLowerInvariant());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();
    }

    /// <summary>
    /// Writes a JavaScript expression as the script of a function that returns it (the options
    /// take formatters and event handlers as functions, not strings).
    /// </summary>
    internal class JsFunctionConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(string);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteRawValue("function (event) { return " + value + "; }");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
