namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucSwarm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if( disposing && ( components != null ) ){ components.Dispose(); }

            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tpnlSwarm = new System.Windows.Forms.TableLayoutPanel();
            sldPlacementSpeed = new Sandwich.CustomControls.swSlider();
            lblPlacementSpeed = new Sandwich.CustomControls.swLabel();
            lblInfoPlacementSpeed = new Sandwich.CustomControls.swInfoLabel();
            panel3 = new System.Windows.Forms.Panel();
            lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            tglReduceOnly = new Sandwich.CustomControls.swToggle();
            lblOrderSize = new swEditLabel();
            lblInfoClipSize = new Sandwich.CustomControls.swInfoLabel();
            lblInfoNumClips = new Sandwich.CustomControls.swInfoLabel();
            lblNumOrders = new swEditLabel();
            sldNumOrders = new Sandwich.CustomControls.swSlider();
            lblInfoSizeJitter = new Sandwich.CustomControls.swInfoLabel();
            cmbSizeRandomness = new Sandwich.CustomControls.swDropDownMenu();
            tpnlSwarm.SuspendLayout();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // tpnlSwarm
            // 
            tpnlSwarm.ColumnCount = 4;
            tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlSwarm.Controls.Add(sldPlacementSpeed, 0, 3);
            tpnlSwarm.Controls.Add(lblPlacementSpeed, 3, 2);
            tpnlSwarm.Controls.Add(lblInfoPlacementSpeed, 0, 2);
            tpnlSwarm.Controls.Add(panel3, 0, 6);
            tpnlSwarm.Controls.Add(lblOrderSize, 1, 4);
            tpnlSwarm.Controls.Add(lblInfoClipSize, 0, 4);
            tpnlSwarm.Controls.Add(lblInfoNumClips, 0, 0);
            tpnlSwarm.Controls.Add(lblNumOrders, 3, 0);
            tpnlSwarm.Controls.Add(sldNumOrders, 0, 1);
            tpnlSwarm.Controls.Add(lblInfoSizeJitter, 0, 5);
            tpnlSwarm.Controls.Add(cmbSizeRandomness, 3, 5);
            tpnlSwarm.Dock = System.Windows.Forms.DockStyle.Fill;
            tpnlSwarm.Location = new System.Drawing.Point(0, 0);
            tpnlSwarm.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tpnlSwarm.Name = "tpnlSwarm";
            tpnlSwarm.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            tpnlSwarm.RowCount = 8;
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlSwarm.Size = new System.Drawing.Size(326, 203);
            tpnlSwarm.TabIndex = 7;
            // 
            // sldPlacementSpeed
            // 
            tpnlSwarm.SetColumnSpan(sldPlacementSpeed, 4);
            sldPlacementSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            sldPlacementSpeed.FillSlider = true;
            sldPlacementSpeed.GripDiameter = 12F;
            sldPlacementSpeed.IncrementSize = 1;
            sldPlacementSpeed.Location = new System.Drawing.Point(24, 83);
            sldPlacementSpeed.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            sldPlacementSpeed.MaxValue = 10;
            sldPlacementSpeed.MinValue = 1;
            sldPlacementSpeed.Name = "sldPlacementSpeed";
            sldPlacementSpeed.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            sldPlacementSpeed.ShowButtons = true;
            sldPlacementSpeed.Size = new System.Drawing.Size(278, 24);
            sldPlacementSpeed.SliderHeight = 4F;
            sldPlacementSpeed.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            sldPlacementSpeed.TabIndex = 132;
            sldPlacementSpeed.Value = 5;
            sldPlacementSpeed.ValueChanged += sldPlacementSpeed_ValueChanged;
            // 
            // lblPlacementSpeed
            // 
            lblPlacementSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPlacementSpeed.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblPlacementSpeed.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblPlacementSpeed.HideInPrivacyMode = false;
            lblPlacementSpeed.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            lblPlacementSpeed.Location = new System.Drawing.Point(159, 55);
            lblPlacementSpeed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPlacementSpeed.Name = "lblPlacementSpeed";
            lblPlacementSpeed.PrivacyModeReplacementText = "***";
            lblPlacementSpeed.Size = new System.Drawing.Size(143, 25);
            lblPlacementSpeed.TabIndex = 131;
            lblPlacementSpeed.Text = "5 Clips / Sec";
            lblPlacementSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblPlacementSpeed.WidgetLabelFontSize = 15F;
            // 
            // lblInfoPlacementSpeed
            // 
            tpnlSwarm.SetColumnSpan(lblInfoPlacementSpeed, 3);
            lblInfoPlacementSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoPlacementSpeed.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoPlacementSpeed.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblInfoPlacementSpeed.HideInPrivacyMode = false;
            lblInfoPlacementSpeed.InfoText = null;
            lblInfoPlacementSpeed.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            lblInfoPlacementSpeed.Location = new System.Drawing.Point(24, 55);
            lblInfoPlacementSpeed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoPlacementSpeed.Name = "lblInfoPlacementSpeed";
            lblInfoPlacementSpeed.PrivacyModeReplacementText = "***";
            lblInfoPlacementSpeed.Size = new System.Drawing.Size(127, 25);
            lblInfoPlacementSpeed.TabIndex = 130;
            lblInfoPlacementSpeed.Text = "Placement Speed";
            lblInfoPlacementSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoPlacementSpeed.WidgetLabelFontSize = 15F;
            // 
            // panel3
            // 
            tpnlSwarm.SetColumnSpan(panel3, 3);
            panel3.Controls.Add(lblReduceOnly);
            panel3.Controls.Add(tglReduceOnly);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(24, 173);
            panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(127, 24);
            panel3.TabIndex = 129;
            // 
            // lblReduceOnly
            // 
            lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblReduceOnly.HideInPrivacyMode = false;
            lblReduceOnly.InfoText = null;
            lblReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            lblReduceOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblReduceOnly.Name = "lblReduceOnly";
            lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblReduceOnly.PrivacyModeReplacementText = "***";
            lblReduceOnly.Size = new System.Drawing.Size(89, 24);
            lblReduceOnly.TabIndex = 80;
            lblReduceOnly.Text = "Reduce Only";
            lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            tglReduceOnly.Checked = false;
            tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
            tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F);
            tglReduceOnly.Location = new System.Drawing.Point(89, 0);
            tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            tglReduceOnly.Name = "tglReduceOnly";
            tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            tglReduceOnly.TabIndex = 117;
            tglReduceOnly.Text = null;
            tglReduceOnly.CheckedChanged += OnReduceOnlyChanged;
            // 
            // lblOrderSize
            // 
            lblOrderSize.AlwaysShowPencil = true;
            tpnlSwarm.SetColumnSpan(lblOrderSize, 3);
            lblOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            lblOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblOrderSize.HideInPrivacyMode = false;
            lblOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            lblOrderSize.Location = new System.Drawing.Point(99, 110);
            lblOrderSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblOrderSize.Name = "lblOrderSize";
            lblOrderSize.PrivacyModeReplacementText = "***";
            lblOrderSize.Size = new System.Drawing.Size(203, 30);
            lblOrderSize.TabIndex = 105;
            lblOrderSize.Text = "≈0USD";
            lblOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblOrderSize.WidgetLabelFontSize = 15F;
            lblOrderSize.Click += lblOrderSize_Click;
            // 
            // lblInfoClipSize
            // 
            lblInfoClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblInfoClipSize.HideInPrivacyMode = false;
            lblInfoClipSize.InfoText = null;
            lblInfoClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            lblInfoClipSize.Location = new System.Drawing.Point(24, 110);
            lblInfoClipSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoClipSize.Name = "lblInfoClipSize";
            lblInfoClipSize.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoClipSize.PrivacyModeReplacementText = "***";
            lblInfoClipSize.Size = new System.Drawing.Size(67, 30);
            lblInfoClipSize.TabIndex = 90;
            lblInfoClipSize.Text = "Clip Size";
            lblInfoClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoNumClips
            // 
            tpnlSwarm.SetColumnSpan(lblInfoNumClips, 3);
            lblInfoNumClips.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoNumClips.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoNumClips.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblInfoNumClips.HideInPrivacyMode = false;
            lblInfoNumClips.InfoText = null;
            lblInfoNumClips.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            lblInfoNumClips.Location = new System.Drawing.Point(24, 0);
            lblInfoNumClips.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoNumClips.Name = "lblInfoNumClips";
            lblInfoNumClips.PrivacyModeReplacementText = "***";
            lblInfoNumClips.Size = new System.Drawing.Size(127, 25);
            lblInfoNumClips.TabIndex = 85;
            lblInfoNumClips.Text = "Number of Clips";
            lblInfoNumClips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoNumClips.WidgetLabelFontSize = 15F;
            // 
            // lblNumOrders
            // 
            lblNumOrders.AlwaysShowPencil = true;
            lblNumOrders.Cursor = System.Windows.Forms.Cursors.Hand;
            lblNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            lblNumOrders.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblNumOrders.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblNumOrders.HideInPrivacyMode = false;
            lblNumOrders.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            lblNumOrders.Location = new System.Drawing.Point(159, 0);
            lblNumOrders.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblNumOrders.Name = "lblNumOrders";
            lblNumOrders.PrivacyModeReplacementText = "***";
            lblNumOrders.Size = new System.Drawing.Size(143, 25);
            lblNumOrders.TabIndex = 87;
            lblNumOrders.Text = "2";
            lblNumOrders.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblNumOrders.WidgetLabelFontSize = 15F;
            lblNumOrders.Click += lblNumOrders_Click;
            // 
            // sldNumOrders
            // 
            tpnlSwarm.SetColumnSpan(sldNumOrders, 4);
            sldNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            sldNumOrders.FillSlider = true;
            sldNumOrders.GripDiameter = 12F;
            sldNumOrders.IncrementSize = 1;
            sldNumOrders.Location = new System.Drawing.Point(24, 28);
            sldNumOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            sldNumOrders.MaxValue = 100;
            sldNumOrders.MinValue = 2;
            sldNumOrders.Name = "sldNumOrders";
            sldNumOrders.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            sldNumOrders.ShowButtons = true;
            sldNumOrders.Size = new System.Drawing.Size(278, 24);
            sldNumOrders.SliderHeight = 4F;
            sldNumOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            sldNumOrders.TabIndex = 89;
            sldNumOrders.Value = 2;
            sldNumOrders.ValueChanged += sldNumOrders_ValueChanged;
            // 
            // lblInfoSizeJitter
            // 
            tpnlSwarm.SetColumnSpan(lblInfoSizeJitter, 3);
            lblInfoSizeJitter.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoSizeJitter.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblInfoSizeJitter.HideInPrivacyMode = false;
            lblInfoSizeJitter.InfoText = null;
            lblInfoSizeJitter.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            lblInfoSizeJitter.Location = new System.Drawing.Point(24, 140);
            lblInfoSizeJitter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoSizeJitter.Name = "lblInfoSizeJitter";
            lblInfoSizeJitter.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoSizeJitter.PrivacyModeReplacementText = "***";
            lblInfoSizeJitter.Size = new System.Drawing.Size(115, 30);
            lblInfoSizeJitter.TabIndex = 106;
            lblInfoSizeJitter.Text = "Size Randomness";
            lblInfoSizeJitter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoSizeJitter.WidgetLabelFontSize = 15F;
            // 
            // cmbSizeRandomness
            // 
            cmbSizeRandomness.AllowEmptyDropDownOpen = false;
            cmbSizeRandomness.AllowSingleItemDrop = true;
            cmbSizeRandomness.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            cmbSizeRandomness.DisplayMember = null;
            cmbSizeRandomness.Dock = System.Windows.Forms.DockStyle.Right;
            cmbSizeRandomness.DropDownOpen = false;
            cmbSizeRandomness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbSizeRandomness.ForeColor = System.Drawing.Color.Gainsboro;
            cmbSizeRandomness.HasSubItems = false;
            cmbSizeRandomness.HighlightSelectedItem = true;
            cmbSizeRandomness.IsError = false;
            cmbSizeRandomness.IsSelected = false;
            cmbSizeRandomness.Location = new System.Drawing.Point(175, 143);
            cmbSizeRandomness.Margin = new System.Windows.Forms.Padding(20, 3, 4, 3);
            cmbSizeRandomness.Name = "cmbSizeRandomness";
            cmbSizeRandomness.Renderer = null;
            cmbSizeRandomness.SelectedItem = null;
            cmbSizeRandomness.Size = new System.Drawing.Size(127, 24);
            cmbSizeRandomness.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            cmbSizeRandomness.TabIndex = 107;
            cmbSizeRandomness.UseVisualStyleBackColor = false;
            cmbSizeRandomness.SelectedItemChanged += cmbSizeRandomness_SelectedItemChanged;
            // 
            // ucSwarm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tpnlSwarm);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "ucSwarm";
            Size = new System.Drawing.Size(326, 203);
            tpnlSwarm.ResumeLayout(false);
            panel3.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tpnlSwarm;
        private swEditLabel lblOrderSize;
        private CustomControls.swInfoLabel lblInfoClipSize;
        private CustomControls.swInfoLabel lblInfoNumClips;
        private swEditLabel lblNumOrders;
        private CustomControls.swSlider sldNumOrders;
        private CustomControls.swInfoLabel lblInfoSizeJitter;
        private CustomControls.swDropDownMenu cmbSizeRandomness;
        private System.Windows.Forms.Panel panel3;
        private CustomControls.swInfoLabel lblReduceOnly;
        private CustomControls.swToggle tglReduceOnly;
        private CustomControls.swSlider sldPlacementSpeed;
        private CustomControls.swInfoLabel lblInfoPlacementSpeed;
        private CustomControls.swLabel lblPlacementSpeed;
    }
}
