namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucTimeSlice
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
            this.tpnlTimeSlice = new System.Windows.Forms.TableLayoutPanel();
            this.lblTimeInterval = new Sandwich.CustomControls.swLabel();
            this.lblInfoTimeInterval = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.lblTotalTimespan = new swEditLabel();
            this.lblInfoTimespan = new Sandwich.CustomControls.swInfoLabel();
            this.sldTotalTimespan = new Sandwich.CustomControls.swSlider();
            this.lblInfoNumClips = new Sandwich.CustomControls.swInfoLabel();
            this.lblNumOrders = new swEditLabel();
            this.sldNumOrders = new Sandwich.CustomControls.swSlider();
            this.btnOptions = new Sandwich.CustomControls.swGradientButton();
            this.tpnlOptions = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.lblInfoSizeRandomness = new Sandwich.CustomControls.swInfoLabel();
            this.cmbSizeRandomness = new Sandwich.CustomControls.swDropDownMenu();
            this.nvcPriceLimit = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInfoPriceLimit = new Sandwich.CustomControls.swInfoLabel();
            this.tglPriceLimit = new Sandwich.CustomControls.swToggle();
            this.cmbTimeRandomness = new Sandwich.CustomControls.swDropDownMenu();
            this.lblInfoIntervalRandomness = new Sandwich.CustomControls.swInfoLabel();
            this.cmbOrderType = new Sandwich.CustomControls.swDropDownMenu();
            this.cmbMaxSlippage = new Sandwich.CustomControls.swDropDownMenu();
            this.lblInfoMaxSlippage = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoOrderType = new Sandwich.CustomControls.swInfoLabel();
            this.lblOrderSize = new swEditLabel();
            this.tpnlTimeSlice.SuspendLayout();
            this.tpnlOptions.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlTimeSlice
            // 
            this.tpnlTimeSlice.ColumnCount = 3;
            this.tpnlTimeSlice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tpnlTimeSlice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlTimeSlice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlTimeSlice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlTimeSlice.Controls.Add(this.lblTimeInterval, 2, 5);
            this.tpnlTimeSlice.Controls.Add(this.lblInfoTimeInterval, 0, 5);
            this.tpnlTimeSlice.Controls.Add(this.lblInfoClipSize, 0, 4);
            this.tpnlTimeSlice.Controls.Add(this.lblTotalTimespan, 2, 0);
            this.tpnlTimeSlice.Controls.Add(this.lblInfoTimespan, 0, 0);
            this.tpnlTimeSlice.Controls.Add(this.sldTotalTimespan, 0, 1);
            this.tpnlTimeSlice.Controls.Add(this.lblInfoNumClips, 0, 2);
            this.tpnlTimeSlice.Controls.Add(this.lblNumOrders, 2, 2);
            this.tpnlTimeSlice.Controls.Add(this.sldNumOrders, 0, 3);
            this.tpnlTimeSlice.Controls.Add(this.btnOptions, 0, 6);
            this.tpnlTimeSlice.Controls.Add(this.lblOrderSize, 1, 4);
            this.tpnlTimeSlice.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTimeSlice.Location = new System.Drawing.Point(0, 0);
            this.tpnlTimeSlice.Margin = new System.Windows.Forms.Padding(0);
            this.tpnlTimeSlice.Name = "tpnlTimeSlice";
            this.tpnlTimeSlice.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlTimeSlice.RowCount = 8;
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlTimeSlice.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlTimeSlice.Size = new System.Drawing.Size(334, 204);
            this.tpnlTimeSlice.TabIndex = 3;
            // 
            // lblTimeInterval
            // 
            this.lblTimeInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTimeInterval.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblTimeInterval.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTimeInterval.HideInPrivacyMode = false;
            this.lblTimeInterval.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblTimeInterval.Location = new System.Drawing.Point(128, 140);
            this.lblTimeInterval.Name = "lblTimeInterval";
            this.lblTimeInterval.PrivacyModeReplacementText = "***";
            this.lblTimeInterval.Size = new System.Drawing.Size(183, 30);
            this.lblTimeInterval.TabIndex = 95;
            this.lblTimeInterval.Text = "≈5m";
            this.lblTimeInterval.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblTimeInterval.WidgetLabelFontSize = 15F;
            // 
            // lblInfoTimeInterval
            // 
            this.tpnlTimeSlice.SetColumnSpan(this.lblInfoTimeInterval, 2);
            this.lblInfoTimeInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoTimeInterval.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoTimeInterval.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoTimeInterval.HideInPrivacyMode = false;
            this.lblInfoTimeInterval.InfoText = null;
            this.lblInfoTimeInterval.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoTimeInterval.Location = new System.Drawing.Point(23, 140);
            this.lblInfoTimeInterval.Name = "lblInfoTimeInterval";
            this.lblInfoTimeInterval.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoTimeInterval.PrivacyModeReplacementText = "***";
            this.lblInfoTimeInterval.Size = new System.Drawing.Size(99, 30);
            this.lblInfoTimeInterval.TabIndex = 94;
            this.lblInfoTimeInterval.Text = "Time Interval";
            this.lblInfoTimeInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoTimeInterval.WidgetLabelFontSize = 15F;
            // 
            // lblInfoClipSize
            // 
            this.lblInfoClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoClipSize.HideInPrivacyMode = false;
            this.lblInfoClipSize.InfoText = null;
            this.lblInfoClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoClipSize.Location = new System.Drawing.Point(23, 110);
            this.lblInfoClipSize.Name = "lblInfoClipSize";
            this.lblInfoClipSize.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoClipSize.Size = new System.Drawing.Size(69, 30);
            this.lblInfoClipSize.TabIndex = 90;
            this.lblInfoClipSize.Text = "Clip Size";
            this.lblInfoClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblTotalTimespan
            // 
            this.lblTotalTimespan.AlwaysShowPencil = true;
            this.lblTotalTimespan.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTotalTimespan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalTimespan.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblTotalTimespan.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblTotalTimespan.HideInPrivacyMode = false;
            this.lblTotalTimespan.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblTotalTimespan.Location = new System.Drawing.Point(128, 0);
            this.lblTotalTimespan.Name = "lblTotalTimespan";
            this.lblTotalTimespan.PrivacyModeReplacementText = "***";
            this.lblTotalTimespan.Size = new System.Drawing.Size(183, 25);
            this.lblTotalTimespan.TabIndex = 3;
            this.lblTotalTimespan.Text = "5m";
            this.lblTotalTimespan.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblTotalTimespan.WidgetLabelFontSize = 15F;
            this.lblTotalTimespan.Click += new System.EventHandler(this.lblTotalTimespan_Click);
            // 
            // lblInfoTimespan
            // 
            this.tpnlTimeSlice.SetColumnSpan(this.lblInfoTimespan, 2);
            this.lblInfoTimespan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoTimespan.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoTimespan.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoTimespan.HideInPrivacyMode = false;
            this.lblInfoTimespan.InfoText = null;
            this.lblInfoTimespan.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoTimespan.Location = new System.Drawing.Point(23, 0);
            this.lblInfoTimespan.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.lblInfoTimespan.Name = "lblInfoTimespan";
            this.lblInfoTimespan.PrivacyModeReplacementText = "***";
            this.lblInfoTimespan.Size = new System.Drawing.Size(99, 22);
            this.lblInfoTimespan.TabIndex = 1;
            this.lblInfoTimespan.Text = "Total Timespan";
            this.lblInfoTimespan.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoTimespan.WidgetLabelFontSize = 15F;
            // 
            // sldTotalTimespan
            // 
            this.tpnlTimeSlice.SetColumnSpan(this.sldTotalTimespan, 3);
            this.sldTotalTimespan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldTotalTimespan.FillSlider = true;
            this.sldTotalTimespan.GripDiameter = 12F;
            this.sldTotalTimespan.IncrementSize = 300;
            this.sldTotalTimespan.Location = new System.Drawing.Point(23, 28);
            this.sldTotalTimespan.MaxValue = 43200;
            this.sldTotalTimespan.MinValue = 300;
            this.sldTotalTimespan.Name = "sldTotalTimespan";
            this.sldTotalTimespan.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldTotalTimespan.ShowButtons = true;
            this.sldTotalTimespan.Size = new System.Drawing.Size(288, 24);
            this.sldTotalTimespan.SliderHeight = 4F;
            this.sldTotalTimespan.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldTotalTimespan.TabIndex = 2;
            this.sldTotalTimespan.Value = 300;
            this.sldTotalTimespan.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldTotalTimespan_ValueChanged);
            // 
            // lblInfoNumClips
            // 
            this.tpnlTimeSlice.SetColumnSpan(this.lblInfoNumClips, 2);
            this.lblInfoNumClips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoNumClips.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoNumClips.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoNumClips.HideInPrivacyMode = false;
            this.lblInfoNumClips.InfoText = null;
            this.lblInfoNumClips.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoNumClips.Location = new System.Drawing.Point(23, 55);
            this.lblInfoNumClips.Name = "lblInfoNumClips";
            this.lblInfoNumClips.PrivacyModeReplacementText = "***";
            this.lblInfoNumClips.Size = new System.Drawing.Size(99, 25);
            this.lblInfoNumClips.TabIndex = 85;
            this.lblInfoNumClips.Text = "Number of Clips";
            this.lblInfoNumClips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoNumClips.WidgetLabelFontSize = 15F;
            // 
            // lblNumOrders
            // 
            this.lblNumOrders.AlwaysShowPencil = true;
            this.lblNumOrders.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNumOrders.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblNumOrders.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblNumOrders.HideInPrivacyMode = false;
            this.lblNumOrders.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblNumOrders.Location = new System.Drawing.Point(128, 55);
            this.lblNumOrders.Name = "lblNumOrders";
            this.lblNumOrders.PrivacyModeReplacementText = "***";
            this.lblNumOrders.Size = new System.Drawing.Size(183, 25);
            this.lblNumOrders.TabIndex = 87;
            this.lblNumOrders.Text = "2";
            this.lblNumOrders.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblNumOrders.WidgetLabelFontSize = 15F;
            this.lblNumOrders.Click += new System.EventHandler(this.lblNumOrders_Click);
            // 
            // sldNumOrders
            // 
            this.tpnlTimeSlice.SetColumnSpan(this.sldNumOrders, 3);
            this.sldNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldNumOrders.FillSlider = true;
            this.sldNumOrders.GripDiameter = 12F;
            this.sldNumOrders.IncrementSize = 1;
            this.sldNumOrders.Location = new System.Drawing.Point(23, 83);
            this.sldNumOrders.MaxValue = 100;
            this.sldNumOrders.MinValue = 2;
            this.sldNumOrders.Name = "sldNumOrders";
            this.sldNumOrders.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldNumOrders.ShowButtons = true;
            this.sldNumOrders.Size = new System.Drawing.Size(288, 24);
            this.sldNumOrders.SliderHeight = 4F;
            this.sldNumOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldNumOrders.TabIndex = 89;
            this.sldNumOrders.Value = 2;
            this.sldNumOrders.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldNumOrders_ValueChanged);
            // 
            // btnOptions
            // 
            this.tpnlTimeSlice.SetColumnSpan(this.btnOptions, 3);
            this.btnOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOptions.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOptions.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnOptions.HideableControl = this.tpnlOptions;
            this.btnOptions.Image = null;
            this.btnOptions.ImageDisabled = null;
            this.btnOptions.Location = new System.Drawing.Point(23, 173);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btnOptions.ShowBorder = false;
            this.btnOptions.Size = new System.Drawing.Size(288, 24);
            this.btnOptions.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnOptions.TabIndex = 106;
            this.btnOptions.Text = "Optional Parameters";
            this.btnOptions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // tpnlOptions
            // 
            this.tpnlOptions.ColumnCount = 2;
            this.tpnlOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tpnlOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tpnlOptions.Controls.Add(this.panel3, 0, 5);
            this.tpnlOptions.Controls.Add(this.lblInfoSizeRandomness, 0, 0);
            this.tpnlOptions.Controls.Add(this.cmbSizeRandomness, 1, 0);
            this.tpnlOptions.Controls.Add(this.nvcPriceLimit, 1, 4);
            this.tpnlOptions.Controls.Add(this.panel1, 0, 4);
            this.tpnlOptions.Controls.Add(this.cmbTimeRandomness, 1, 1);
            this.tpnlOptions.Controls.Add(this.lblInfoIntervalRandomness, 0, 1);
            this.tpnlOptions.Controls.Add(this.cmbOrderType, 1, 2);
            this.tpnlOptions.Controls.Add(this.cmbMaxSlippage, 1, 3);
            this.tpnlOptions.Controls.Add(this.lblInfoMaxSlippage, 0, 3);
            this.tpnlOptions.Controls.Add(this.lblInfoOrderType, 0, 2);
            this.tpnlOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlOptions.Location = new System.Drawing.Point(0, 204);
            this.tpnlOptions.Name = "tpnlOptions";
            this.tpnlOptions.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlOptions.RowCount = 7;
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlOptions.Size = new System.Drawing.Size(334, 192);
            this.tpnlOptions.TabIndex = 106;
            this.tpnlOptions.Visible = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblReduceOnly);
            this.panel3.Controls.Add(this.tglReduceOnly);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(23, 158);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(155, 24);
            this.panel3.TabIndex = 129;
            // 
            // lblReduceOnly
            // 
            this.lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblReduceOnly.HideInPrivacyMode = false;
            this.lblReduceOnly.InfoText = null;
            this.lblReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            this.lblReduceOnly.Name = "lblReduceOnly";
            this.lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblReduceOnly.PrivacyModeReplacementText = "***";
            this.lblReduceOnly.Size = new System.Drawing.Size(117, 24);
            this.lblReduceOnly.TabIndex = 80;
            this.lblReduceOnly.Text = "Reduce Only";
            this.lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            this.tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglReduceOnly.Checked = false;
            this.tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglReduceOnly.Location = new System.Drawing.Point(117, 0);
            this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            this.tglReduceOnly.TabIndex = 117;
            this.tglReduceOnly.Text = null;
            // 
            // lblInfoSizeRandomness
            // 
            this.lblInfoSizeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoSizeRandomness.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoSizeRandomness.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoSizeRandomness.HideInPrivacyMode = false;
            this.lblInfoSizeRandomness.InfoText = null;
            this.lblInfoSizeRandomness.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoSizeRandomness.Location = new System.Drawing.Point(23, 0);
            this.lblInfoSizeRandomness.Name = "lblInfoSizeRandomness";
            this.lblInfoSizeRandomness.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoSizeRandomness.PrivacyModeReplacementText = "***";
            this.lblInfoSizeRandomness.Size = new System.Drawing.Size(155, 30);
            this.lblInfoSizeRandomness.TabIndex = 93;
            this.lblInfoSizeRandomness.Text = "Size Randomness";
            this.lblInfoSizeRandomness.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoSizeRandomness.WidgetLabelFontSize = 15F;
            // 
            // cmbSizeRandomness
            // 
            this.cmbSizeRandomness.AllowEmptyDropDownOpen = false;
            this.cmbSizeRandomness.AllowSingleItemDrop = true;
            this.cmbSizeRandomness.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbSizeRandomness.DisplayMember = null;
            this.cmbSizeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbSizeRandomness.DropDownOpen = false;
            this.cmbSizeRandomness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbSizeRandomness.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.cmbSizeRandomness.HasSubItems = false;
            this.cmbSizeRandomness.HighlightSelectedItem = true;
            this.cmbSizeRandomness.IsError = false;
            this.cmbSizeRandomness.IsSelected = false;
            this.cmbSizeRandomness.Location = new System.Drawing.Point(185, 3);
            this.cmbSizeRandomness.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbSizeRandomness.Name = "cmbSizeRandomness";
            this.cmbSizeRandomness.Renderer = null;
            this.cmbSizeRandomness.SelectedItem = null;
            this.cmbSizeRandomness.Size = new System.Drawing.Size(125, 24);
            this.cmbSizeRandomness.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbSizeRandomness.TabIndex = 97;
            this.cmbSizeRandomness.UseVisualStyleBackColor = false;
            // 
            // nvcPriceLimit
            // 
            this.nvcPriceLimit.AllowZeroValue = false;
            this.nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
            this.nvcPriceLimit.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcPriceLimit.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcPriceLimit.Enabled = false;
            this.nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcPriceLimit.HideOnMouseClickOffControl = false;
            this.nvcPriceLimit.HighlightCurrency = false;
            this.nvcPriceLimit.HighlightOnFocus = true;
            this.nvcPriceLimit.IncrementDecrementWidth = 20;
            this.nvcPriceLimit.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcPriceLimit.IsApproxomateValue = false;
            this.nvcPriceLimit.IsDefaultQuantityUnit = false;
            this.nvcPriceLimit.IsEditData = false;
            this.nvcPriceLimit.Location = new System.Drawing.Point(185, 123);
            this.nvcPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcPriceLimit.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcPriceLimit.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.Name = "nvcPriceLimit";
            this.nvcPriceLimit.Padding = new System.Windows.Forms.Padding(1);
            this.nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcPriceLimit.SelectedCurrency = null;
            this.nvcPriceLimit.ShowAcceptButton = false;
            this.nvcPriceLimit.ShowIncrementButtons = true;
            this.nvcPriceLimit.Size = new System.Drawing.Size(125, 29);
            this.nvcPriceLimit.TabIndex = 103;
            this.nvcPriceLimit.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcPriceLimit.ValidateOnValueChange = false;
            this.nvcPriceLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            this.nvcPriceLimit.NumericValueType = MITEVEX.Models.EngineModels.NumericValueType.Price;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblInfoPriceLimit);
            this.panel1.Controls.Add(this.tglPriceLimit);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(23, 123);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(155, 29);
            this.panel1.TabIndex = 102;
            // 
            // lblInfoPriceLimit
            // 
            this.lblInfoPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPriceLimit.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoPriceLimit.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoPriceLimit.HideInPrivacyMode = false;
            this.lblInfoPriceLimit.InfoText = null;
            this.lblInfoPriceLimit.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoPriceLimit.Location = new System.Drawing.Point(0, 0);
            this.lblInfoPriceLimit.Name = "lblInfoPriceLimit";
            this.lblInfoPriceLimit.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoPriceLimit.PrivacyModeReplacementText = "***";
            this.lblInfoPriceLimit.Size = new System.Drawing.Size(117, 29);
            this.lblInfoPriceLimit.TabIndex = 80;
            this.lblInfoPriceLimit.Text = "Price Limit";
            this.lblInfoPriceLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoPriceLimit.WidgetLabelFontSize = 15F;
            // 
            // tglPriceLimit
            // 
            this.tglPriceLimit.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglPriceLimit.Checked = false;
            this.tglPriceLimit.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglPriceLimit.Location = new System.Drawing.Point(117, 0);
            this.tglPriceLimit.Name = "tglPriceLimit";
            this.tglPriceLimit.Size = new System.Drawing.Size(38, 29);
            this.tglPriceLimit.TabIndex = 81;
            this.tglPriceLimit.Text = null;
            this.tglPriceLimit.CheckedChanged += new System.EventHandler(this.tglPriceLimit_CheckedChanged);
            // 
            // cmbTimeRandomness
            // 
            this.cmbTimeRandomness.AllowEmptyDropDownOpen = false;
            this.cmbTimeRandomness.AllowSingleItemDrop = true;
            this.cmbTimeRandomness.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbTimeRandomness.DisplayMember = null;
            this.cmbTimeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbTimeRandomness.DropDownOpen = false;
            this.cmbTimeRandomness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbTimeRandomness.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.cmbTimeRandomness.HasSubItems = false;
            this.cmbTimeRandomness.HighlightSelectedItem = true;
            this.cmbTimeRandomness.IsError = false;
            this.cmbTimeRandomness.IsSelected = false;
            this.cmbTimeRandomness.Location = new System.Drawing.Point(185, 33);
            this.cmbTimeRandomness.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbTimeRandomness.Name = "cmbTimeRandomness";
            this.cmbTimeRandomness.Renderer = null;
            this.cmbTimeRandomness.SelectedItem = null;
            this.cmbTimeRandomness.Size = new System.Drawing.Size(125, 24);
            this.cmbTimeRandomness.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbTimeRandomness.TabIndex = 99;
            this.cmbTimeRandomness.UseVisualStyleBackColor = false;
            // 
            // lblInfoIntervalRandomness
            // 
            this.lblInfoIntervalRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoIntervalRandomness.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoIntervalRandomness.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoIntervalRandomness.HideInPrivacyMode = false;
            this.lblInfoIntervalRandomness.InfoText = null;
            this.lblInfoIntervalRandomness.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoIntervalRandomness.Location = new System.Drawing.Point(23, 30);
            this.lblInfoIntervalRandomness.Name = "lblInfoIntervalRandomness";
            this.lblInfoIntervalRandomness.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoIntervalRandomness.PrivacyModeReplacementText = "***";
            this.lblInfoIntervalRandomness.Size = new System.Drawing.Size(155, 30);
            this.lblInfoIntervalRandomness.TabIndex = 98;
            this.lblInfoIntervalRandomness.Text = "Interval Randomness";
            this.lblInfoIntervalRandomness.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoIntervalRandomness.WidgetLabelFontSize = 15F;
            // 
            // cmbOrderType
            // 
            this.cmbOrderType.AllowEmptyDropDownOpen = false;
            this.cmbOrderType.AllowSingleItemDrop = true;
            this.cmbOrderType.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbOrderType.DisplayMember = null;
            this.cmbOrderType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbOrderType.DropDownOpen = false;
            this.cmbOrderType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbOrderType.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.cmbOrderType.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.cmbOrderType.HasSubItems = false;
            this.cmbOrderType.HighlightSelectedItem = true;
            this.cmbOrderType.IsError = false;
            this.cmbOrderType.IsSelected = false;
            this.cmbOrderType.Location = new System.Drawing.Point(185, 63);
            this.cmbOrderType.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbOrderType.Name = "cmbOrderType";
            this.cmbOrderType.Renderer = null;
            this.cmbOrderType.SelectedItem = null;
            this.cmbOrderType.Size = new System.Drawing.Size(125, 24);
            this.cmbOrderType.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbOrderType.TabIndex = 83;
            this.cmbOrderType.UseVisualStyleBackColor = false;
            this.cmbOrderType.SelectedItemChanged += new System.EventHandler(this.cmbOrderType_SelectedItemChanged);
            // 
            // cmbMaxSlippage
            // 
            this.cmbMaxSlippage.AllowEmptyDropDownOpen = false;
            this.cmbMaxSlippage.AllowSingleItemDrop = true;
            this.cmbMaxSlippage.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbMaxSlippage.DisplayMember = null;
            this.cmbMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbMaxSlippage.DropDownOpen = false;
            this.cmbMaxSlippage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbMaxSlippage.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.cmbMaxSlippage.HasSubItems = false;
            this.cmbMaxSlippage.HighlightSelectedItem = true;
            this.cmbMaxSlippage.IsError = false;
            this.cmbMaxSlippage.IsSelected = false;
            this.cmbMaxSlippage.Location = new System.Drawing.Point(185, 93);
            this.cmbMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbMaxSlippage.Name = "cmbMaxSlippage";
            this.cmbMaxSlippage.Renderer = null;
            this.cmbMaxSlippage.SelectedItem = null;
            this.cmbMaxSlippage.Size = new System.Drawing.Size(125, 24);
            this.cmbMaxSlippage.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbMaxSlippage.TabIndex = 84;
            this.cmbMaxSlippage.UseVisualStyleBackColor = false;
            // 
            // lblInfoMaxSlippage
            // 
            this.lblInfoMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMaxSlippage.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoMaxSlippage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoMaxSlippage.HideInPrivacyMode = false;
            this.lblInfoMaxSlippage.InfoText = null;
            this.lblInfoMaxSlippage.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoMaxSlippage.Location = new System.Drawing.Point(23, 90);
            this.lblInfoMaxSlippage.Name = "lblInfoMaxSlippage";
            this.lblInfoMaxSlippage.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoMaxSlippage.PrivacyModeReplacementText = "***";
            this.lblInfoMaxSlippage.Size = new System.Drawing.Size(155, 30);
            this.lblInfoMaxSlippage.TabIndex = 80;
            this.lblInfoMaxSlippage.Text = "Max Slippage";
            this.lblInfoMaxSlippage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMaxSlippage.WidgetLabelFontSize = 15F;
            // 
            // lblInfoOrderType
            // 
            this.lblInfoOrderType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoOrderType.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoOrderType.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoOrderType.HideInPrivacyMode = false;
            this.lblInfoOrderType.InfoText = null;
            this.lblInfoOrderType.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoOrderType.Location = new System.Drawing.Point(23, 60);
            this.lblInfoOrderType.Name = "lblInfoOrderType";
            this.lblInfoOrderType.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoOrderType.PrivacyModeReplacementText = "***";
            this.lblInfoOrderType.Size = new System.Drawing.Size(155, 30);
            this.lblInfoOrderType.TabIndex = 79;
            this.lblInfoOrderType.Text = "Order Type";
            this.lblInfoOrderType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoOrderType.WidgetLabelFontSize = 15F;
            // 
            // lblOrderSize
            // 
            this.lblOrderSize.AlwaysShowPencil = true;
            this.tpnlTimeSlice.SetColumnSpan(this.lblOrderSize, 2);
            this.lblOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblOrderSize.HideInPrivacyMode = false;
            this.lblOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblOrderSize.Location = new System.Drawing.Point(98, 110);
            this.lblOrderSize.Name = "lblOrderSize";
            this.lblOrderSize.PrivacyModeReplacementText = "***";
            this.lblOrderSize.Size = new System.Drawing.Size(213, 30);
            this.lblOrderSize.TabIndex = 105;
            this.lblOrderSize.Text = "≈0USD";
            this.lblOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOrderSize.WidgetLabelFontSize = 15F;
            this.lblOrderSize.Click += new System.EventHandler(this.lblOrderSize_Click);
            // 
            // ucTimeSlice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlOptions);
            this.Controls.Add(this.tpnlTimeSlice);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "ucTimeSlice";
            this.Size = new System.Drawing.Size(334, 399);
            this.tpnlTimeSlice.ResumeLayout(false);
            this.tpnlOptions.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tpnlTimeSlice;
        private swEditLabel lblTotalTimespan;
        private Sandwich.CustomControls.swInfoLabel lblInfoTimespan;
        private Sandwich.CustomControls.swInfoLabel lblInfoOrderType;
        private Sandwich.CustomControls.swInfoLabel lblInfoMaxSlippage;
        private Sandwich.CustomControls.swDropDownMenu cmbOrderType;
        private Sandwich.CustomControls.swDropDownMenu cmbMaxSlippage;
        private Sandwich.CustomControls.swInfoLabel lblInfoNumClips;
        private swEditLabel lblNumOrders;
        private Sandwich.CustomControls.swSlider sldNumOrders;
        private Sandwich.CustomControls.swInfoLabel lblInfoClipSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoSizeRandomness;
        private Sandwich.CustomControls.swInfoLabel lblInfoTimeInterval;
        private Sandwich.CustomControls.swLabel lblTimeInterval;
        private Sandwich.CustomControls.swDropDownMenu cmbSizeRandomness;
        private Sandwich.CustomControls.swInfoLabel lblInfoIntervalRandomness;
        private Sandwich.CustomControls.swDropDownMenu cmbTimeRandomness;
        private System.Windows.Forms.Panel panel1;
        private Sandwich.CustomControls.swInfoLabel lblInfoPriceLimit;
        private Sandwich.CustomControls.swToggle tglPriceLimit;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcPriceLimit;
        private swEditLabel lblOrderSize;
        private Sandwich.CustomControls.swSlider sldTotalTimespan;
        private System.Windows.Forms.TableLayoutPanel tpnlOptions;
        private Sandwich.CustomControls.swGradientButton btnOptions;
        private System.Windows.Forms.Panel panel3;
        private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
        private Sandwich.CustomControls.swToggle tglReduceOnly;
    }
}
