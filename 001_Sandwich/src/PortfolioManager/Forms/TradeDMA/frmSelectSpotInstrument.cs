/*
 * Modal picker that lists the account instruments it is given and returns the chosen one through
 * SelectedInstrument. The constructor fills the list and preselects the first entry. That
 * selection fires SelectedIndexChanged, which copies the item into SelectedInstrument. Accept, or
 * a double-click on an item, closes the dialog with OK. Load sizes the window to the number of
 * items.
 */
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class frmSelectSpotInstrument : Form
    {
        /// <summary>
        /// Set only when the selected item is an SWInstrumentDTO. Other item types leave the
        /// previous value in place, and if nothing qualifies it stays null.
        /// </summary>
        public SWInstrumentDTO SelectedInstrument { get; private set; }

        public frmSelectSpotInstrument()
        {
            this.BackColor = ThemeColors.FRM_BackColor;
            this.InitializeComponent();
        }
        public frmSelectSpotInstrument(List<AccountInstrumentDTO> instruments):this()
        {
            // A null list throws here, because foreach needs an enumerable.
            foreach (var i in instruments)
            {
                this.clbAvailableInstruments.Items.Add(i);
            }

            if (this.clbAvailableInstruments.Items.Count > 0)
            {
                // Selecting the first item raises SelectedIndexChanged, so SelectedInstrument is
                // already set if the user accepts without clicking.
                this.clbAvailableInstruments.SelectedIndex = 0;
            }
        }

        private async void ucFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult closes the modal form. The caller then reads
                // SelectedInstrument.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucFormFooter1_Accept)); } catch (Exception) { }
            }
        }

        private async void ucFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucFormFooter1_Cancel)); } catch (Exception) { }
            }
        }

        private async void clbAvailableInstruments_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var item = this.clbAvailableInstruments.SelectedItem as SWInstrumentDTO;

                if (item == null)
                {
                    return;
                }

                this.SelectedInstrument = item;
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(clbAvailableInstruments_SelectedIndexChanged)); } catch (Exception) { }
            }
        }

        private async void frmSelectInstrument_Load(object sender, EventArgs e)
        {
            try
            {
                // The height is the footer, plus a fixed 60 pixels, plus one ItemHeight per item.
                // With the designer's 45-pixel footer and three items: 45 + 60 + 3 × 30 = 195.
                var height = this.ucFormFooter1.Height + 60;

                foreach (var i in this.clbAvailableInstruments.Items)
                {
                    height += this.clbAvailableInstruments.ItemHeight;
                }

                this.Height = height;
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmSelectInstrument_Load)); } catch (Exception) { }
            }
        }

        private async void clbAvailableInstruments_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                var item = this.clbAvailableInstruments.SelectedItem as SWInstrumentDTO;

                if (item == null)
                {
                    return;
                }

                // Unlike a single click, a double-click both records the item and closes with OK
                // in one step.
                this.SelectedInstrument = item;
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(clbAvailableInstruments_DoubleClick)); } catch (Exception) { }
            }
        }
    }
}
