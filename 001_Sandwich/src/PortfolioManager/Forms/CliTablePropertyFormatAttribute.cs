using System;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Marks a property as a column of the CLI's table output. ColumnIndex orders the columns,
    /// MaxWidth (-1 for no limit) shortens a value to its LeadingCharacters and TrailingCharacters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CliTablePropertyFormatAttribute : Attribute
    {
        public bool HideFromOutput { get; set; } = true;
        public string Header { get; set; }
        public int ColumnIndex { get; set; } = int.MaxValue;
        public int MaxWidth { get; set; } = 30;
        public int LeadingCharacters { get; set; }
        public int TrailingCharacters { get; set; }
    }
}
