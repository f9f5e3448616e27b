using MITEVEX.Models.Interfaces;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    /// <summary>
    /// Drop-down list of the loaded accounts of the header's account button. A click on an account
    /// selects it.
    /// </summary>
    public class ucAccountSelection : UserControl
    {
        private readonly ListBox lstAccounts = new ListBox();

        public event EventHandler<ExchangeAccountSelectedEventArgs> AccountSelectionChanged;

        /// <summary>
        /// The size the drop-down gave it (Mono sizes a drop-down from its hosted control's preferred size).
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize) => Size;

        public ucAccountSelection()
        {
            lstAccounts.Dock = DockStyle.Fill;
            lstAccounts.BorderStyle = BorderStyle.None;
            lstAccounts.IntegralHeight = false;
            lstAccounts.DisplayMember = nameof(AccountItem.Text);
            lstAccounts.Click += lstAccounts_Click;
            Controls.Add(lstAccounts);
            Height = 200;
            VisibleChanged += (s, e) => { if (Visible) { RefreshAccounts(); } };
        }

        public void RefreshAccounts()
        {
            lstAccounts.Items.Clear();
            foreach (var account in WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Where(x => x.SWExchangeInfo.IsFullyLoadedAndReady))
            {
                lstAccounts.Items.Add(new AccountItem(account));
            }
        }

        private void lstAccounts_Click(object sender, EventArgs e)
        {
            if (lstAccounts.SelectedItem is not AccountItem item) { return; }

            AccountSelectionChanged?.Invoke(this, new ExchangeAccountSelectedEventArgs(item.Account, item.Account.SWExchangeInfo.KeyDTO.ExchangeName));
        }

        private class AccountItem
        {
            public AccountItem(ISWExchange account) => Account = account;

            public ISWExchange Account { get; }

            public string Text => $"{Account.SWExchangeInfo.KeyDTO.AccountName} ({Account.SWExchangeInfo.KeyDTO.ExchangeName})";
        }
    }
}
