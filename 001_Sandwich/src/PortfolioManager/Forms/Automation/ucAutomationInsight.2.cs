/*
 * Shows one automation worker as a header with view tabs and action buttons over a body that
 * stacks a parameters panel and a feedback control. A non-null worker is queued into a buffer that
 * later calls SelectNewWorker, while null clears the view at once. SelectNewWorker moves the
 * PropertyChanged subscription from the old worker to the new one, refreshes the action button and
 * hands the worker to both child controls. Theme changes reapply colors, and Dispose releases the
 * buffer and detaches every handler this control added.
 */
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Models;
using Sandwich.Properties;
using Sandwich.Theming;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucAutomationInsight : UserControl
    {
        /// <summary>
        /// Reads and writes the pop-out button's visibility directly, with no separate backing
        /// state.
        /// </summary>
        public bool ShowPopOut { get => btnPopOut.Visible; set => btnPopOut.Visible = value; }
        /// <summary>
        /// The worker currently shown; it is the only object whose PropertyChanged this control
        /// listens to, and every button acts on it; null means nothing is shown.
        /// </summary>
        private AutomationWorker_Display _displayWorker;
        /// <summary>
        /// Created with SelectNewWorker as its callback and released through BufferManager in
        /// Dispose.
        /// </summary>
        private SWBuffer<AutomationWorker_Display> _changeBuffer;

        public ucAutomationInsight()
        {
            // Must run first, because SetColors and the buffer callback both touch
            // designer-created controls.
            InitializeComponent();

            // Init
            _changeBuffer = BufferManager.Instance.CreateLastItemBuffer<AutomationWorker_Display>(SelectNewWorker, 200, "AutomationInsightChangeBuffer");
            // Applied once here, and again on every ThemeChanged.
            SetColors();

            // Subscribe to events
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void SetColors()
        {
            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeaderAutomationDetail);
            // Only swRadioButton children are restyled; the header buttons are skipped by the null
            // check.
            foreach (var item in pnlHeaderAutomationDetail.Controls)
            {
                swRadioButton rb = item as swRadioButton;
                if (rb == null) continue;
                rb.ForeColor = ThemeColors.HP_ForeColor;
                rb.CheckedColor = ThemeColors.HP_ForeColor;
                rb.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            }

            pnlAutomationDetail.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // Errors from restyling are logged rather than thrown out of the event.
            try
            {
                SetColors();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc);
            }
        }

        /// <summary>
        /// Null skips the buffer, so clearing happens immediately and is awaited; a non-null worker
        /// is only selected once the buffer calls SelectNewWorker.
        /// </summary>
        public async Task SetAutomationWorker(AutomationWorker_Display displayWorker)
        {
            if (displayWorker == null)
            {
                await SelectNewWorker(null);
            }
            else
            {
                await _changeBuffer.Enqueue(displayWorker);
            }
        }

        private async Task SelectNewWorker(AutomationWorker_Display displayWorker)
        {
            // Reference check, so selecting the same worker twice does not add a second
            // PropertyChanged subscription.
            if (_displayWorker == displayWorker) return;

            // Detach first so the old worker no longer drives button updates after the switch.
            if (_displayWorker != null)
            {
                _displayWorker.PropertyChanged -= _displayWorker_PropertyChanged;
            }

            _displayWorker = displayWorker;
            // Runs after the field assignment because it reads _displayWorker; with null it hides
            // both action buttons.
            UpdateAutomationActionButton();
            if (displayWorker != null)
            {
                displayWorker.PropertyChanged += _displayWorker_PropertyChanged;
            }

            ucAutomationFeedback1.SetAutomationWorker(displayWorker);
            // The detail control receives the inner Worker rather than the display wrapper; null
            // passes through as null.
            await ucAutomationDetail1.SetAutomationWorker(displayWorker?.Worker);
        }

        private void UpdateAutomationActionButton()
        {
            bool isVisible = _displayWorker != null;

            Action uiChange = () =>
            {
                btnStopStartAutomation.Visible = isVisible;
                btnEditAutomation.Visible = isVisible;
            };
            // This method can run off the UI thread, from PropertyChanged or the buffer callback,
            // so the change is marshalled with a synchronous Invoke.
            if (btnStopStartAutomation.InvokeRequired) btnStopStartAutomation.Invoke(uiChange);
            else uiChange();

            // With no worker the buttons are hidden, and their last text and image are left as
            // they were.
            if (_displayWorker == null) return;

            string buttonText = _displayWorker.Button.Text;

            Image buttonImage = null;
            // Any value not listed leaves buttonImage null, so the button shows no image.
            switch (_displayWorker.Button.Value)
            {
                case AutomationActionButtonValue.Error:
                    buttonImage = Resources.Warn;
                    break;
                case AutomationActionButtonValue.LoadAccounts:
                    buttonImage = Resources.ForAll_White;
                    break;
                case AutomationActionButtonValue.Disable:
                    buttonImage = Resources.Stop_White;
                    break;
                case AutomationActionButtonValue.Delete:
                    buttonImage = Resources.Bin_White;
                    break;
                case AutomationActionButtonValue.Enable:
                case AutomationActionButtonValue.Resume:
                    buttonImage = Resources.Shuttle_White;
                    break;
            }

            // Only a Bitmap is recolored; a null image fails the pattern and is assigned as null.
            if (buttonImage is Bitmap buttonBitmap)
            {
                buttonImage = ThemeIcons.ChangeColor(buttonBitmap, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled));
            }

            // LoadAccounts gets 110 pixels, for example to fit its two-line text; every other
            // value gets 100, the designer's width.
            int buttonWidth = _displayWorker?.Button.Value == AutomationActionButtonValue.LoadAccounts ? 110 : 100;

            Action uiChange2 = () =>
            {
                btnStopStartAutomation.Text = buttonText;
                btnStopStartAutomation.Image = buttonImage;
                btnStopStartAutomation.Width = buttonWidth;
            };
            if (btnStopStartAutomation.InvokeRequired) btnStopStartAutomation.Invoke(uiChange2);
            else uiChange2();
        }

        private void _displayWorker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only a change to Button refreshes the action button; other properties are
                // ignored.
                if (e.PropertyName != nameof(AutomationWorker_Display.Button)) return;
                UpdateAutomationActionButton();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc);
            }
        }

        private void rbtnView_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var rb = sender as RadioButton;
                if (rb == null) return;
                // Both radio buttons share this handler, and the one being unchecked also fires,
                // so returning here switches the view once.
                if (!rb.Checked) return;

                // Any sender other than rbtnFeedback, such as rbtnMetrics, selects Parameters.
                AutomationInsightView view = AutomationInsightView.Parameters;

                if (sender == rbtnFeedback) view = AutomationInsightView.Feedback;

                SwitchView(view);
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc);
            }
        }

        private void SwitchView(AutomationInsightView view)
        {
            // Both views fill the same parent panel, so whichever is brought to the front is the
            // one visible.
            switch (view)
            {
                case AutomationInsightView.Parameters:
                    pnlParameters.BringToFront();
                    break;
                case AutomationInsightView.Feedback:
                    ucAutomationFeedback1.BringToFront();
                    break;
            }
        }

        private async void btnEditAutomation_Click(object sender, EventArgs e)
        {
            // The try/catch keeps exceptions from leaving this async void handler.
            try
            {
                if (_displayWorker?.Worker == null) return;

                await frmAutomationStation.EditAutomation(await AutomationManager.GetInstance(), _displayWorker);
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc);
            }
        }

        private async void btnStopStartAutomation_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayWorker == null) return;

                // Uses the Button value read at click time, so it matches what the button
                // currently shows.
                await frmAutomationStation.RunButtonAction(await AutomationManager.GetInstance(), _displayWorker, _displayWorker.Button.Value);
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc);
            }
        }

        private void btnPopOut_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayWorker == null) return;
                // The child form is keyed by the automation model's ID, and the display wrapper is
                // passed along in the argument array.
                ChildFormManager.Instance.ShowChildForm(_displayWorker.Worker.AutomationModel.ID, typeof(frmAutomationInsight), new object[] { _displayWorker });
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The buffer is released and the handlers detached whether or not disposing is true.
            BufferManager.Instance.DisposeOfBuffer(_changeBuffer);
            if (_displayWorker != null) { _displayWorker.PropertyChanged -= _displayWorker_PropertyChanged; }
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            // Designer components are released only on an explicit dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps the two header radio buttons to the panel brought to the front.
        /// </summary>
        private enum AutomationInsightView
        {
            Parameters,
            Feedback
        }
    }
}
