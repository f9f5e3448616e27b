/*
 * Shows an interactive help dialog around an embedded ucSmartTWAPVisual. Two sliders feed
 * deviation and total minutes into the visual, and the previous/next buttons step its Stage
 * through the SmartTWAPInfoStage values. Each stage change runs UpdateOnPageChanged, which
 * rebuilds the button states, the description and the page counter from the visual's Stage, so the
 * visual holds the only copy of the current page. The info labels and arrow buttons are drawn by
 * hand from slider values and button Tags at paint time, so value changes must invalidate them.
 * Every handler logs its own exceptions, and the form follows theme changes until it is disposed.
 */
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.UIModels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public class frmSmartTWAPHelp : Form
    {
        private IContainer components = null;
        private ucSmartTWAPVisual ucSmarttwapVisual1;
        private swSlider sldDeviation;
        private swLabel lblInfoTotalTimespan;
        private swSlider sldTotalTimespan;
        private Panel pnlDescription;
        private swButton btnPrevious;
        private swButton btnNext;
        private swLabel lblDescription;
        private swLabel swLabel1;
        private Panel panel1;
        private swLabel lblInfoDeviation;
        private swLabel swLabel2;
        private Panel pnlDeviation;
        private swLabel lblPage;

        public frmSmartTWAPHelp()
        {
            // The controls must exist before UpdateOnPageChanged reads ucSmarttwapVisual1.Stage.
            // The call is not awaited, but it finishes synchronously here because
            // UpdateDescriptionLabel only awaits when it logs an error.
            InitializeComponent();
            UpdateOnPageChanged();
            SetColors();
            // The subscription keeps this form reachable from ThemeColors, so Dispose removes it.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor;
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                // The catch and the inner catch keep any exception from leaving this async void
                // handler, because there it would be rethrown on the UI thread. Every handler
                // below uses the same pattern.
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        private async void sldDeviation_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // The slider runs from 0 to 10 in whole steps, so the visual gets a fraction: a
                // value of 5 becomes 0.05M. The cast to decimal before dividing keeps 5 / 100 from
                // truncating to 0.
                ucSmarttwapVisual1.Deviation = (decimal)e.Value / 100;
                // lblInfoDeviation draws the percentage in its Paint handler, so without a repaint
                // it would keep showing the old value.
                lblInfoDeviation.Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldDeviation_ValueChanged));
                }
                catch (Exception) { }
            }
        }

        private async void sldTotalTimespan_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // The slider value is in minutes, from 5 to 720 in steps of 5, and is passed on
                // unchanged.
                ucSmarttwapVisual1.TotalMinutes = e.Value;
                lblInfoTotalTimespan.Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldTotalTimespan_ValueChanged));
                }
                catch (Exception) { }
            }
        }

        private async void lblInfoTotalTimespan_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The time is drawn right-aligned over the label's own "Total Timespan" text, and
                // is recomputed from the slider on every paint. For example, a value of 90 becomes
                // TimeSpan.FromMinutes(90), which TimeUtils then formats.
                TextRenderer.DrawText(e.Graphics, TimeUtils.GetTimeStringFromSpan(TimeSpan.FromMinutes(sldTotalTimespan.Value)), lblInfoTotalTimespan.Font, lblInfoTotalTimespan.ClientRectangle, lblInfoTotalTimespan.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblInfoTotalTimespan_Paint));
                }
                catch (Exception) { }
            }
        }

        private async void lblInfoDeviation_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // This centered band legend is fixed text and does not follow the slider value.
                string list = "Aggressive (0% - 3%)  •  Neutral (4% - 7%)  •  Passive (8% - 10%)";

                TextRenderer.DrawText(e.Graphics, list, new Font(lblInfoDeviation.Font.FontFamily, 9F, FontStyle.Regular), lblInfoDeviation.ClientRectangle, lblInfoDeviation.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                // The same slider-to-fraction conversion as the ValueChanged handler, formatted
                // with P0. A value of 5 gives 0.05, which shows as 5% under the current culture's
                // percent pattern.
                TextRenderer.DrawText(e.Graphics, ((decimal)sldDeviation.Value / 100).ToString("P0"), lblInfoDeviation.Font, lblInfoDeviation.ClientRectangle, lblInfoDeviation.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblInfoDeviation_Paint));
                }
                catch (Exception) { }
            }
        }


        private async Task UpdateDescriptionLabel()
        {
            try
            {
                // The text comes from the extension mapping for the visual's current Stage.
                lblDescription.Text = SmartTWAPInfoStageExtensions.GetDescription(ucSmarttwapVisual1.Stage);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateDescriptionLabel));
                }
                catch (Exception) { }
            }
        }

        private void UpdateButtons()
        {
            // Example is treated as the first page and Taper as the last. The disabled arrow on
            // each end matches the early returns in the click handlers.
            if (ucSmarttwapVisual1.Stage == SmartTWAPInfoStage.Example)
            {
                btnPrevious.Enabled = false;
                btnNext.Enabled = true;
            }
            else if (ucSmarttwapVisual1.Stage == SmartTWAPInfoStage.Taper)
            {
                btnPrevious.Enabled = true;
                btnNext.Enabled = false;
            }
            else
            {
                btnPrevious.Enabled = true;
                btnNext.Enabled = true;
            }
        }

        private void UpdatePageNumber()
        {
            // The page number is the numeric value of the Stage enum member itself.
            int numberValue = Convert.ToInt32(ucSmarttwapVisual1.Stage);
            // The total is the count of enum names minus one. For example, five names give "of 4".
            int maxCount = Enum.GetNames(typeof(SmartTWAPInfoStage)).Count() - 1;

            lblPage.Text = $"{numberValue} of {maxCount}";

        }
        private async Task UpdateOnPageChanged()
        {
            // Buttons are refreshed first and the page number last. All three steps read only
            // ucSmarttwapVisual1.Stage, so Stage must already be updated before this runs.
            UpdateButtons();

            await UpdateDescriptionLabel();

            UpdatePageNumber();

        }

        private async void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // This guard repeats the disabled-button rule, so a click can never move past
                // Taper.
                if (ucSmarttwapVisual1.Stage == SmartTWAPInfoStage.Taper)
                    return;

                // Incrementing the enum relies on the stages between Example and Taper being
                // consecutive values.
                ucSmarttwapVisual1.Stage++;

                await UpdateOnPageChanged();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnNext_Click));
                }
                catch (Exception) { }
            }
        }

        private async void btnPrevious_Click(object sender, EventArgs e)
        {
            try
            {
                // This guard repeats the disabled-button rule, so a click can never move before
                // Example.
                if (ucSmarttwapVisual1.Stage == SmartTWAPInfoStage.Example)
                    return;

                ucSmarttwapVisual1.Stage--;

                await UpdateOnPageChanged();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnPrevious_Click));
                }
                catch (Exception) { }
            }
        }

        private async void btnArrow_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Button button = sender as Button;
                if (button is null) return;

                // Each arrow button's glyph is stored in its Tag, so one handler serves both
                // buttons. A control without a string Tag gets no glyph.
                string name = button.Tag as string;
                if (name is null) return;

                Color color = ThemeColors.BTN_ForeColor1;
                // The glyph turns gray when UpdateButtons disables the button, because this
                // handler draws it with its own color.
                if (!button.Enabled) color = ThemeColors.DisabledGray;

                TextRenderer.DrawText(e.Graphics, name, new Font("Segoe UI Symbol", 9F), button.ClientRectangle, color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnArrow_Paint));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing the static theme event lets the closed form be collected, and
                // stops SetColors from running on a disposed form.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSmartTWAPHelp));
            ucSmarttwapVisual1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucSmartTWAPVisual();
            sldDeviation = new Sandwich.CustomControls.swSlider();
            lblInfoTotalTimespan = new Sandwich.CustomControls.swLabel();
            sldTotalTimespan = new Sandwich.CustomControls.swSlider();
            lblInfoDeviation = new Sandwich.CustomControls.swLabel();
            pnlDescription = new Panel();
            btnNext = new Sandwich.CustomControls.swButton();
            lblPage = new Sandwich.CustomControls.swLabel();
            btnPrevious = new Sandwich.CustomControls.swButton();
            swLabel2 = new Sandwich.CustomControls.swLabel();
            swLabel1 = new Sandwich.CustomControls.swLabel();
            lblDescription = new Sandwich.CustomControls.swLabel();
            panel1 = new Panel();
            pnlDeviation = new Panel();
            pnlDescription.SuspendLayout();
            pnlDeviation.SuspendLayout();
            SuspendLayout();
            // 
            // ucSmarttwapVisual1
            // 
            ucSmarttwapVisual1.Deviation = 0.05M;
            ucSmarttwapVisual1.Dock = DockStyle.Fill;
            ucSmarttwapVisual1.Location = new Point(20, 110);
            ucSmarttwapVisual1.Name = "ucSmarttwapVisual1";
            ucSmarttwapVisual1.Quantity = 1000M;
            ucSmarttwapVisual1.Size = new Size(592, 281);
            ucSmarttwapVisual1.Stage = SmartTWAPInfoStage.Example;
            ucSmarttwapVisual1.TabIndex = 0;
            ucSmarttwapVisual1.TotalMinutes = 60;
            // 
            // sldDeviation
            // 
            sldDeviation.Dock = DockStyle.Bottom;
            sldDeviation.FillSlider = true;
            sldDeviation.GripDiameter = 12F;
            sldDeviation.IncrementSize = 1;
            sldDeviation.Location = new Point(20, 469);
            sldDeviation.MaxValue = 10;
            sldDeviation.MinValue = 0;
            sldDeviation.Name = "sldDeviation";
            sldDeviation.Orientation = CustomControls.Orientation.Horizontal;
            sldDeviation.ShowButtons = true;
            sldDeviation.Size = new Size(592, 24);
            sldDeviation.SliderHeight = 4F;
            sldDeviation.Style = Theming.ThemeStyleOption.StyleOptionFour;
            sldDeviation.TabIndex = 90;
            sldDeviation.Value = 5;
            sldDeviation.ValueChanged += sldDeviation_ValueChanged;
            // 
            // lblInfoTotalTimespan
            // 
            lblInfoTotalTimespan.Dock = DockStyle.Bottom;
            lblInfoTotalTimespan.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblInfoTotalTimespan.FontWeighting = swLabel.FontWeight.Bold;
            lblInfoTotalTimespan.HideInPrivacyMode = false;
            lblInfoTotalTimespan.LabelType = swLabel.Type.PlainText;
            lblInfoTotalTimespan.Location = new Point(20, 401);
            lblInfoTotalTimespan.Margin = new Padding(3, 0, 3, 3);
            lblInfoTotalTimespan.Name = "lblInfoTotalTimespan";
            lblInfoTotalTimespan.PrivacyModeReplacementText = "***";
            lblInfoTotalTimespan.Size = new Size(592, 22);
            lblInfoTotalTimespan.TabIndex = 91;
            lblInfoTotalTimespan.Text = "Total Timespan";
            lblInfoTotalTimespan.TextAlign = ContentAlignment.MiddleLeft;
            lblInfoTotalTimespan.WidgetLabelFontSize = 15F;
            lblInfoTotalTimespan.Paint += lblInfoTotalTimespan_Paint;
            // 
            // sldTotalTimespan
            // 
            sldTotalTimespan.Dock = DockStyle.Bottom;
            sldTotalTimespan.FillSlider = true;
            sldTotalTimespan.GripDiameter = 12F;
            sldTotalTimespan.IncrementSize = 5;
            sldTotalTimespan.Location = new Point(20, 423);
            sldTotalTimespan.MaxValue = 720;
            sldTotalTimespan.MinValue = 5;
            sldTotalTimespan.Name = "sldTotalTimespan";
            sldTotalTimespan.Orientation = CustomControls.Orientation.Horizontal;
            sldTotalTimespan.ShowButtons = true;
            sldTotalTimespan.Size = new Size(592, 24);
            sldTotalTimespan.SliderHeight = 4F;
            sldTotalTimespan.Style = Theming.ThemeStyleOption.StyleOptionFour;
            sldTotalTimespan.TabIndex = 92;
            sldTotalTimespan.Value = 60;
            sldTotalTimespan.ValueChanged += sldTotalTimespan_ValueChanged;
            // 
            // lblInfoDeviation
            // 
            lblInfoDeviation.Dock = DockStyle.Fill;
            lblInfoDeviation.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblInfoDeviation.FontWeighting = swLabel.FontWeight.Bold;
            lblInfoDeviation.HideInPrivacyMode = false;
            lblInfoDeviation.LabelType = swLabel.Type.PlainText;
            lblInfoDeviation.Location = new Point(0, 0);
            lblInfoDeviation.Name = "lblInfoDeviation";
            lblInfoDeviation.PrivacyModeReplacementText = "***";
            lblInfoDeviation.Size = new Size(592, 22);
            lblInfoDeviation.TabIndex = 93;
            lblInfoDeviation.Text = "Deviation";
            lblInfoDeviation.TextAlign = ContentAlignment.MiddleLeft;
            lblInfoDeviation.WidgetLabelFontSize = 15F;
            lblInfoDeviation.Paint += lblInfoDeviation_Paint;
            // 
            // pnlDescription
            // 
            pnlDescription.Controls.Add(btnNext);
            pnlDescription.Controls.Add(lblPage);
            pnlDescription.Controls.Add(btnPrevious);
            pnlDescription.Controls.Add(swLabel2);
            pnlDescription.Controls.Add(swLabel1);
            pnlDescription.Dock = DockStyle.Top;
            pnlDescription.Location = new Point(20, 10);
            pnlDescription.Name = "pnlDescription";
            pnlDescription.Size = new Size(592, 31);
            pnlDescription.TabIndex = 94;
            // 
            // btnNext
            // 
            btnNext.Dock = DockStyle.Left;
            btnNext.FlatStyle = FlatStyle.Flat;
            btnNext.Font = new Font("Segoe UI", 9F);
            btnNext.FontStyle = FontStyle.Regular;
            btnNext.Image = null;
            btnNext.ImageDisabled = null;
            btnNext.Location = new Point(314, 0);
            btnNext.Name = "btnNext";
            btnNext.ShowBorder = false;
            btnNext.Size = new Size(31, 31);
            btnNext.Style = Theming.ThemeStyleOption.StyleOptionOne;
            btnNext.TabIndex = 1;
            btnNext.Tag = "⯈";
            btnNext.UseVisualStyleBackColor = true;
            btnNext.Paint += btnArrow_Paint;
            btnNext.Click += btnNext_Click;
            // 
            // lblPage
            // 
            lblPage.Dock = DockStyle.Left;
            lblPage.FontWeighting = swLabel.FontWeight.Default;
            lblPage.HideInPrivacyMode = false;
            lblPage.LabelType = swLabel.Type.PlainText;
            lblPage.Location = new Point(265, 0);
            lblPage.Name = "lblPage";
            lblPage.PrivacyModeReplacementText = "***";
            lblPage.Size = new Size(49, 31);
            lblPage.TabIndex = 97;
            lblPage.Text = "1 of 4";
            lblPage.TextAlign = ContentAlignment.MiddleCenter;
            lblPage.WidgetLabelFontSize = 15F;
            // 
            // btnPrevious
            // 
            btnPrevious.Dock = DockStyle.Left;
            btnPrevious.FlatStyle = FlatStyle.Flat;
            btnPrevious.Font = new Font("Segoe UI", 9F);
            btnPrevious.FontStyle = FontStyle.Regular;
            btnPrevious.Image = null;
            btnPrevious.ImageDisabled = null;
            btnPrevious.Location = new Point(234, 0);
            btnPrevious.Name = "btnPrevious";
            btnPrevious.ShowBorder = false;
            btnPrevious.Size = new Size(31, 31);
            btnPrevious.Style = Theming.ThemeStyleOption.StyleOptionOne;
            btnPrevious.TabIndex = 2;
            btnPrevious.Tag = "⯇";
            btnPrevious.UseVisualStyleBackColor = true;
            btnPrevious.Paint += btnArrow_Paint;
            btnPrevious.Click += btnPrevious_Click;
            // 
            // swLabel2
            // 
            swLabel2.Dock = DockStyle.Left;
            swLabel2.FontWeighting = swLabel.FontWeight.Bold;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = swLabel.Type.Heading;
            swLabel2.Location = new Point(98, 0);
            swLabel2.Margin = new Padding(0);
            swLabel2.Name = "swLabel2";
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new Size(136, 31);
            swLabel2.TabIndex = 96;
            swLabel2.Text = "SmartTWAP";
            swLabel2.TextAlign = ContentAlignment.MiddleLeft;
            swLabel2.WidgetLabelFontSize = 15F;
            // 
            // swLabel1
            // 
            swLabel1.Dock = DockStyle.Left;
            swLabel1.FontWeighting = swLabel.FontWeight.Default;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = swLabel.Type.Heading;
            swLabel1.Location = new Point(0, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new Size(98, 31);
            swLabel1.TabIndex = 95;
            swLabel1.Text = "Explained:";
            swLabel1.TextAlign = ContentAlignment.MiddleLeft;
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // lblDescription
            // 
            lblDescription.Dock = DockStyle.Top;
            lblDescription.FontWeighting = swLabel.FontWeight.Default;
            lblDescription.HideInPrivacyMode = false;
            lblDescription.LabelType = swLabel.Type.PlainText;
            lblDescription.Location = new Point(20, 41);
            lblDescription.Name = "lblDescription";
            lblDescription.Padding = new Padding(5, 10, 0, 0);
            lblDescription.PrivacyModeReplacementText = "***";
            lblDescription.Size = new Size(592, 69);
            lblDescription.TabIndex = 0;
            lblDescription.Text = "swLabel1";
            lblDescription.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(20, 391);
            panel1.Name = "panel1";
            panel1.Size = new Size(592, 10);
            panel1.TabIndex = 96;
            // 
            // pnlDeviation
            // 
            pnlDeviation.Controls.Add(lblInfoDeviation);
            pnlDeviation.Dock = DockStyle.Bottom;
            pnlDeviation.Location = new Point(20, 447);
            pnlDeviation.Name = "pnlDeviation";
            pnlDeviation.Size = new Size(592, 22);
            pnlDeviation.TabIndex = 97;
            // 
            // frmSmartTWAPHelp
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(632, 513);
            Controls.Add(ucSmarttwapVisual1);
            Controls.Add(panel1);
            Controls.Add(lblInfoTotalTimespan);
            Controls.Add(sldTotalTimespan);
            Controls.Add(pnlDeviation);
            Controls.Add(lblDescription);
            Controls.Add(pnlDescription);
            Controls.Add(sldDeviation);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSmartTWAPHelp";
            Padding = new Padding(20, 10, 20, 20);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Help";
            pnlDescription.ResumeLayout(false);
            pnlDeviation.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
