/*
 * Shows one automation worker: a header with view radio buttons and action buttons, and a body
 * that shows either the parameters panel or the feedback control. Callers pass a worker to
 * SetAutomationWorker. A null worker is applied at once, while any other worker goes through
 * _changeBuffer to SelectNewWorker. SelectNewWorker moves the PropertyChanged subscription to the
 * new worker, refreshes the start/stop button and hands the worker to both child controls. Later
 * Button changes on the worker re-run UpdateAutomationActionButton, and theme changes recolour the
 * header. Dispose detaches the theme event, the buffer and the worker event.
 */
namespace Sandwich.PortfolioManager.Forms.Automation
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Sandwich.CustomControls;
    using Sandwich.PortfolioManager.Models;
    using Sandwich.ServiceProviders;
    using Sandwich.Theming;
    using MITEVEX.Models.EngineModels.Automations;
    using MITEVEX.Utilities.Buffers;

    public class ucAutomationInsight : UserControl
    {
        /// <summary>
        /// The worker currently shown, or null when nothing is shown. Only SelectNewWorker assigns
        /// it, and the handlers read it.
        /// </summary>
        private AutomationWorker_Display _displayWorker = null;
        /// <summary>
        /// Feeds enqueued workers to SelectNewWorker. It is created through BufferManager and
        /// released through BufferManager in Dispose.
        /// </summary>
        private SWBuffer<AutomationWorker_Display> _changeBuffer;

        public ucAutomationInsight()
        {
            this.InitializeComponent();
            // Built after InitializeComponent because SelectNewWorker, its handler, writes to the
            // designer controls.
            _changeBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<AutomationWorker_Display>(SelectNewWorker, 200, "AutomationInsightChange");
            this.SetColors();
            // Static event, so the handler keeps this control referenced until Dispose removes it.
            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Reads and writes the button's Visible flag directly, so no separate value is stored.
        /// </summary>
        public bool ShowPopOut
        {
            get => this.btnPopOut.Visible;
            set => this.btnPopOut.Visible = value;
        }

        private void SetColors()
        {
            // Header panel
            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(this.pnlHeaderAutomationDetail);
            // Only swRadioButton children are restyled; the buttons keep their designer and
            // header-panel styling.
            foreach (var c in this.pnlHeaderAutomationDetail.Controls)
            {
                if (c is swRadioButton rbtn)
                {
                    rbtn.ForeColor = ThemeColors.HP_ForeColor;
                    rbtn.CheckedColor = ThemeColors.HP_ForeColor;
                    rbtn.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
                }
            }

            // whole panel back
            this.pnlAutomationDetail.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        }

        /// <summary>
        /// async void event handler: any exception is logged, and a failure in the logger is
        /// swallowed so nothing escapes to the event source.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                this.SetColors();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, $"ThemeColors_ThemeChanged"); } catch (Exception) { }
            }
        }

        public async Task SetAutomationWorker(AutomationWorker_Display displayWorker)
        {
            // Clearing skips the buffer and takes effect immediately; a non-null worker waits for
            // the buffer to deliver it.
            if(displayWorker == null)
            {
                await this.SelectNewWorker(null);
            }
            else
            {
                await this._changeBuffer.Enqueue(displayWorker);
            }
        }

        private async Task SelectNewWorker(AutomationWorker_Display displayWorker)
        {
            // The same instance returns early, so it is not subscribed twice and the child
            // controls are not reloaded.
            if (object.ReferenceEquals(this._displayWorker, displayWorker))
            {
                return;
            }

            if(this._displayWorker != null)
            {
                this._displayWorker.PropertyChanged -= this._displayWorker_PropertyChanged;
            }

            // Assigned before UpdateAutomationActionButton, which reads this field to decide
            // visibility and text.
            this._displayWorker = displayWorker; 
            this.UpdateAutomationActionButton();
            
            if(displayWorker != null)
            {
                displayWorker.PropertyChanged += this._displayWorker_PropertyChanged;
            }

            // The child controls also receive null, which lets them clear themselves. The detail
            // control gets the inner Worker rather than the display wrapper.
            this.ucAutomationFeedback1.SetAutomationWorker(displayWorker);
            await this.ucAutomationDetail1.SetAutomationWorker(displayWorker?.Worker);
        }

        /// <summary>
        /// This can run from PropertyChanged on a thread other than the UI thread. Values are
        /// worked out on the calling thread, and only the control writes are marshalled with a
        /// blocking Invoke. The panel's own handle decides where they run: a button never shown has
        /// no handle yet, and Mono would create it on the calling thread, whose Invoke then never ends.
        /// </summary>
        private void UpdateAutomationActionButton()
        {
            // Computed on the calling thread and captured by the lambda, so the UI thread only
            // writes the value.
            bool isVisible = this._displayWorker != null;

            Action uiAction = () =>
            {
                this.btnStopStartAutomation.Visible = isVisible;
                this.btnEditAutomation.Visible = isVisible;
            };

            // Invoke blocks until the UI thread has run the action, so the visibility change
            // happens before the text and image steps below.
            if (this.InvokeRequired)
            {
                this.Invoke(uiAction);
            }
            else
            {
                uiAction();
            }

            // With no worker the buttons are only hidden; their old text and image stay until the
            // next worker arrives.
            if(this._displayWorker == null)
            {
                return;
            }

            // Set text
            string text = this._displayWorker.Button.Text;

            // Set image
            Image img = null;
            // Picks an icon per action. Enable and Resume share the shuttle icon, and the default
            // leaves img null so the button shows no image.
            switch (this._displayWorker.Button.Value)
            {
                case AutomationActionButtonValue.Error:
                    img = Sandwich.Properties.Resources.Warn;
                    break;
                case AutomationActionButtonValue.Loading:
                    img = Sandwich.Properties.Resources.ForAll_White;
                    break;
                case AutomationActionButtonValue.Delete:
                    img = Sandwich.Properties.Resources.Bin_White;
                    break;
                case AutomationActionButtonValue.Enable:
                case AutomationActionButtonValue.Resume:
                    img = Sandwich.Properties.Resources.Shuttle_White;
                    break;
                case AutomationActionButtonValue.Disable:
                    img = Sandwich.Properties.Resources.Stop_White;
                    break;
                default:
                    // None
                    break;
            }

            // Only Bitmap resources are recoloured to the theme's button colour; a null img skips
            // this step.
            Bitmap bm = img as Bitmap;
            if(bm != null)
            {
                img = ThemeIcons.ChangeColor(bm, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled));
            }

            // Loading gets 110 pixels and every other value 100, the designer width, e.g. Loading
            // gives 110.
            int width = this._displayWorker?.Button.Value == AutomationActionButtonValue.Loading ? 110 : 100;

            Action uiAction2 = () =>
            {
                this.btnStopStartAutomation.Text = text;
                this.btnStopStartAutomation.Image = img;
                this.btnStopStartAutomation.Width = width;
            };

            if (this.InvokeRequired)
            {
                this.Invoke(uiAction2);
            }
            else
            {
                uiAction2();
            }
        }

        private async void _displayWorker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Only Button changes matter here; notifications for any other property return
                // without touching the UI.
                if (e.PropertyName != nameof(this._displayWorker.Button))
                {
                    return;
                }

                this.UpdateAutomationActionButton();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, $"_displayWorker_PropertyChanged"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Both radio buttons share this handler and CheckedChanged fires on the one losing its
        /// check too. The Checked test lets only the newly checked button switch the view.
        /// </summary>
        private async void rbtnView_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is RadioButton rbtn))
                {
                    return;
                }

                if (!rbtn.Checked)
                {
                    return;
                }

                // Any sender other than rbtnFeedback, in practice rbtnMetrics, maps to Parameters.
                AutomationInsightView view = AutomationInsightView.Parameters;
                if (sender == this.rbtnFeedback)
                {
                    view = AutomationInsightView.Feedback;
                }

                this.SwitchView(view);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, $"rbtnView_CheckedChanged"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// pnlParameters and ucAutomationFeedback1 are both docked Fill in the same panel, so
        /// z-order alone decides which one is visible.
        /// </summary>
        private void SwitchView(AutomationInsightView view)
        {
            switch (view)
            {
                case AutomationInsightView.Parameters:
                    this.pnlParameters.BringToFront();
                    break;
                case AutomationInsightView.Feedback:
                    this.ucAutomationFeedback1.BringToFront();
                    break;
            }
        }

        private async void btnEditAutomation_Click(object sender, EventArgs e)
        {
            try
            {
                // Editing needs the inner Worker as well, unlike the start/stop action below.
                if (this._displayWorker == null || this._displayWorker.Worker == null)
                {
                    return;
                }
                await frmAutomationStation.EditAutomation(WinFormsServiceProvider.AutomationManager, this._displayWorker);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, $"btnEditAutomation_Click"); } catch (Exception) { }
            }
        }
        
        private async void btnStopStartAutomation_Click(object sender, EventArgs e)
        {
            try
            {
                if (this._displayWorker == null)
                {
                    return;
                }
                // Passes the Button value read at click time, so the action matches what the
                // button showed.
                await frmAutomationStation.RunButtonAction(WinFormsServiceProvider.AutomationManager, this._displayWorker, this._displayWorker.Button.Value);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, $"btnStopStartAutomation_Click"); } catch (Exception) { }
            }
        }

        private async void btnPopOut_Click(object sender, EventArgs e)
        {
            try
            {
                if (this._displayWorker == null)
                {
                    return;
                }

                // Keyed by the automation model Id; the display worker is passed in the argument
                // array for the frmAutomationInsight that is shown.
                ChildFormManager.Instance.ShowChildForm(this._displayWorker.Worker.AutomationModel.Id, typeof(frmAutomationInsight), new object[] { this._displayWorker });
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, $"btnPopOut_Click"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The event and buffer cleanup sits in its own try block so a failure there cannot stop
        /// components and the base class from disposing. It runs on both the disposing and the
        /// finalizer paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                ThemeColors.ThemeChanged -= this.ThemeColors_ThemeChanged;
                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(this._changeBuffer);
                if(this._displayWorker != null)
                {
                    this._displayWorker.PropertyChanged -= _displayWorker_PropertyChanged;
                }
            }
            catch { }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
        
            base.Dispose(disposing);
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private Panel pnlAutomationDetail;
        private Panel pnlParameters;
        private ucAutomationDetail ucAutomationDetail1;
        private ucAutomationFeedback ucAutomationFeedback1;
        private Panel pnlHeaderAutomationDetail;
        private swRadioButton rbtnFeedback;
        private swRadioButton rbtnMetrics;
        private swButton btnEditAutomation;
        private swButton btnPopOut;
        private swButton btnStopStartAutomation;

        /// <summary>
        /// pnlParameters is added first, so it starts in front, which matches rbtnMetrics starting
        /// checked. The header is docked top, and its action buttons start hidden until a worker
        /// arrives.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAutomationInsight));
            this.pnlAutomationDetail = new Panel();
            this.pnlParameters = new Panel();
            this.ucAutomationDetail1 = new ucAutomationDetail();
            this.ucAutomationFeedback1 = new ucAutomationFeedback();
            this.pnlHeaderAutomationDetail = new Panel();
            this.btnStopStartAutomation = new swButton();
            this.btnEditAutomation = new swButton();
            this.rbtnFeedback = new swRadioButton();
            this.rbtnMetrics = new swRadioButton();
            this.btnPopOut = new swButton();
            this.pnlAutomationDetail.SuspendLayout();
            this.pnlParameters.SuspendLayout();
            this.pnlHeaderAutomationDetail.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAutomationDetail
            // 
            this.pnlAutomationDetail.Controls.Add(this.pnlParameters);
            this.pnlAutomationDetail.Controls.Add(this.ucAutomationFeedback1);
            this.pnlAutomationDetail.Controls.Add(this.pnlHeaderAutomationDetail);
            this.pnlAutomationDetail.Dock = DockStyle.Fill;
            this.pnlAutomationDetail.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pnlAutomationDetail.Location = new Point(0, 0);
            this.pnlAutomationDetail.Name = "pnlAutomationDetail";
            this.pnlAutomationDetail.Size = new Size(594, 723);
            this.pnlAutomationDetail.TabIndex = 21;
            // 
            // pnlParameters
            // 
            this.pnlParameters.Controls.Add(this.ucAutomationDetail1);
            this.pnlParameters.Dock = DockStyle.Fill;
            this.pnlParameters.Location = new Point(0, 45);
            this.pnlParameters.Name = "pnlParameters";
            this.pnlParameters.Padding = new Padding(0, 0, 0, 40);
            this.pnlParameters.Size = new Size(594, 678);
            this.pnlParameters.TabIndex = 0;
            // 
            // ucAutomationDetail1
            // 
            this.ucAutomationDetail1.AllowEdit = false;
            this.ucAutomationDetail1.AllowNameChange = false;
            this.ucAutomationDetail1.BackColor = Color.FromArgb(6, 14, 16);
            this.ucAutomationDetail1.Dock = DockStyle.Fill;
            this.ucAutomationDetail1.Font = new Font("Segoe UI", 9F);
            this.ucAutomationDetail1.Location = new Point(0, 0);
            this.ucAutomationDetail1.Name = "ucAutomationDetail1";
            this.ucAutomationDetail1.Padding = new Padding(0, 0, 0, 5);
            this.ucAutomationDetail1.ShowBulkEditActionButton = false;
            this.ucAutomationDetail1.ShowChart = true;
            this.ucAutomationDetail1.ShowInfo = true;
            this.ucAutomationDetail1.ShowRunActionsButtons = true;
            this.ucAutomationDetail1.Size = new Size(594, 638);
            this.ucAutomationDetail1.TabIndex = 1;
            // 
            // ucAutomationFeedback1
            // 
            this.ucAutomationFeedback1.BackColor = Color.FromArgb(15, 35, 38);
            this.ucAutomationFeedback1.Dock = DockStyle.Fill;
            this.ucAutomationFeedback1.Font = new Font("Segoe UI", 9F);
            this.ucAutomationFeedback1.Location = new Point(0, 45);
            this.ucAutomationFeedback1.Name = "ucAutomationFeedback1";
            this.ucAutomationFeedback1.Size = new Size(594, 678);
            this.ucAutomationFeedback1.TabIndex = 2;
            // 
            // pnlHeaderAutomationDetail
            // 
            this.pnlHeaderAutomationDetail.Controls.Add(this.btnStopStartAutomation);
            this.pnlHeaderAutomationDetail.Controls.Add(this.btnEditAutomation);
            this.pnlHeaderAutomationDetail.Controls.Add(this.rbtnFeedback);
            this.pnlHeaderAutomationDetail.Controls.Add(this.rbtnMetrics);
            this.pnlHeaderAutomationDetail.Controls.Add(this.btnPopOut);
            this.pnlHeaderAutomationDetail.Dock = DockStyle.Top;
            this.pnlHeaderAutomationDetail.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pnlHeaderAutomationDetail.Location = new Point(0, 0);
            this.pnlHeaderAutomationDetail.Name = "pnlHeaderAutomationDetail";
            this.pnlHeaderAutomationDetail.Padding = new Padding(20, 0, 0, 0);
            this.pnlHeaderAutomationDetail.Size = new Size(594, 45);
            this.pnlHeaderAutomationDetail.TabIndex = 2;
            // 
            // btnStopStartAutomation
            // 
            this.btnStopStartAutomation.BackColor = Color.FromArgb(19, 54, 59);
            this.btnStopStartAutomation.Dock = DockStyle.Right;
            this.btnStopStartAutomation.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnStopStartAutomation.FlatAppearance.BorderSize = 0;
            this.btnStopStartAutomation.FlatStyle = FlatStyle.Flat;
            this.btnStopStartAutomation.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.btnStopStartAutomation.FontStyle = FontStyle.Bold;
            this.btnStopStartAutomation.Image = ((Image)(resources.GetObject("btnStopStartAutomation.Image")));
            this.btnStopStartAutomation.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnStopStartAutomation.ImageDisabled = ((Image)(resources.GetObject("btnStopStartAutomation.ImageDisabled")));
            this.btnStopStartAutomation.Location = new Point(365, 0);
            this.btnStopStartAutomation.Margin = new Padding(4, 3, 4, 3);
            this.btnStopStartAutomation.Name = "btnStopStartAutomation";
            this.btnStopStartAutomation.Padding = new Padding(10, 0, 18, 0);
            this.btnStopStartAutomation.ShowBorder = false;
            this.btnStopStartAutomation.Size = new Size(100, 45);
            this.btnStopStartAutomation.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnStopStartAutomation.TabIndex = 23;
            this.btnStopStartAutomation.Text = "Load\r\nAccounts";
            this.btnStopStartAutomation.UseVisualStyleBackColor = false;
            this.btnStopStartAutomation.Visible = false;
            this.btnStopStartAutomation.Click += new EventHandler(this.btnStopStartAutomation_Click);
            // 
            // btnEditAutomation
            // 
            this.btnEditAutomation.BackColor = Color.FromArgb(19, 54, 59);
            this.btnEditAutomation.Dock = DockStyle.Right;
            this.btnEditAutomation.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnEditAutomation.FlatAppearance.BorderSize = 0;
            this.btnEditAutomation.FlatStyle = FlatStyle.Flat;
            this.btnEditAutomation.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.btnEditAutomation.FontStyle = FontStyle.Bold;
            this.btnEditAutomation.Image = ((Image)(resources.GetObject("btnEditAutomation.Image")));
            this.btnEditAutomation.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnEditAutomation.ImageDisabled = ((Image)(resources.GetObject("btnEditAutomation.ImageDisabled")));
            this.btnEditAutomation.Location = new Point(465, 0);
            this.btnEditAutomation.Margin = new Padding(4, 3, 4, 3);
            this.btnEditAutomation.Name = "btnEditAutomation";
            this.btnEditAutomation.Padding = new Padding(18, 0, 18, 0);
            this.btnEditAutomation.ShowBorder = false;
            this.btnEditAutomation.Size = new Size(85, 45);
            this.btnEditAutomation.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnEditAutomation.TabIndex = 20;
            this.btnEditAutomation.Text = "Edit";
            this.btnEditAutomation.UseVisualStyleBackColor = false;
            this.btnEditAutomation.Visible = false;
            this.btnEditAutomation.Click += new EventHandler(this.btnEditAutomation_Click);
            // 
            // rbtnFeedback
            // 
            this.rbtnFeedback.Appearance = Appearance.Button;
            this.rbtnFeedback.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
            this.rbtnFeedback.Dock = DockStyle.Left;
            this.rbtnFeedback.FontBold = false;
            this.rbtnFeedback.FontSize = 9F;
            this.rbtnFeedback.HoverColor = null;
            this.rbtnFeedback.Location = new Point(124, 0);
            this.rbtnFeedback.Margin = new Padding(4, 3, 4, 3);
            this.rbtnFeedback.MinimumSize = new Size(0, 21);
            this.rbtnFeedback.Name = "rbtnFeedback";
            this.rbtnFeedback.OverrideTheme = true;
            this.rbtnFeedback.Size = new Size(103, 45);
            this.rbtnFeedback.SlectionLineSide = null;
            this.rbtnFeedback.TabIndex = 22;
            this.rbtnFeedback.Text = "Feedback";
            this.rbtnFeedback.UseVisualStyleBackColor = true;
            this.rbtnFeedback.CheckedChanged += new EventHandler(this.rbtnView_CheckedChanged);
            // 
            // rbtnMetrics
            // 
            this.rbtnMetrics.Appearance = Appearance.Button;
            this.rbtnMetrics.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
            this.rbtnMetrics.Checked = true;
            this.rbtnMetrics.Dock = DockStyle.Left;
            this.rbtnMetrics.FontBold = false;
            this.rbtnMetrics.FontSize = 9F;
            this.rbtnMetrics.HoverColor = null;
            this.rbtnMetrics.Location = new Point(20, 0);
            this.rbtnMetrics.Margin = new Padding(4, 3, 4, 3);
            this.rbtnMetrics.MinimumSize = new Size(0, 21);
            this.rbtnMetrics.Name = "rbtnMetrics";
            this.rbtnMetrics.OverrideTheme = true;
            this.rbtnMetrics.Size = new Size(104, 45);
            this.rbtnMetrics.SlectionLineSide = null;
            this.rbtnMetrics.TabIndex = 21;
            this.rbtnMetrics.TabStop = true;
            this.rbtnMetrics.Text = "Metrics";
            this.rbtnMetrics.UseVisualStyleBackColor = true;
            this.rbtnMetrics.CheckedChanged += new EventHandler(this.rbtnView_CheckedChanged);
            // 
            // btnPopOut
            // 
            this.btnPopOut.Dock = DockStyle.Right;
            this.btnPopOut.FlatStyle = FlatStyle.Flat;
            this.btnPopOut.Font = new Font("Segoe UI", 9F);
            this.btnPopOut.FontStyle = FontStyle.Regular;
            this.btnPopOut.Image = ((Image)(resources.GetObject("btnPopOut.Image")));
            this.btnPopOut.ImageDisabled = null;
            this.btnPopOut.Location = new Point(550, 0);
            this.btnPopOut.Margin = new Padding(4, 3, 4, 3);
            this.btnPopOut.Name = "btnPopOut";
            this.btnPopOut.ShowBorder = false;
            this.btnPopOut.Size = new Size(44, 45);
            this.btnPopOut.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnPopOut.TabIndex = 8;
            this.btnPopOut.UseVisualStyleBackColor = true;
            this.btnPopOut.Click += new EventHandler(this.btnPopOut_Click);
            // 
            // ucAutomationInsight
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlAutomationDetail);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ucAutomationInsight";
            this.Size = new Size(594, 723);
            this.pnlAutomationDetail.ResumeLayout(false);
            this.pnlParameters.ResumeLayout(false);
            this.pnlHeaderAutomationDetail.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Parameters is the view selected by the Metrics radio button.
        /// </summary>
        private enum AutomationInsightView
        {
            Parameters,
            Feedback
        }

        #endregion
    }
}
