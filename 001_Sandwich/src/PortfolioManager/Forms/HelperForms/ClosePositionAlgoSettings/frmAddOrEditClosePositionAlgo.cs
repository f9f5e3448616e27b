/*
 * Dialog for creating or editing one close-position algo configuration and writing the result back
 * into a list box owned by the caller. Load fills the algo-type menu and builds the matching
 * ticket control through SwitchTicket, and changing the type rebuilds it. On Accept the ticket
 * held in _simpleAlgoTicket turns the name and its own inputs into parameters, which are wrapped
 * in a DisplayClosingAlgo and either replace the selected list entry or are appended to the list.
 */
using System;
using System.Windows.Forms;
using Sandwich.Theming;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Models.EngineModels.Algos.Execution;
using static Sandwich.ServiceProviders.WinFormsServiceProvider;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.DTO;

namespace Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings
{
    public partial class frmAddOrEditClosePositionAlgo : Form
    {
        /// <summary>
        /// The ticket currently shown in row 1 of tableLayoutPanel1; Accept expects it to implement
        /// IGetSimpleAlgoParams.
        /// </summary>
        Control _simpleAlgoTicket;
        /// <summary>
        /// Configuration passed in for editing; null means a new entry is being created.
        /// </summary>
        ClosePositionWithAlgoConfiguration _params;
        public frmAddOrEditClosePositionAlgo(Sandwich.CustomControls.swListBox listBox, ClosePositionWithAlgoConfiguration prms = null)
        {
            InitializeComponent();
            _params = prms;
            _lb = listBox;
            // The button text also acts as the mode flag that Accept checks later to choose
            // between replacing and appending.
            swFormFooter1.AcceptButtonText = prms == null ? "Create" : "Apply";

            BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlHeader.BackColor = ThemeColors.FRM_BackColor;

        }

        private async void frmAddOrEditClosePositionAlgo_Load(object sender, EventArgs e)
        {
            try
            {
                ddmAlgoType.Add(ExecutionAlgoName.SmartTWAP);
                ddmAlgoType.Add(ExecutionAlgoName.AdaptiveChase);
                if (_params == null)
                {
                    //Load in a new screen 
                    ddmAlgoType.SelectItem(ExecutionAlgoName.SmartTWAP);
                    SwitchTicket(ExecutionAlgoName.SmartTWAP, prms: null);
                    txtName.Text = $"New {ExecutionAlgoName.SmartTWAP}";
                }
                else
                {
                    ddmAlgoType.Enabled = false; //Don't want to let user change this.
                    ddmAlgoType.SelectItem(_params.ExecutionAlgoName);
                    // In edit mode the ticket is built from the stored parameters, and the name is
                    // taken from DisplayName.
                    SwitchTicket(_params.ExecutionAlgoName, _params);
                    txtName.Text = _params.DisplayName;
                }

            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Receives the result; in edit mode its SelectedIndex must point at the entry being
        /// replaced.
        /// </summary>
        Sandwich.CustomControls.swListBox _lb;
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                if (_simpleAlgoTicket is IGetSimpleAlgoParams tckt)
                {
                    // If the parameters are rejected, no item is added or replaced and the dialog
                    // stays open.
                    if (tckt.TryGetGetAlgoParams(txtName.Text, out var prms))
                    {
                        var item = new DisplayClosingAlgo
                        {
                            Prms = prms
                        };
                        // "Apply" is set only when the form was opened with existing parameters,
                        // so the selected item is overwritten in place; with "Create" the item is
                        // appended.
                        if (swFormFooter1.AcceptButtonText == "Apply")
                        {
                            _lb.Items[_lb.SelectedIndex] = item;
                        }
                        else
                        {
                            _lb.Items.Add(item);

                        }
                        // Setting DialogResult closes a modally shown form with OK.
                        this.DialogResult = DialogResult.OK;
                    }
                }
                else
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error("Ticket does not implement IGetSimpleAlgoParams");
                    // A ticket that cannot supply parameters closes the dialog with Abort and
                    // leaves the list unchanged.
                    this.DialogResult = DialogResult.Abort;
                }

            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                // Closing this way leaves the list box untouched.
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        private async void ddmAlgoType_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddmAlgoType.SelectedItem == null)
                {
                    return;
                }
                // Load adds only ExecutionAlgoName values, so any other kind of item is ignored.
                if (ddmAlgoType.SelectedItem is not ExecutionAlgoName algo)
                {
                    return;
                }
                // Switching type resets the name: choosing AdaptiveChase gives "New
                // AdaptiveChase", and any name the user typed is lost.
                txtName.Text = $"New {algo}";
                SwitchTicket(algo);

            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Replaces the ticket with a fresh one for the given algo, optionally filled from prms,
        /// and resizes the form around it.
        /// </summary>
        void SwitchTicket(ExecutionAlgoName executionAlgoName, ClosePositionWithAlgoConfiguration prms = null)
        {
            if (_simpleAlgoTicket != null)
            {
                // The old ticket is disposed before its replacement is built, so only one ticket
                // occupies the table.
                _simpleAlgoTicket.Dispose();
            }

            switch (executionAlgoName)
            {
                case ExecutionAlgoName.SmartTWAP:
                    _simpleAlgoTicket = new ucSimpleSmartTwap(prms);
                    break;
                case ExecutionAlgoName.AdaptiveChase:
                    _simpleAlgoTicket = new ucSimpleAdaptiveChase(prms);
                    break;

                // Any other algo name falls back to the SmartTWAP ticket.
                default:
                    _simpleAlgoTicket = new ucSimpleSmartTwap(prms);
                    break;
            }

            // The extra 150 pixels leave room for the header row and the footer; for example, a
            // 250-high ticket gives a 400-high form.
            this.Height = _simpleAlgoTicket.Height + 150;
            _simpleAlgoTicket.Dock = DockStyle.Fill;
            _simpleAlgoTicket.Margin = new Padding(0, 2, 0, 0);
            _simpleAlgoTicket.Padding = new Padding(10);
            _simpleAlgoTicket.BackColor = ThemeColors.FRM_BackColor;
            tableLayoutPanel1.Controls.Add(_simpleAlgoTicket);
            // Row 1 is the percent-sized row below the 70-pixel header row.
            tableLayoutPanel1.SetRow(_simpleAlgoTicket, 1);
        }
    }
}
