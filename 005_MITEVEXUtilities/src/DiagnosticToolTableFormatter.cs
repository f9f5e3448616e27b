/*
 * Renders items as a fixed-width text table from header/cell-function pairs, sizing each column
 * first, then writing the header, a dash separator and one padded row per item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

namespace MITEVEX.Utilities
{
    public static class DiagnosticToolTableFormatter
    {
        public static string FormatAsTable<T>(IEnumerable<T> items, params (string Header, Func<T, string> Env)[] columns)
        {
            var rows = items.ToList();
            // Each width is the larger of the header length and the longest cell, with null cells
            // counted as 0; for example, header "Name" with cells "ab" and "abcdef" gives 6.
            var widths = columns.Select(col => Math.Max(
                col.Header.Length,
                rows.Select(r => col.Env(r)?.Length ?? 0).DefaultIfEmpty(0).Max()
            )).ToArray();

            var sb = new StringBuilder();

            // Header
            sb.AppendLine(BuildRow(columns.Select(c => c.Header), widths));
            // "-+-" is as wide as the " | " joiner, so the dashes line up under the columns.
            sb.AppendLine(string.Join("-+-", widths.Select(w => new string('-', w))));

            // Values
            foreach (var row in rows)
            {
                sb.AppendLine(BuildRow(columns.Select(c => c.Env(row)), widths));
            }

            return sb.ToString();
        }

        private static string BuildRow(IEnumerable<string> values, int[] widths)
        {
            return string.Join(" | ", values.Select((v, i) => (v ?? string.Empty).PadRight(widths[i])));
        }
    }
}
