/*
 * Modal dialog that lists exchange accounts and returns the chosen one. The list constructor fills
 * the list and preselects the first entry. Each selection change copies the item into
 * SelectedAccount, which the caller reads after an OK close. Proceed and double-click close with
 * OK, Cancel closes with Cancel, and Load sizes the form to the item count. Every handler logs its
 * own exceptions and drops failures of the logging itself.
 */
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Models.Interfaces;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class frmSelectAccount : Form
    {
        /// <summary>
        /// Set only by the selection handlers; stays null if the list is empty, including when
        /// Proceed is pressed.
        /// </summary>
        public ISWExchange SelectedAccount { get; private set; }

        public frmSelectAccount()
        {
            BackColor = ThemeColors.FRM_BackColor;

            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() builds the controls first. Setting SelectedIndex to 0 raises
        /// SelectedIndexChanged, so SelectedAccount already holds the first account before the
        /// dialog shows.
        /// </summary>
        public frmSelectAccount(List<ISWExchange> accounts) : this()
        {
            foreach (var account in accounts)
            {
                clbAvailableAccounts.Items.Add(account);
            }

            if (clbAvailableAccounts.Items.Count > 0)
            {
                clbAvailableAccounts.SelectedIndex = 0;
            }
        }

        #region EVENTS

        private async void ucFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    // The inner catch keeps a logging failure from escaping this async void
                    // handler.
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ucFormFooter1_Accept");
                }
                catch (Exception) { }
            }
        }

        private async void ucFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ucFormFooter1_Cancel");
                }
                catch (Exception) { }
            }
        }

        private async void clbAvailableAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null or non-ISWExchange selection returns early and keeps the previous
                // SelectedAccount.
                if (clbAvailableAccounts.SelectedItem is not ISWExchange account)
                {
                    return;
                }

                SelectedAccount = account;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "clbAvailableAccounts_SelectedIndexChanged");
                }
                catch (Exception) { }
            }
        }

        private async void frmSelectAccount_Load(object sender, EventArgs e)
        {
            try
            {
                // With the designer's 45-pixel footer and 30-pixel items, three accounts give 45 +
                // 60 + 90 = 195 pixels of form height.
                var height = ucFormFooter1.Height + 60;
                foreach (var item in clbAvailableAccounts.Items)
                {
                    height += clbAvailableAccounts.ItemHeight; // Approximate height of each item
                }

                Height = height;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "frmSelectAccount_Load");
                }
                catch (Exception) { }
            }
        }

        private async void clbAvailableAccounts_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Double-click picks and confirms in one step; with nothing selected the dialog
                // stays open.
                if (clbAvailableAccounts.SelectedItem is not ISWExchange account)
                {
                    return;
                }

                SelectedAccount = account;

                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "clbAvailableAccounts_DoubleClick");
                }
                catch (Exception) { }
            }
        }

        #endregion
    }
}
