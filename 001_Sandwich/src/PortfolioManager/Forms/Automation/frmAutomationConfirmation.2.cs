/*
 * A themed confirmation dialog that returns OK or Cancel to whoever showed it, based on which
 * footer button the user presses. Its colours are applied once at construction and applied again
 * each time the shared theme raises ThemeChanged.
 */
using Sandwich.AppModel;
using Sandwich.Common;
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Engine.Exceptions;
using MITEVEX.Engine.Logging;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class frmAutomationConfirmation : Form
    {

        #region Constructor, init

        public frmAutomationConfirmation()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it sets properties on designer-created
            // controls that are null until then.
            SetColors();

            // Lets an open dialog follow a theme switch; the handler reruns SetColors.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void SetColors()
        {
            BackColor = ThemeColors.AlgoMetrics_BackColor;
            pnlMain.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            lblMessage.ForeColor = ThemeColors.PlainTextGray;

            swLinkLabel1.Font = new Font("Segoe UI", 10f);
        }

        #endregion

        #region Events

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // Errors are logged, not rethrown, since this runs from a theme event raised outside
            // the form; with no logger available the error is silently dropped.
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        private void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult on a modal form closes it and makes ShowDialog return
                // Cancel.
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swFormFooter1_Cancel");
            }
        }

        private void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // ShowDialog returns OK, which the caller reads as the user confirming.
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swFormFooter1_Accept");
            }
        }

        private void swLinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        #endregion

    }
}
