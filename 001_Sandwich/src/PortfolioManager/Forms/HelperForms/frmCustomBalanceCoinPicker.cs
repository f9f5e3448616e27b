using Sandwich.ServiceProviders;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    /// <summary>
    /// Picks the coin of a new custom balance from CoinGecko's coin list; the search box filters
    /// it by symbol or name. OK returns the selected coin in SelectedCoin.
    /// </summary>
    public class frmCustomBalanceCoinPicker : Form
    {
        private readonly TextBox txtSearch = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox lstCoins = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(CoinGeckoCoin.Name) };
        private List<CoinGeckoCoin> _coins = new List<CoinGeckoCoin>();

        public frmCustomBalanceCoinPicker()
        {
            Text = "Select coin";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 400);
            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { lstCoins, txtSearch, btnOk });
            AcceptButton = btnOk;
            txtSearch.TextChanged += (s, e) => ApplyFilter();
            lstCoins.DoubleClick += (s, e) => { if (SelectedCoin != null) DialogResult = DialogResult.OK; };
            Load += async (s, e) =>
            {
                if (await WinFormsServiceProvider.SubWay.GetBob(ExchangeName.CoinGecko, ExchangeSite.Live) is ICoinGeckoBob bob)
                {
                    if (!bob.HasCoinsPopulated)
                        await bob.UpdateCoins();
                    _coins = bob.GetCoins();
                }
                ApplyFilter();
            };
        }

        public CoinGeckoCoin? SelectedCoin => lstCoins.SelectedItem as CoinGeckoCoin;

        private void ApplyFilter()
        {
            var text = txtSearch.Text.Trim();
            lstCoins.DataSource = _coins.Where(x => text.Length == 0 || (x.Symbol ?? "").Equals(text, StringComparison.OrdinalIgnoreCase) || (x.Name ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }
    }
}
