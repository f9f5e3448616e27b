/*
 * Base for saved per-form settings. The attribute routes Json.NET reads through
 * FormLayoutConfigConverter to the concrete subclass.
 */
using Newtonsoft.Json;

namespace Sandwich.Forms
{
    [JsonConverter(typeof(FormLayoutConfigConverter))]
    public abstract class FormLayoutConfig
    {
        public abstract FormLayoutConfigType LayoutConfigType { get; }
        public string ConfigVersion { get; set; }
    }
}
