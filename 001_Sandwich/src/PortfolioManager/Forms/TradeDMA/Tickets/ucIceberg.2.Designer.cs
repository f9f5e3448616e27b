namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucIceberg
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucPriceInput1 = new ucPriceInput();
            this.tpnlIceberg = new System.Windows.Forms.TableLayoutPanel();
            this.lblOrderSize = new swEditLabel();
            this.lblInfoClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoNumClips = new Sandwich.CustomControls.swInfoLabel();
            this.lblNumberOfClips = new swEditLabel();
            this.lblInfoSizeRandomness = new Sandwich.CustomControls.swInfoLabel();
            this.cmbSizeRandomness = new Sandwich.CustomControls.swDropDownMenu();
            this.ucIcebergVisual1 = new ucIcebergVisual();
            this.sldNumOrders = new Sandwich.CustomControls.swSlider();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.tpnlIceberg.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucPriceInput1
            // 
            this.ucPriceInput1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucPriceInput1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucPriceInput1.HeaderText = "Limit Price";
            this.ucPriceInput1.HeaderTextVisible = true;
            this.ucPriceInput1.Location = new System.Drawing.Point(0, 0);
            this.ucPriceInput1.Name = "ucPriceInput1";
            this.ucPriceInput1.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.ucPriceInput1.Price = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucPriceInput1.ShowTimeInForce = false;
            this.ucPriceInput1.Size = new System.Drawing.Size(334, 62);
            this.ucPriceInput1.TabIndex = 4;
            this.ucPriceInput1.PriceChanged += new System.EventHandler(this.ucPriceInput1_PriceChanged);
            // 
            // tpnlIceberg
            // 
            this.tpnlIceberg.ColumnCount = 4;
            this.tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlIceberg.Controls.Add(this.panel3, 0, 4);
            this.tpnlIceberg.Controls.Add(this.lblOrderSize, 1, 2);
            this.tpnlIceberg.Controls.Add(this.lblInfoClipSize, 0, 2);
            this.tpnlIceberg.Controls.Add(this.lblInfoNumClips, 0, 0);
            this.tpnlIceberg.Controls.Add(this.lblNumberOfClips, 2, 0);
            this.tpnlIceberg.Controls.Add(this.lblInfoSizeRandomness, 0, 3);
            this.tpnlIceberg.Controls.Add(this.cmbSizeRandomness, 3, 3);
            this.tpnlIceberg.Controls.Add(this.ucIcebergVisual1, 0, 5);
            this.tpnlIceberg.Controls.Add(this.sldNumOrders, 0, 1);
            this.tpnlIceberg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlIceberg.Location = new System.Drawing.Point(0, 62);
            this.tpnlIceberg.Name = "tpnlIceberg";
            this.tpnlIceberg.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlIceberg.RowCount = 6;
            this.tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlIceberg.Size = new System.Drawing.Size(334, 282);
            this.tpnlIceberg.TabIndex = 8;
            // 
            // lblOrderSize
            // 
            this.lblOrderSize.AlwaysShowPencil = true;
            this.tpnlIceberg.SetColumnSpan(this.lblOrderSize, 3);
            this.lblOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblOrderSize.HideInPrivacyMode = false;
            this.lblOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblOrderSize.Location = new System.Drawing.Point(98, 55);
            this.lblOrderSize.Name = "lblOrderSize";
            this.lblOrderSize.PrivacyModeReplacementText = "***";
            this.lblOrderSize.Size = new System.Drawing.Size(213, 30);
            this.lblOrderSize.TabIndex = 105;
            this.lblOrderSize.Text = "≈0USD";
            this.lblOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOrderSize.WidgetLabelFontSize = 15F;
            this.lblOrderSize.Click += new System.EventHandler(this.lblOrderSize_Click);
            // 
            // lblInfoClipSize
            // 
            this.lblInfoClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoClipSize.HideInPrivacyMode = false;
            this.lblInfoClipSize.InfoText = null;
            this.lblInfoClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoClipSize.Location = new System.Drawing.Point(23, 55);
            this.lblInfoClipSize.Name = "lblInfoClipSize";
            this.lblInfoClipSize.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoClipSize.Size = new System.Drawing.Size(69, 30);
            this.lblInfoClipSize.TabIndex = 90;
            this.lblInfoClipSize.Text = "Clip Size";
            this.lblInfoClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoNumClips
            // 
            this.tpnlIceberg.SetColumnSpan(this.lblInfoNumClips, 2);
            this.lblInfoNumClips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoNumClips.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoNumClips.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoNumClips.HideInPrivacyMode = false;
            this.lblInfoNumClips.InfoText = null;
            this.lblInfoNumClips.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoNumClips.Location = new System.Drawing.Point(23, 0);
            this.lblInfoNumClips.Name = "lblInfoNumClips";
            this.lblInfoNumClips.PrivacyModeReplacementText = "***";
            this.lblInfoNumClips.Size = new System.Drawing.Size(99, 25);
            this.lblInfoNumClips.TabIndex = 85;
            this.lblInfoNumClips.Text = "Number of Clips";
            this.lblInfoNumClips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoNumClips.WidgetLabelFontSize = 15F;
            // 
            // lblNumberOfClips
            // 
            this.lblNumberOfClips.AlwaysShowPencil = true;
            this.tpnlIceberg.SetColumnSpan(this.lblNumberOfClips, 2);
            this.lblNumberOfClips.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblNumberOfClips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNumberOfClips.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblNumberOfClips.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblNumberOfClips.HideInPrivacyMode = false;
            this.lblNumberOfClips.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblNumberOfClips.Location = new System.Drawing.Point(128, 0);
            this.lblNumberOfClips.Name = "lblNumberOfClips";
            this.lblNumberOfClips.PrivacyModeReplacementText = "***";
            this.lblNumberOfClips.Size = new System.Drawing.Size(183, 25);
            this.lblNumberOfClips.TabIndex = 87;
            this.lblNumberOfClips.Text = "2";
            this.lblNumberOfClips.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblNumberOfClips.WidgetLabelFontSize = 15F;
            this.lblNumberOfClips.Click += new System.EventHandler(this.lblNumberOfClips_Click);
            // 
            // lblInfoSizeRandomness
            // 
            this.tpnlIceberg.SetColumnSpan(this.lblInfoSizeRandomness, 3);
            this.lblInfoSizeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoSizeRandomness.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoSizeRandomness.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoSizeRandomness.HideInPrivacyMode = false;
            this.lblInfoSizeRandomness.InfoText = null;
            this.lblInfoSizeRandomness.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoSizeRandomness.Location = new System.Drawing.Point(23, 85);
            this.lblInfoSizeRandomness.Name = "lblInfoSizeRandomness";
            this.lblInfoSizeRandomness.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoSizeRandomness.PrivacyModeReplacementText = "***";
            this.lblInfoSizeRandomness.Size = new System.Drawing.Size(119, 30);
            this.lblInfoSizeRandomness.TabIndex = 106;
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
            this.cmbSizeRandomness.Location = new System.Drawing.Point(179, 88);
            this.cmbSizeRandomness.Margin = new System.Windows.Forms.Padding(34, 3, 4, 3);
            this.cmbSizeRandomness.Name = "cmbSizeRandomness";
            this.cmbSizeRandomness.Renderer = null;
            this.cmbSizeRandomness.SelectedItem = null;
            this.cmbSizeRandomness.Size = new System.Drawing.Size(131, 24);
            this.cmbSizeRandomness.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbSizeRandomness.TabIndex = 107;
            this.cmbSizeRandomness.UseVisualStyleBackColor = false;
            // 
            // ucIcebergVisual1
            // 
            this.tpnlIceberg.SetColumnSpan(this.ucIcebergVisual1, 4);
            this.ucIcebergVisual1.Currency = "USD";
            this.ucIcebergVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucIcebergVisual1.Location = new System.Drawing.Point(23, 148);
            this.ucIcebergVisual1.Name = "ucIcebergVisual1";
            this.ucIcebergVisual1.PercentageOfOrderHidden = new decimal(new int[] { 50, 0, 0, 0 });
            this.ucIcebergVisual1.RoundToNearest = new decimal(new int[] { 10, 0, 0, 0 });
            this.ucIcebergVisual1.Size = new System.Drawing.Size(288, 131);
            this.ucIcebergVisual1.TabIndex = 109;
            // 
            // sldNumOrders
            // 
            this.tpnlIceberg.SetColumnSpan(this.sldNumOrders, 4);
            this.sldNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldNumOrders.FillSlider = true;
            this.sldNumOrders.GripDiameter = 12F;
            this.sldNumOrders.IncrementSize = 1;
            this.sldNumOrders.Location = new System.Drawing.Point(23, 28);
            this.sldNumOrders.MaxValue = 20;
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
            // panel3
            // 
            this.tpnlIceberg.SetColumnSpan(this.panel3, 4);
            this.panel3.Controls.Add(this.tglReduceOnly);
            this.panel3.Controls.Add(this.lblReduceOnly);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(23, 118);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(288, 24);
            this.panel3.TabIndex = 127;
            // 
            // lblReduceOnly
            // 
            this.lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblReduceOnly.HideInPrivacyMode = false;
            this.lblReduceOnly.InfoText = null;
            this.lblReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            this.lblReduceOnly.Name = "lblReduceOnly";
            this.lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblReduceOnly.PrivacyModeReplacementText = "***";
            this.lblReduceOnly.Size = new System.Drawing.Size(103, 24);
            this.lblReduceOnly.TabIndex = 80;
            this.lblReduceOnly.Text = "Reduce Only";
            this.lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            this.tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglReduceOnly.Checked = false;
            this.tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Left;
            this.tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglReduceOnly.Location = new System.Drawing.Point(103, 0);
            this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            this.tglReduceOnly.TabIndex = 117;
            this.tglReduceOnly.Text = null;
            // 
            // ucIceberg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlIceberg);
            this.Controls.Add(this.ucPriceInput1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "ucIceberg";
            this.Size = new System.Drawing.Size(334, 344);
            this.tpnlIceberg.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private ucPriceInput ucPriceInput1;
        private System.Windows.Forms.TableLayoutPanel tpnlIceberg;
        private swEditLabel lblOrderSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoClipSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoNumClips;
        private swEditLabel lblNumberOfClips;
        private Sandwich.CustomControls.swSlider sldNumOrders;
        private Sandwich.CustomControls.swInfoLabel lblInfoSizeRandomness;
        private Sandwich.CustomControls.swDropDownMenu cmbSizeRandomness;
        private ucIcebergVisual ucIcebergVisual1;
        private System.Windows.Forms.Panel panel3;
        private Sandwich.CustomControls.swToggle tglReduceOnly;
        private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
    }
}
