using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// Shows an action's parameters as name and value rows, under its type row.
    /// </summary>
    public class frmActionParameters : Form
    {
        public frmActionParameters(AlgoDetailDisplayPair title, List<AlgoDetailDisplayPair> parameters)
        {
            Text = "Action Parameters";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = ThemeColors.FRM_BackColor;

            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(10) };
            foreach (var pair in new[] { title }.Concat(parameters))
            {
                table.Controls.Add(new Label { Text = pair.Name, AutoSize = true, ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor });
                table.Controls.Add(new Label { Text = pair.Value, AutoSize = true, ForeColor = pair.ValueLabelColor });
            }
            Controls.Add(table);
        }
    }
}
