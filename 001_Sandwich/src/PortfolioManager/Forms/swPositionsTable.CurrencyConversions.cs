/*
 * Builds and shows a dialog describing the currency conversions recorded for the one selected
 * position row, labelling each with the header of the grid column bound to that property. Any
 * exception is logged and otherwise ignored.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.ServiceProviders;
using Sandwich.Forms;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class swPositionsTable : UserControl, IswTable
    {
        private async void MiCurrencyConversions_Click(object? s, EventArgs e)
        {
            try
            {
                // Only acts when exactly one row is selected. Zero or several selected rows do
                // nothing.
                if (_dgv.SelectedRows.Count != 1) return;
                var row = (DisplayRow<DisplayPosition>)_dgv.SelectedRows[0].Tag;
                Dictionary<string, string> mappings = new();

                // TryAdd keeps the first header when two columns share a DataPropertyName.
                foreach (DataGridViewColumn c in _dgv.Columns)
                    mappings.TryAdd(c.DataPropertyName, c.HeaderText);

                var conversionsText = "";
                foreach (var p in row.Row.CurrencyConversions.Keys)
                {
                    if (row.Row.CurrencyConversions.TryGetValue(p, out var cc))
                    {
                        // Conversions whose property has no bound column are skipped, so the
                        // dialog text can end up empty.
                        if(mappings.TryGetValue(p, out string col))
                            conversionsText += $"For column '{col}' converted {cc.ToDisplayString()}{Environment.NewLine}{Environment.NewLine}";
                    }
                }

                using var f = new frmJsonDetail(900);
                f.Json = conversionsText;
                f.Text = "Detail on the Currency Conversions in this row";
                f.ShowDialog();

            }
            catch (Exception ex)
            {
                try
                {
                    // A failure while logging is also caught and ignored, so nothing escapes this
                    // async void handler.
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(MiCurrencyConversions_Click));

                }
                catch (Exception)
                {
                }
            }
        }
    }
}
