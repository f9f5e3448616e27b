namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucHeaderPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucHeaderPanel));
            btnInstrumentSelection = new Button();
            btnAccountSelection = new Button();
            btnSettings = new Sandwich.CustomControls.swButton();
            lblLastPrice = new lblHeaderControl();
            lbl24HChange = new lblHeaderControl();
            lbl24HVolume = new lblHeaderControl();
            lblOpenInterest = new lblHeaderControl();
            lblFundingRate = new lblHeaderControl();
            btnLockWidgets = new Sandwich.CustomControls.swButton();
            btnNewDMA = new Sandwich.CustomControls.swButton();
            btnLayout = new Sandwich.CustomControls.swButton();
            lbl24hHigh = new lblHeaderControl();
            lbl24hLow = new lblHeaderControl();
            swButton1 = new Sandwich.CustomControls.swButton();
            SuspendLayout();
            // 
            // btnInstrumentSelection
            // 
            btnInstrumentSelection.BackgroundImageLayout = ImageLayout.Zoom;
            btnInstrumentSelection.Dock = DockStyle.Left;
            btnInstrumentSelection.FlatAppearance.BorderSize = 0;
            btnInstrumentSelection.FlatStyle = FlatStyle.Flat;
            btnInstrumentSelection.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point);
            btnInstrumentSelection.ImageAlign = ContentAlignment.MiddleLeft;
            btnInstrumentSelection.Location = new Point(0, 0);
            btnInstrumentSelection.Margin = new Padding(4, 3, 4, 3);
            btnInstrumentSelection.Name = "btnInstrumentSelection";
            btnInstrumentSelection.Size = new Size(136, 64);
            btnInstrumentSelection.TabIndex = 0;
            btnInstrumentSelection.Tag = "";
            btnInstrumentSelection.Text = "Instruments Button";
            btnInstrumentSelection.UseVisualStyleBackColor = true;
            // 
            // btnAccountSelection
            // 
            btnAccountSelection.AutoEllipsis = true;
            btnAccountSelection.BackgroundImageLayout = ImageLayout.None;
            btnAccountSelection.Dock = DockStyle.Right;
            btnAccountSelection.FlatAppearance.BorderSize = 0;
            btnAccountSelection.FlatStyle = FlatStyle.Flat;
            btnAccountSelection.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point);
            btnAccountSelection.Image = Sandwich.Properties.Resources.Binance;
            btnAccountSelection.ImageAlign = ContentAlignment.MiddleLeft;
            btnAccountSelection.Location = new Point(975, 0);
            btnAccountSelection.Margin = new Padding(4, 3, 4, 3);
            btnAccountSelection.MinimumSize = new Size(175, 0);
            btnAccountSelection.Name = "btnAccountSelection";
            btnAccountSelection.Padding = new Padding(12, 0, 0, 0);
            btnAccountSelection.Size = new Size(306, 64);
            btnAccountSelection.TabIndex = 8;
            btnAccountSelection.Tag = "";
            btnAccountSelection.UseVisualStyleBackColor = true;
            // 
            // btnSettings
            // 
            btnSettings.Dock = DockStyle.Right;
            btnSettings.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnSettings.FlatAppearance.BorderSize = 0;
            btnSettings.FlatStyle = FlatStyle.Flat;
            btnSettings.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnSettings.FontStyle = FontStyle.Regular;
            btnSettings.Image = (Image)resources.GetObject("btnSettings.Image");
            btnSettings.ImageDisabled = (Image)resources.GetObject("btnSettings.ImageDisabled");
            btnSettings.Location = new Point(1281, 0);
            btnSettings.Margin = new Padding(4, 3, 4, 3);
            btnSettings.Name = "btnSettings";
            btnSettings.ShowBorder = false;
            btnSettings.Size = new Size(40, 64);
            btnSettings.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnSettings.TabIndex = 10;
            btnSettings.UseVisualStyleBackColor = true;
            btnSettings.Click += btnSettings_Click;
            // 
            // lblLastPrice
            // 
            lblLastPrice.Dock = DockStyle.Left;
            lblLastPrice.HasSecondaryText = false;
            lblLastPrice.Heading = "LAST PRICE";
            lblLastPrice.Location = new Point(136, 0);
            lblLastPrice.Name = "lblLastPrice";
            lblLastPrice.SecondaryHeading = "";
            lblLastPrice.SecondaryValue = "";
            lblLastPrice.SecondaryValueColor = Color.Empty;
            lblLastPrice.Size = new Size(83, 64);
            lblLastPrice.TabIndex = 11;
            lblLastPrice.Text = "lblHeaderControl1";
            lblLastPrice.Value = "";
            lblLastPrice.ValueColor = Color.Empty;
            // 
            // lbl24HChange
            // 
            lbl24HChange.Dock = DockStyle.Left;
            lbl24HChange.HasSecondaryText = false;
            lbl24HChange.Heading = "24H CHANGE";
            lbl24HChange.Location = new Point(219, 0);
            lbl24HChange.Name = "lbl24HChange";
            lbl24HChange.SecondaryHeading = "";
            lbl24HChange.SecondaryValue = "";
            lbl24HChange.SecondaryValueColor = Color.Empty;
            lbl24HChange.Size = new Size(94, 64);
            lbl24HChange.TabIndex = 12;
            lbl24HChange.Text = "lblHeaderControl1";
            lbl24HChange.Value = "";
            lbl24HChange.ValueColor = Color.Empty;
            // 
            // lbl24HVolume
            // 
            lbl24HVolume.Dock = DockStyle.Left;
            lbl24HVolume.HasSecondaryText = true;
            lbl24HVolume.Heading = "24H VOLUME";
            lbl24HVolume.Location = new Point(465, 0);
            lbl24HVolume.Name = "lbl24HVolume";
            lbl24HVolume.SecondaryHeading = "24H VOLUME";
            lbl24HVolume.SecondaryValue = "";
            lbl24HVolume.SecondaryValueColor = Color.Empty;
            lbl24HVolume.Size = new Size(95, 64);
            lbl24HVolume.TabIndex = 13;
            lbl24HVolume.Text = "lblHeaderControl2";
            lbl24HVolume.Value = "";
            lbl24HVolume.ValueColor = Color.Empty;
            // 
            // lblOpenInterest
            // 
            lblOpenInterest.Dock = DockStyle.Left;
            lblOpenInterest.HasSecondaryText = true;
            lblOpenInterest.Heading = "OPEN INTEREST";
            lblOpenInterest.Location = new Point(560, 0);
            lblOpenInterest.Name = "lblOpenInterest";
            lblOpenInterest.SecondaryHeading = "OPEN INTEREST";
            lblOpenInterest.SecondaryValue = "";
            lblOpenInterest.SecondaryValueColor = Color.Empty;
            lblOpenInterest.Size = new Size(107, 64);
            lblOpenInterest.TabIndex = 14;
            lblOpenInterest.Text = "lblHeaderControl3";
            lblOpenInterest.Value = "";
            lblOpenInterest.ValueColor = Color.Empty;
            // 
            // lblFundingRate
            // 
            lblFundingRate.Dock = DockStyle.Left;
            lblFundingRate.HasSecondaryText = false;
            lblFundingRate.Heading = "FUNDING RATE";
            lblFundingRate.Location = new Point(667, 0);
            lblFundingRate.Name = "lblFundingRate";
            lblFundingRate.SecondaryHeading = "FUNDING APR";
            lblFundingRate.SecondaryValue = "";
            lblFundingRate.SecondaryValueColor = Color.Empty;
            lblFundingRate.Size = new Size(104, 64);
            lblFundingRate.TabIndex = 15;
            lblFundingRate.Text = "lblHeaderControl4";
            lblFundingRate.Value = "";
            lblFundingRate.ValueColor = Color.Empty;
            // 
            // btnLockWidgets
            // 
            btnLockWidgets.Dock = DockStyle.Right;
            btnLockWidgets.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnLockWidgets.FlatAppearance.BorderSize = 0;
            btnLockWidgets.FlatStyle = FlatStyle.Flat;
            btnLockWidgets.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnLockWidgets.FontStyle = FontStyle.Regular;
            btnLockWidgets.Image = (Image)resources.GetObject("btnLockWidgets.Image");
            btnLockWidgets.ImageDisabled = (Image)resources.GetObject("btnLockWidgets.ImageDisabled");
            btnLockWidgets.Location = new Point(1361, 0);
            btnLockWidgets.Margin = new Padding(4, 3, 4, 3);
            btnLockWidgets.Name = "btnLockWidgets";
            btnLockWidgets.ShowBorder = false;
            btnLockWidgets.Size = new Size(40, 64);
            btnLockWidgets.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnLockWidgets.TabIndex = 16;
            btnLockWidgets.UseVisualStyleBackColor = true;
            btnLockWidgets.Visible = false;
            btnLockWidgets.Click += btnLockWidgets_Click;
            // 
            // btnNewDMA
            // 
            btnNewDMA.Dock = DockStyle.Right;
            btnNewDMA.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnNewDMA.FlatAppearance.BorderSize = 0;
            btnNewDMA.FlatStyle = FlatStyle.Flat;
            btnNewDMA.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnNewDMA.FontStyle = FontStyle.Regular;
            btnNewDMA.Image = (Image)resources.GetObject("btnNewDMA.Image");
            btnNewDMA.ImageDisabled = (Image)resources.GetObject("btnNewDMA.ImageDisabled");
            btnNewDMA.Location = new Point(1401, 0);
            btnNewDMA.Margin = new Padding(4, 3, 4, 3);
            btnNewDMA.Name = "btnNewDMA";
            btnNewDMA.ShowBorder = false;
            btnNewDMA.Size = new Size(40, 64);
            btnNewDMA.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnNewDMA.TabIndex = 17;
            btnNewDMA.UseVisualStyleBackColor = true;
            btnNewDMA.Click += btnNewDMA_Click;
            // 
            // btnLayout
            // 
            btnLayout.Dock = DockStyle.Right;
            btnLayout.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnLayout.FlatAppearance.BorderSize = 0;
            btnLayout.FlatStyle = FlatStyle.Flat;
            btnLayout.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnLayout.FontStyle = FontStyle.Regular;
            btnLayout.Image = (Image)resources.GetObject("btnLayout.Image");
            btnLayout.ImageDisabled = (Image)resources.GetObject("btnLayout.ImageDisabled");
            btnLayout.Location = new Point(1321, 0);
            btnLayout.Margin = new Padding(4, 3, 4, 3);
            btnLayout.Name = "btnLayout";
            btnLayout.ShowBorder = false;
            btnLayout.Size = new Size(40, 64);
            btnLayout.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnLayout.TabIndex = 18;
            btnLayout.UseVisualStyleBackColor = true;
            btnLayout.Click += btnLayout_Click;
            // 
            // lbl24hHigh
            // 
            lbl24hHigh.Dock = DockStyle.Left;
            lbl24hHigh.HasSecondaryText = false;
            lbl24hHigh.Heading = "24H HIGH";
            lbl24hHigh.Location = new Point(313, 0);
            lbl24hHigh.Name = "lbl24hHigh";
            lbl24hHigh.SecondaryHeading = "";
            lbl24hHigh.SecondaryValue = "";
            lbl24hHigh.SecondaryValueColor = Color.Empty;
            lbl24hHigh.Size = new Size(77, 64);
            lbl24hHigh.TabIndex = 19;
            lbl24hHigh.Text = "lblHeaderControl1";
            lbl24hHigh.Value = "";
            lbl24hHigh.ValueColor = Color.Empty;
            // 
            // lbl24hLow
            // 
            lbl24hLow.Dock = DockStyle.Left;
            lbl24hLow.HasSecondaryText = false;
            lbl24hLow.Heading = "24H LOW";
            lbl24hLow.Location = new Point(390, 0);
            lbl24hLow.Name = "lbl24hLow";
            lbl24hLow.SecondaryHeading = "";
            lbl24hLow.SecondaryValue = "";
            lbl24hLow.SecondaryValueColor = Color.Empty;
            lbl24hLow.Size = new Size(75, 64);
            lbl24hLow.TabIndex = 20;
            lbl24hLow.Text = "lblHeaderControl2";
            lbl24hLow.Value = "";
            lbl24hLow.ValueColor = Color.Empty;
            // 
            // swButton1
            // 
            swButton1.Dock = DockStyle.Right;
            swButton1.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            swButton1.FlatAppearance.BorderSize = 0;
            swButton1.FlatStyle = FlatStyle.Flat;
            swButton1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            swButton1.FontStyle = FontStyle.Regular;
            swButton1.Image = Sandwich.Properties.Resources.Refresh;
            swButton1.ImageDisabled = (Image)resources.GetObject("swButton1.ImageDisabled");
            swButton1.Location = new Point(1441, 0);
            swButton1.Margin = new Padding(4, 3, 4, 3);
            swButton1.Name = "swButton1";
            swButton1.ShowBorder = false;
            swButton1.Size = new Size(40, 64);
            swButton1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            swButton1.TabIndex = 21;
            swButton1.UseVisualStyleBackColor = true;
            swButton1.Click += swButton1_Click;
            // 
            // ucHeaderPanel
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnAccountSelection);
            Controls.Add(btnSettings);
            Controls.Add(btnLayout);
            Controls.Add(btnLockWidgets);
            Controls.Add(btnNewDMA);
            Controls.Add(lblFundingRate);
            Controls.Add(lblOpenInterest);
            Controls.Add(lbl24HVolume);
            Controls.Add(lbl24hLow);
            Controls.Add(lbl24hHigh);
            Controls.Add(lbl24HChange);
            Controls.Add(lblLastPrice);
            Controls.Add(btnInstrumentSelection);
            Controls.Add(swButton1);
            Name = "ucHeaderPanel";
            Padding = new Padding(0, 0, 0, 1);
            Size = new Size(1481, 65);
            Paint += ucHeaderPanel_Paint;
            ResumeLayout(false);
        }

        private Button btnInstrumentSelection;
        private Button btnAccountSelection;
        private Sandwich.CustomControls.swButton btnSettings;
        private lblHeaderControl lblLastPrice;
        private lblHeaderControl lbl24HChange;
        private lblHeaderControl lbl24HVolume;
        private lblHeaderControl lblOpenInterest;
        private lblHeaderControl lblFundingRate;
        private Sandwich.CustomControls.swButton btnLockWidgets;
        private Sandwich.CustomControls.swButton btnNewDMA;
        private Sandwich.CustomControls.swButton btnLayout;
        private lblHeaderControl lbl24hHigh;
        private lblHeaderControl lbl24hLow;
        private Sandwich.CustomControls.swButton swButton1;
    }
}
