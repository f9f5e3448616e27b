namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucLimitMarket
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucLimitMarket));
            this.ucPriceInput1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucPriceInput();
            this.tglPostOnly = new Sandwich.CustomControls.swToggle();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblInfoPostOnly = new Sandwich.CustomControls.swInfoLabel();
            this.lblMaxSlippage = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.swEditLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblInfoReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInfoMaxSlippage = new Sandwich.CustomControls.swInfoLabel();
            this.tglMaxSlippage = new Sandwich.CustomControls.swToggle();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucPriceInput1
            // 
            this.ucPriceInput1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucPriceInput1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ucPriceInput1.HeaderText = "Limit Price";
            this.ucPriceInput1.HeaderTextVisible = true;
            this.ucPriceInput1.Location = new System.Drawing.Point(0, 0);
            this.ucPriceInput1.Name = "ucPriceInput1";
            this.ucPriceInput1.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.ucPriceInput1.Price = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ucPriceInput1.ShowTimeInForce = true;
            this.ucPriceInput1.Size = new System.Drawing.Size(385, 57);
            this.ucPriceInput1.TabIndex = 0;
            this.ucPriceInput1.TimeInForce = MITEVEX.Engine.Exchanges.TimeInForce.None;
            this.ucPriceInput1.PriceChanged += new System.EventHandler(this.ucPriceInput1_PriceChanged);
            this.ucPriceInput1.TimeInForceChanged += new System.EventHandler(this.ucPriceInput1_TimeInForceChanged);
            // 
            // tglPostOnly
            // 
            this.tglPostOnly.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tglPostOnly.Checked = false;
            this.tglPostOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglPostOnly.Location = new System.Drawing.Point(128, 0);
            this.tglPostOnly.Name = "tglPostOnly";
            this.tglPostOnly.Size = new System.Drawing.Size(38, 19);
            this.tglPostOnly.TabIndex = 3;
            this.tglPostOnly.Text = null;
            // 
            // tglReduceOnly
            // 
            this.tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tglReduceOnly.Checked = false;
            this.tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglReduceOnly.Location = new System.Drawing.Point(128, 0);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 19);
            this.tglReduceOnly.TabIndex = 4;
            this.tglReduceOnly.Text = null;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblMaxSlippage, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 57);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(385, 100);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblInfoPostOnly);
            this.panel3.Controls.Add(this.tglPostOnly);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(23, 78);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(166, 19);
            this.panel3.TabIndex = 8;
            // 
            // lblInfoPostOnly
            // 
            this.lblInfoPostOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPostOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.lblInfoPostOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoPostOnly.HideInPrivacyMode = false;
            this.lblInfoPostOnly.InfoText = "Place a post only order";
            this.lblInfoPostOnly.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoPostOnly.Location = new System.Drawing.Point(0, 0);
            this.lblInfoPostOnly.Name = "lblInfoPostOnly";
            this.lblInfoPostOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoPostOnly.PrivacyModeReplacementText = "***";
            this.lblInfoPostOnly.Size = new System.Drawing.Size(128, 19);
            this.lblInfoPostOnly.TabIndex = 81;
            this.lblInfoPostOnly.Text = "Post Only";
            this.lblInfoPostOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoPostOnly.WidgetLabelFontSize = 15F;
            // 
            // lblMaxSlippage
            // 
            this.lblMaxSlippage.AlwaysShowPencil = true;
            this.lblMaxSlippage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMaxSlippage.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblMaxSlippage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblMaxSlippage.HideInPrivacyMode = false;
            this.lblMaxSlippage.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblMaxSlippage.Location = new System.Drawing.Point(195, 25);
            this.lblMaxSlippage.Name = "lblMaxSlippage";
            this.lblMaxSlippage.PrivacyModeReplacementText = "***";
            this.lblMaxSlippage.Size = new System.Drawing.Size(167, 25);
            this.lblMaxSlippage.TabIndex = 93;
            this.lblMaxSlippage.Text = "1%";
            this.lblMaxSlippage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMaxSlippage.WidgetLabelFontSize = 15F;
            this.lblMaxSlippage.Click += new System.EventHandler(this.lblMaxSlippage_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblInfoReduceOnly);
            this.panel2.Controls.Add(this.tglReduceOnly);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(23, 53);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(166, 19);
            this.panel2.TabIndex = 7;
            // 
            // lblInfoReduceOnly
            // 
            this.lblInfoReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.lblInfoReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoReduceOnly.HideInPrivacyMode = false;
            this.lblInfoReduceOnly.InfoText = "Place a reduce only order";
            this.lblInfoReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoReduceOnly.Location = new System.Drawing.Point(0, 0);
            this.lblInfoReduceOnly.Name = "lblInfoReduceOnly";
            this.lblInfoReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoReduceOnly.PrivacyModeReplacementText = "***";
            this.lblInfoReduceOnly.Size = new System.Drawing.Size(128, 19);
            this.lblInfoReduceOnly.TabIndex = 81;
            this.lblInfoReduceOnly.Text = "Reduce Only";
            this.lblInfoReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // label2
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.label2, 2);
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(23, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(339, 25);
            this.label2.TabIndex = 91;
            this.label2.Text = "Optional Parameters";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblInfoMaxSlippage);
            this.panel1.Controls.Add(this.tglMaxSlippage);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(23, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(166, 19);
            this.panel1.TabIndex = 6;
            // 
            // lblInfoMaxSlippage
            // 
            this.lblInfoMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMaxSlippage.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.lblInfoMaxSlippage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoMaxSlippage.HideInPrivacyMode = false;
            this.lblInfoMaxSlippage.InfoText = resources.GetString("lblInfoMaxSlippage.InfoText");
            this.lblInfoMaxSlippage.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoMaxSlippage.Location = new System.Drawing.Point(0, 0);
            this.lblInfoMaxSlippage.Name = "lblInfoMaxSlippage";
            this.lblInfoMaxSlippage.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoMaxSlippage.PrivacyModeReplacementText = "***";
            this.lblInfoMaxSlippage.Size = new System.Drawing.Size(128, 19);
            this.lblInfoMaxSlippage.TabIndex = 81;
            this.lblInfoMaxSlippage.Text = "Max Slippage*";
            this.lblInfoMaxSlippage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMaxSlippage.WidgetLabelFontSize = 15F;
            // 
            // tglMaxSlippage
            // 
            this.tglMaxSlippage.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tglMaxSlippage.Checked = false;
            this.tglMaxSlippage.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglMaxSlippage.Location = new System.Drawing.Point(128, 0);
            this.tglMaxSlippage.Name = "tglMaxSlippage";
            this.tglMaxSlippage.Size = new System.Drawing.Size(38, 19);
            this.tglMaxSlippage.TabIndex = 92;
            this.tglMaxSlippage.Text = null;
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Parameter Info";
            // 
            // ucLimitMarket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.ucPriceInput1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "ucLimitMarket";
            this.Size = new System.Drawing.Size(385, 157);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucPriceInput ucPriceInput1;
        private CustomControls.swToggle tglPostOnly;
        private CustomControls.swToggle tglReduceOnly;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CustomControls.swToggle tglMaxSlippage;
        private PortfolioManager.Forms.TradeDMA.Tickets.swEditLabel lblMaxSlippage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        private CustomControls.swInfoLabel lblInfoMaxSlippage;
        private System.Windows.Forms.Panel panel2;
        private CustomControls.swInfoLabel lblInfoReduceOnly;
        private System.Windows.Forms.Panel panel3;
        private CustomControls.swInfoLabel lblInfoPostOnly;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
