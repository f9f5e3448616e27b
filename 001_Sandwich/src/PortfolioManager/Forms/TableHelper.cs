using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Prints lists as text tables in the CLI. The columns are the properties marked with
    /// CliTablePropertyFormat. A table printed with row IDs is kept per row type, so later
    /// commands can refer to a row by its number (the index into the kept list).
    /// </summary>
    public static class TableHelper
    {
        public static Dictionary<Type, List<object>> OutputsByType { get; } = new Dictionary<Type, List<object>>();

        public static Task PrintTableOutput<T>(IOutputWindow outputWindow, List<T> rows, bool showRowIds = true)
        {
            var columns = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => (Property: p, Format: p.GetCustomAttribute<CliTablePropertyFormatAttribute>()))
                .Where(c => c.Format != null && !c.Format.HideFromOutput)
                .OrderBy(c => c.Format.ColumnIndex)
                .ToList();
            // A type without marked properties shows all of its public properties.
            if (columns.Count == 0)
                columns = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Select(p => (Property: p, Format: new CliTablePropertyFormatAttribute { HideFromOutput = false, MaxWidth = -1 }))
                    .ToList();

            var headers = columns.Select(c => c.Format.Header ?? c.Property.Name).ToList();
            var cells = rows.Select(row => columns.Select(c => FormatValue(c.Property.GetValue(row), c.Format)).ToList()).ToList();
            if (showRowIds)
            {
                headers.Insert(0, "RowID");
                for (int i = 0; i < cells.Count; i++)
                    cells[i].Insert(0, i.ToString(CultureInfo.InvariantCulture));
                OutputsByType[typeof(T)] = rows.Cast<object>().ToList();
            }

            var widths = headers.Select((h, i) => Math.Max(h.Length, cells.Count == 0 ? 0 : cells.Max(r => r[i].Length))).ToList();
            outputWindow.AppendText(FormatLine(headers, widths), true);
            outputWindow.AppendText(string.Join("  ", widths.Select(w => new string('-', w))), true);
            foreach (var row in cells)
            {
                // A cancel stops the printing; the rows already printed stay.
                if (outputWindow.CancelOpperationTriggered)
                    break;
                outputWindow.AppendText(FormatLine(row, widths), true);
            }
            if (rows.Count == 0)
                outputWindow.AppendText("(no rows)", true);
            return Task.CompletedTask;
        }

        private static string FormatLine(List<string> values, List<int> widths)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < values.Count; i++)
            {
                if (i > 0) sb.Append("  ");
                sb.Append(values[i].PadRight(widths[i]));
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Longer values than MaxWidth keep their first LeadingCharacters and last
        /// TrailingCharacters around "..", or are cut to MaxWidth when neither is set.
        /// </summary>
        internal static string FormatValue(object value, CliTablePropertyFormatAttribute format)
        {
            var text = value switch
            {
                null => string.Empty,
                decimal d => d.ToString("0.########", CultureInfo.InvariantCulture),
                DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                _ => value.ToString() ?? string.Empty,
            };
            if (format.MaxWidth < 0 || text.Length <= format.MaxWidth)
                return text;
            if (format.LeadingCharacters + format.TrailingCharacters > 0)
                return text.Substring(0, format.LeadingCharacters) + ".." + text.Substring(text.Length - format.TrailingCharacters);
            return text.Substring(0, format.MaxWidth);
        }
    }
}
