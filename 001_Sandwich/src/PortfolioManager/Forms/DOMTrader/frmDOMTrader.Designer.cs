namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    partial class frmDOMTrader
    {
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

        private SupportTools.Utilities.ucWidgetContainer widContainer;
        private SupportTools.Utilities.ucWidgetBox widTrading;
        private Sandwich.PortfolioManager.Forms.TradeDMA.ucTrading ucTrading1;
        /// <summary>
        /// The Name values of widDefaultDOM1 to 3 must match the default view entries, or layout
        /// restore cannot place these boxes.
        /// </summary>
        private SupportTools.Utilities.ucWidgetBox widDefaultDOM1;
        private ucOrderBook ucOrderBook1;
        private SupportTools.Utilities.ucWidgetBox widDefaultDOM3;
        private SupportTools.Utilities.ucWidgetBox widDefaultDOM2;
        /// <summary>
        /// Each ladder fills its widget box. The header and focus handlers rely on that box being
        /// the ladder's direct Parent.
        /// </summary>
        private ucDOMTraderOuter ucdomTraderOuter1;
        private ucDOMTraderOuter ucdomTraderOuter3;
        private ucDOMTraderOuter ucdomTraderOuter2;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.widContainer = new SupportTools.Utilities.ucWidgetContainer();
            widDefaultDOM3 = new SupportTools.Utilities.ucWidgetBox();
            ucdomTraderOuter3 = new ucDOMTraderOuter();
            widDefaultDOM2 = new SupportTools.Utilities.ucWidgetBox();
            ucdomTraderOuter2 = new ucDOMTraderOuter();
            widDefaultDOM1 = new SupportTools.Utilities.ucWidgetBox();
            ucdomTraderOuter1 = new ucDOMTraderOuter();
            widContainer.SuspendLayout();
            widDefaultDOM3.SuspendLayout();
            widDefaultDOM2.SuspendLayout();
            widDefaultDOM1.SuspendLayout();
            SuspendLayout();
            // 
            // widContainer
            // 
            widContainer.AutoScroll = true;
            widContainer.BackColor = Color.RosyBrown;
            widContainer.CellPadding = 2;
            widContainer.ColumnCount = 50;
            widContainer.Controls.Add(widDefaultDOM3);
            widContainer.Controls.Add(widDefaultDOM2);
            widContainer.Controls.Add(widDefaultDOM1);
            widContainer.Dock = DockStyle.Fill;
            widContainer.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            widContainer.GhostBackColor = Color.FromArgb(239, 228, 175);
            widContainer.GridColor = Color.Silver;
            widContainer.Location = new Point(2, 2);
            widContainer.Margin = new Padding(0);
            widContainer.MinimumSize = new Size(1000, 0);
            widContainer.Name = "widContainer";
            widContainer.RestoringLayout = false;
            widContainer.RowHeight = 30;
            widContainer.ShowGrid = false;
            widContainer.ShowLog = false;
            widContainer.Size = new Size(1218, 816);
            widContainer.TabIndex = 71;
            // 
            // widDefaultDOM3
            // 
            widDefaultDOM3.BackColor = Color.White;
            widDefaultDOM3.BorderColour = Color.White;
            widDefaultDOM3.BorderVisible = true;
            widDefaultDOM3.CloseAllowed = true;
            widDefaultDOM3.CloseForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM3.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widDefaultDOM3.Controls.Add(ucdomTraderOuter3);
            widDefaultDOM3.Displayed = true;
            widDefaultDOM3.GripBackColour = Color.White;
            widDefaultDOM3.GripForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM3.GripVisible = true;
            widDefaultDOM3.HeaderBackColour = Color.Transparent;
            widDefaultDOM3.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            widDefaultDOM3.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM3.HeaderHeight = 25;
            widDefaultDOM3.HeaderLineColour = Color.LightSteelBlue;
            widDefaultDOM3.HeaderLineVisible = false;
            widDefaultDOM3.HeaderText = "    DOM Trader";
            widDefaultDOM3.Location = new Point(709, 3);
            widDefaultDOM3.Margin = new Padding(10);
            widDefaultDOM3.MoveControl = null;
            widDefaultDOM3.Name = "widDefaultDOM3";
            widDefaultDOM3.Padding = new Padding(1, 26, 1, 14);
            widDefaultDOM3.Size = new Size(360, 685);
            widDefaultDOM3.TabIndex = 69;
            widDefaultDOM3.Paint += widDefaultDOM_Paint;
            // 
            // ucdomTraderOuter3
            // 
            ucdomTraderOuter3.Dock = DockStyle.Fill;
            ucdomTraderOuter3.Location = new Point(1, 26);
            ucdomTraderOuter3.Name = "ucdomTraderOuter3";
            ucdomTraderOuter3.Size = new Size(358, 645);
            ucdomTraderOuter3.TabIndex = 1;
            ucdomTraderOuter3.SelectedInstrumentChanged += DomTrader_SelectedInstrumentChanged;
            ucdomTraderOuter3.FocusChanged += ucdomTraderOuter_FocusChanged;
            // 
            // widDefaultDOM2
            // 
            widDefaultDOM2.BackColor = Color.White;
            widDefaultDOM2.BorderColour = Color.White;
            widDefaultDOM2.BorderVisible = true;
            widDefaultDOM2.CloseAllowed = true;
            widDefaultDOM2.CloseForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM2.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widDefaultDOM2.Controls.Add(ucdomTraderOuter2);
            widDefaultDOM2.Displayed = true;
            widDefaultDOM2.GripBackColour = Color.White;
            widDefaultDOM2.GripForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM2.GripVisible = true;
            widDefaultDOM2.HeaderBackColour = Color.Transparent;
            widDefaultDOM2.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            widDefaultDOM2.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM2.HeaderHeight = 25;
            widDefaultDOM2.HeaderLineColour = Color.LightSteelBlue;
            widDefaultDOM2.HeaderLineVisible = false;
            widDefaultDOM2.HeaderText = "    DOM Trader";
            widDefaultDOM2.Location = new Point(368, 3);
            widDefaultDOM2.Margin = new Padding(10);
            widDefaultDOM2.MoveControl = null;
            widDefaultDOM2.Name = "widDefaultDOM2";
            widDefaultDOM2.Padding = new Padding(1, 26, 1, 14);
            widDefaultDOM2.Size = new Size(312, 685);
            widDefaultDOM2.TabIndex = 68;
            widDefaultDOM2.Paint += widDefaultDOM_Paint;
            // 
            // ucdomTraderOuter2
            // 
            ucdomTraderOuter2.Dock = DockStyle.Fill;
            ucdomTraderOuter2.Location = new Point(1, 26);
            ucdomTraderOuter2.Name = "ucdomTraderOuter2";
            ucdomTraderOuter2.Size = new Size(310, 645);
            ucdomTraderOuter2.TabIndex = 1;
            ucdomTraderOuter2.SelectedInstrumentChanged += DomTrader_SelectedInstrumentChanged;
            ucdomTraderOuter2.FocusChanged += ucdomTraderOuter_FocusChanged;
            // 
            // widDefaultDOM1
            // 
            widDefaultDOM1.BackColor = Color.White;
            widDefaultDOM1.BorderColour = Color.White;
            widDefaultDOM1.BorderVisible = true;
            widDefaultDOM1.CloseAllowed = true;
            widDefaultDOM1.CloseForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM1.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widDefaultDOM1.Controls.Add(ucdomTraderOuter1);
            widDefaultDOM1.Displayed = true;
            widDefaultDOM1.GripBackColour = Color.White;
            widDefaultDOM1.GripForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM1.GripVisible = true;
            widDefaultDOM1.HeaderBackColour = Color.Transparent;
            widDefaultDOM1.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            widDefaultDOM1.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widDefaultDOM1.HeaderHeight = 25;
            widDefaultDOM1.HeaderLineColour = Color.LightSteelBlue;
            widDefaultDOM1.HeaderLineVisible = false;
            widDefaultDOM1.HeaderText = "    DOM Trader";
            widDefaultDOM1.Location = new Point(3, 3);
            widDefaultDOM1.Margin = new Padding(10);
            widDefaultDOM1.MoveControl = null;
            widDefaultDOM1.Name = "widDefaultDOM1";
            widDefaultDOM1.Padding = new Padding(1, 26, 1, 14);
            widDefaultDOM1.Size = new Size(360, 685);
            widDefaultDOM1.TabIndex = 67;
            widDefaultDOM1.Paint += widDefaultDOM_Paint;
            // 
            // ucdomTraderOuter1
            // 
            ucdomTraderOuter1.Dock = DockStyle.Fill;
            ucdomTraderOuter1.Location = new Point(1, 26);
            ucdomTraderOuter1.Name = "ucdomTraderOuter1";
            ucdomTraderOuter1.Size = new Size(358, 645);
            ucdomTraderOuter1.TabIndex = 0;
            ucdomTraderOuter1.SelectedInstrumentChanged += DomTrader_SelectedInstrumentChanged;
            ucdomTraderOuter1.FocusChanged += ucdomTraderOuter_FocusChanged;
            // 
            // frmDOMTrader
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1222, 820);
            Controls.Add(widContainer);
            Name = "frmDOMTrader";
            Padding = new Padding(2);
            Text = "DOM Trader";
            FormClosing += frmDOMTrader_FormClosing;
            Load += frmDOMTrader_Load;
            widContainer.ResumeLayout(false);
            widDefaultDOM3.ResumeLayout(false);
            widDefaultDOM2.ResumeLayout(false);
            widDefaultDOM1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
