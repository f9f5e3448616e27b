using Sandwich.CustomControls;
using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

partial class ucIceberg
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
            ucPriceInput1 = new ucPriceInput();
            tpnlIceberg = new System.Windows.Forms.TableLayoutPanel();
            panel3 = new System.Windows.Forms.Panel();
            tglReduceOnly = new swToggle();
            lblReduceOnly = new swInfoLabel();
            lblOrderSize = new swEditLabel();
            lblInfoClipSize = new swInfoLabel();
            lblInfoNumClips = new swInfoLabel();
            lblNumberOfClips = new swEditLabel();
            lblInfoSizeRandomness = new swInfoLabel();
            cmbSizeRandomness = new swDropDownMenu();
            ucIcebergVisual1 = new ucIcebergVisual();
            sldNumOrders = new swSlider();
            tpnlIceberg.SuspendLayout();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // ucPriceInput1
            // 
            ucPriceInput1.Dock = System.Windows.Forms.DockStyle.Top;
            ucPriceInput1.Font = new System.Drawing.Font("Segoe UI", 9F);
            ucPriceInput1.HeaderText = "Limit Price";
            ucPriceInput1.HeaderTextVisible = true;
            ucPriceInput1.Location = new System.Drawing.Point(0, 0);
            ucPriceInput1.Name = "ucPriceInput1";
            ucPriceInput1.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            ucPriceInput1.Price = 0M;
            ucPriceInput1.Size = new System.Drawing.Size(334, 62);
            ucPriceInput1.TabIndex = 4;
            ucPriceInput1.PriceChanged += ucPriceInput1_PriceChanged;
            // 
            // tpnlIceberg
            // 
            tpnlIceberg.ColumnCount = 4;
            tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlIceberg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlIceberg.Controls.Add(panel3, 0, 4);
            tpnlIceberg.Controls.Add(lblOrderSize, 1, 2);
            tpnlIceberg.Controls.Add(lblInfoClipSize, 0, 2);
            tpnlIceberg.Controls.Add(lblInfoNumClips, 0, 0);
            tpnlIceberg.Controls.Add(lblNumberOfClips, 2, 0);
            tpnlIceberg.Controls.Add(lblInfoSizeRandomness, 0, 3);
            tpnlIceberg.Controls.Add(cmbSizeRandomness, 3, 3);
            tpnlIceberg.Controls.Add(ucIcebergVisual1, 0, 5);
            tpnlIceberg.Controls.Add(sldNumOrders, 0, 1);
            tpnlIceberg.Dock = System.Windows.Forms.DockStyle.Fill;
            tpnlIceberg.Location = new System.Drawing.Point(0, 62);
            tpnlIceberg.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tpnlIceberg.Name = "tpnlIceberg";
            tpnlIceberg.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            tpnlIceberg.RowCount = 6;
            tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlIceberg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlIceberg.Size = new System.Drawing.Size(334, 288);
            tpnlIceberg.TabIndex = 8;
            // 
            // panel3
            // 
            tpnlIceberg.SetColumnSpan(panel3, 4);
            panel3.Controls.Add(tglReduceOnly);
            panel3.Controls.Add(lblReduceOnly);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(24, 118);
            panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(286, 24);
            panel3.TabIndex = 127;
            // 
            // tglReduceOnly
            // 
            tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            tglReduceOnly.Checked = false;
            tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Left;
            tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F);
            tglReduceOnly.Location = new System.Drawing.Point(103, 0);
            tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            tglReduceOnly.Name = "tglReduceOnly";
            tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            tglReduceOnly.TabIndex = 117;
            tglReduceOnly.Text = null;
            tglReduceOnly.CheckedChanged += OnReduceOnlyChanged;
            // 
            // lblReduceOnly
            // 
            lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Left;
            lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblReduceOnly.FontWeighting = swLabel.FontWeight.Semibold;
            lblReduceOnly.HideInPrivacyMode = false;
            lblReduceOnly.InfoText = null;
            lblReduceOnly.LabelType = swLabel.Type.DMASub;
            lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            lblReduceOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblReduceOnly.Name = "lblReduceOnly";
            lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblReduceOnly.PrivacyModeReplacementText = "***";
            lblReduceOnly.Size = new System.Drawing.Size(103, 24);
            lblReduceOnly.TabIndex = 80;
            lblReduceOnly.Text = "Reduce Only";
            lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // lblOrderSize
            // 
            lblOrderSize.AlwaysShowPencil = true;
            tpnlIceberg.SetColumnSpan(lblOrderSize, 3);
            lblOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            lblOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblOrderSize.FontWeighting = swLabel.FontWeight.Semibold;
            lblOrderSize.HideInPrivacyMode = false;
            lblOrderSize.LabelType = swLabel.Type.DMATitle;
            lblOrderSize.Location = new System.Drawing.Point(99, 55);
            lblOrderSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblOrderSize.Name = "lblOrderSize";
            lblOrderSize.PrivacyModeReplacementText = "***";
            lblOrderSize.Size = new System.Drawing.Size(211, 30);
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
            lblInfoClipSize.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoClipSize.HideInPrivacyMode = false;
            lblInfoClipSize.InfoText = null;
            lblInfoClipSize.LabelType = swLabel.Type.DMASub;
            lblInfoClipSize.Location = new System.Drawing.Point(24, 55);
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
            tpnlIceberg.SetColumnSpan(lblInfoNumClips, 2);
            lblInfoNumClips.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoNumClips.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoNumClips.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoNumClips.HideInPrivacyMode = false;
            lblInfoNumClips.InfoText = null;
            lblInfoNumClips.LabelType = swLabel.Type.DMATitle;
            lblInfoNumClips.Location = new System.Drawing.Point(24, 0);
            lblInfoNumClips.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoNumClips.Name = "lblInfoNumClips";
            lblInfoNumClips.PrivacyModeReplacementText = "***";
            lblInfoNumClips.Size = new System.Drawing.Size(97, 25);
            lblInfoNumClips.TabIndex = 85;
            lblInfoNumClips.Text = "Number of Clips";
            lblInfoNumClips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoNumClips.WidgetLabelFontSize = 15F;
            // 
            // lblNumberOfClips
            // 
            lblNumberOfClips.AlwaysShowPencil = true;
            tpnlIceberg.SetColumnSpan(lblNumberOfClips, 2);
            lblNumberOfClips.Cursor = System.Windows.Forms.Cursors.Hand;
            lblNumberOfClips.Dock = System.Windows.Forms.DockStyle.Fill;
            lblNumberOfClips.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblNumberOfClips.FontWeighting = swLabel.FontWeight.Semibold;
            lblNumberOfClips.HideInPrivacyMode = false;
            lblNumberOfClips.LabelType = swLabel.Type.DMATitle;
            lblNumberOfClips.Location = new System.Drawing.Point(129, 0);
            lblNumberOfClips.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblNumberOfClips.Name = "lblNumberOfClips";
            lblNumberOfClips.PrivacyModeReplacementText = "***";
            lblNumberOfClips.Size = new System.Drawing.Size(181, 25);
            lblNumberOfClips.TabIndex = 87;
            lblNumberOfClips.Text = "2";
            lblNumberOfClips.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblNumberOfClips.WidgetLabelFontSize = 15F;
            lblNumberOfClips.Click += lblNumberOfClips_Click;
            // 
            // lblInfoSizeRandomness
            // 
            tpnlIceberg.SetColumnSpan(lblInfoSizeRandomness, 3);
            lblInfoSizeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoSizeRandomness.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoSizeRandomness.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoSizeRandomness.HideInPrivacyMode = false;
            lblInfoSizeRandomness.InfoText = null;
            lblInfoSizeRandomness.LabelType = swLabel.Type.DMASub;
            lblInfoSizeRandomness.Location = new System.Drawing.Point(24, 85);
            lblInfoSizeRandomness.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoSizeRandomness.Name = "lblInfoSizeRandomness";
            lblInfoSizeRandomness.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoSizeRandomness.PrivacyModeReplacementText = "***";
            lblInfoSizeRandomness.Size = new System.Drawing.Size(117, 30);
            lblInfoSizeRandomness.TabIndex = 106;
            lblInfoSizeRandomness.Text = "Size Randomness";
            lblInfoSizeRandomness.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoSizeRandomness.WidgetLabelFontSize = 15F;
            // 
            // cmbSizeRandomness
            // 
            cmbSizeRandomness.AllowEmptyDropDownOpen = false;
            cmbSizeRandomness.AllowSingleItemDrop = true;
            cmbSizeRandomness.BorderStyle = swBorderStyle.Gradient;
            cmbSizeRandomness.DisplayMember = null;
            cmbSizeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbSizeRandomness.DropDownOpen = false;
            cmbSizeRandomness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbSizeRandomness.ForeColor = System.Drawing.Color.Gainsboro;
            cmbSizeRandomness.HasSubItems = false;
            cmbSizeRandomness.HighlightSelectedItem = true;
            cmbSizeRandomness.IsError = false;
            cmbSizeRandomness.IsSelected = false;
            cmbSizeRandomness.Location = new System.Drawing.Point(179, 88);
            cmbSizeRandomness.Margin = new System.Windows.Forms.Padding(34, 3, 4, 3);
            cmbSizeRandomness.Name = "cmbSizeRandomness";
            cmbSizeRandomness.Renderer = null;
            cmbSizeRandomness.SelectedItem = null;
            cmbSizeRandomness.Size = new System.Drawing.Size(131, 24);
            cmbSizeRandomness.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            cmbSizeRandomness.TabIndex = 107;
            cmbSizeRandomness.UseVisualStyleBackColor = false;
            // 
            // ucIcebergVisual1
            // 
            tpnlIceberg.SetColumnSpan(ucIcebergVisual1, 4);
            ucIcebergVisual1.Currency = "USD";
            ucIcebergVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucIcebergVisual1.Location = new System.Drawing.Point(24, 148);
            ucIcebergVisual1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucIcebergVisual1.Name = "ucIcebergVisual1";
            ucIcebergVisual1.PercentageOfOrderHidden = 50M;
            ucIcebergVisual1.RoundToNearest = 10M;
            ucIcebergVisual1.Size = new System.Drawing.Size(286, 137);
            ucIcebergVisual1.TabIndex = 109;
            // 
            // sldNumOrders
            // 
            tpnlIceberg.SetColumnSpan(sldNumOrders, 4);
            sldNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            sldNumOrders.FillSlider = true;
            sldNumOrders.GripDiameter = 12F;
            sldNumOrders.IncrementSize = 1;
            sldNumOrders.Location = new System.Drawing.Point(24, 28);
            sldNumOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            sldNumOrders.MaxValue = 20;
            sldNumOrders.MinValue = 2;
            sldNumOrders.Name = "sldNumOrders";
            sldNumOrders.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            sldNumOrders.ShowButtons = true;
            sldNumOrders.Size = new System.Drawing.Size(286, 24);
            sldNumOrders.SliderHeight = 4F;
            sldNumOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            sldNumOrders.TabIndex = 89;
            sldNumOrders.Value = 2;
            sldNumOrders.ValueChanged += sldNumOrders_ValueChanged;
            // 
            // ucIceberg
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tpnlIceberg);
            Controls.Add(ucPriceInput1);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "ucIceberg";
            Size = new System.Drawing.Size(334, 350);
            tpnlIceberg.ResumeLayout(false);
            panel3.ResumeLayout(false);
            ResumeLayout(false);

    }

    #endregion

    private ucPriceInput ucPriceInput1;
    private System.Windows.Forms.TableLayoutPanel tpnlIceberg;
    private swInfoLabel lblInfoNumClips;
    private swEditLabel lblNumberOfClips;
    private swSlider sldNumOrders;
    private swInfoLabel lblInfoClipSize;
    private swEditLabel lblOrderSize;
    private swInfoLabel lblInfoSizeRandomness;
    private swDropDownMenu cmbSizeRandomness;
    private ucIcebergVisual ucIcebergVisual1;
    private System.Windows.Forms.Panel panel3;
    private swToggle tglReduceOnly;
    private swInfoLabel lblReduceOnly;
}
