using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    /// <summary>
    /// Asks before an order above the fat finger limit goes out: OK trades, Cancel aborts.
    /// </summary>
    public class frmFatFingerWarning : Form
    {
        public frmFatFingerWarning(decimal qtyExchange, string exchangeCurrency, decimal qtyUser)
        {
            Text = "Fat finger warning";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 130);

            var lblMessage = new Label
            {
                Dock = DockStyle.Top,
                Height = 80,
                Padding = new Padding(10),
                Text = $"{qtyExchange} {exchangeCurrency} ({qtyUser} {UserSettings.Instance.UserBaseCurrency}) is above your fat finger limit of {UserSettings.Instance.FatFingerLimit} {UserSettings.Instance.UserBaseCurrency}.{Environment.NewLine}Send the order anyway?"
            };
            var btnOk = new Button { Text = "Trade", DialogResult = DialogResult.OK, Location = new Point(180, 90), Width = 80 };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(270, 90), Width = 80 };
            Controls.AddRange(new Control[] { btnOk, btnCancel, lblMessage });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }
}
