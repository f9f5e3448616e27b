namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucTimeInForce
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ddmTIF = new Sandwich.CustomControls.swDropDownMenu();
            lblDropDownHeader = new Sandwich.CustomControls.swLabel();
            SuspendLayout();
            // 
            // ddmTIF
            // 
            ddmTIF.AllowEmptyDropDownOpen = false;
            ddmTIF.AllowSingleItemDrop = true;
            ddmTIF.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            ddmTIF.DisplayMember = null;
            ddmTIF.Dock = System.Windows.Forms.DockStyle.Top;
            ddmTIF.DropDownOpen = false;
            ddmTIF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ddmTIF.ForeColor = System.Drawing.Color.Gainsboro;
            ddmTIF.HasSubItems = false;
            ddmTIF.HighlightSelectedItem = true;
            ddmTIF.IsError = false;
            ddmTIF.IsSelected = false;
            ddmTIF.Location = new System.Drawing.Point(0, 17);
            ddmTIF.Margin = new System.Windows.Forms.Padding(0);
            ddmTIF.Name = "ddmTIF";
            ddmTIF.Renderer = null;
            ddmTIF.SelectedItem = null;
            ddmTIF.Size = new System.Drawing.Size(206, 35);
            ddmTIF.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            ddmTIF.TabIndex = 12;
            ddmTIF.UseVisualStyleBackColor = false;
            ddmTIF.SelectedItemChanged += ddmTIF_SelectedItemChanged;
            // 
            // lblDropDownHeader
            // 
            lblDropDownHeader.Dock = System.Windows.Forms.DockStyle.Top;
            lblDropDownHeader.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblDropDownHeader.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblDropDownHeader.HideInPrivacyMode = false;
            lblDropDownHeader.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            lblDropDownHeader.Location = new System.Drawing.Point(0, 0);
            lblDropDownHeader.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDropDownHeader.Name = "lblDropDownHeader";
            lblDropDownHeader.PrivacyModeReplacementText = "***";
            lblDropDownHeader.Size = new System.Drawing.Size(206, 17);
            lblDropDownHeader.TabIndex = 11;
            lblDropDownHeader.Text = "Time in Force";
            lblDropDownHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblDropDownHeader.WidgetLabelFontSize = 15F;
            // 
            // ucTimeInForce
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(ddmTIF);
            Controls.Add(lblDropDownHeader);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "ucTimeInForce";
            Size = new System.Drawing.Size(206, 69);
            ResumeLayout(false);
        }

        #endregion

        private Sandwich.CustomControls.swDropDownMenu ddmTIF;
        private Sandwich.CustomControls.swLabel lblDropDownHeader;
    }
}
