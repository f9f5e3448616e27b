namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAddAction
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddAction));
            this.tpnlSide = new System.Windows.Forms.TableLayoutPanel();
            this.rbtnSell = new Sandwich.CustomControls.swRadioButton();
            this.rbtnBuy = new Sandwich.CustomControls.swRadioButton();
            this.btnInstrumentSelection = new System.Windows.Forms.Button();
            this.btnAccountSelection = new System.Windows.Forms.Button();
            this.tpnlSelection = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ucAccountInfo1 = new Sandwich.PortfolioManager.Forms.TradeDMA.ucAccountInfo();
            this.pnlTickets = new System.Windows.Forms.Panel();
            this.ucTickets1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucTickets();
            this.tpnlFooter = new System.Windows.Forms.TableLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnAddAndClose = new System.Windows.Forms.Button();
            this.btnAddAction = new System.Windows.Forms.Button();
            this.tpnlSide.SuspendLayout();
            this.tpnlSelection.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlTickets.SuspendLayout();
            this.tpnlFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlSide
            // 
            this.tpnlSide.AutoSize = true;
            this.tpnlSide.ColumnCount = 2;
            this.tpnlSide.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlSide.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlSide.Controls.Add(this.rbtnSell, 1, 0);
            this.tpnlSide.Controls.Add(this.rbtnBuy, 0, 0);
            this.tpnlSide.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tpnlSide.Location = new System.Drawing.Point(15, 274);
            this.tpnlSide.Name = "tpnlSide";
            this.tpnlSide.RowCount = 2;
            this.tpnlSide.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlSide.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlSide.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlSide.Size = new System.Drawing.Size(396, 41);
            this.tpnlSide.TabIndex = 10;
            // 
            // rbtnSell
            // 
            this.rbtnSell.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnSell.AutoSize = true;
            this.rbtnSell.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Button;
            this.rbtnSell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnSell.FontBold = false;
            this.rbtnSell.FontSize = 9F;
            this.rbtnSell.HoverColor = null;
            this.rbtnSell.Location = new System.Drawing.Point(201, 3);
            this.rbtnSell.MinimumSize = new System.Drawing.Size(0, 35);
            this.rbtnSell.Name = "rbtnSell";
            this.rbtnSell.OverrideTheme = false;
            this.rbtnSell.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.rbtnSell.Size = new System.Drawing.Size(192, 35);
            this.rbtnSell.SlectionLineSide = null;
            this.rbtnSell.TabIndex = 3;
            this.rbtnSell.TabStop = true;
            this.rbtnSell.Text = "Sell";
            this.rbtnSell.UseVisualStyleBackColor = true;
            // 
            // rbtnBuy
            // 
            this.rbtnBuy.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnBuy.AutoSize = true;
            this.rbtnBuy.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Button;
            this.rbtnBuy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnBuy.FontBold = false;
            this.rbtnBuy.FontSize = 9F;
            this.rbtnBuy.HoverColor = null;
            this.rbtnBuy.Location = new System.Drawing.Point(3, 3);
            this.rbtnBuy.MinimumSize = new System.Drawing.Size(0, 35);
            this.rbtnBuy.Name = "rbtnBuy";
            this.rbtnBuy.OverrideTheme = false;
            this.rbtnBuy.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.rbtnBuy.Size = new System.Drawing.Size(192, 35);
            this.rbtnBuy.SlectionLineSide = null;
            this.rbtnBuy.TabIndex = 2;
            this.rbtnBuy.TabStop = true;
            this.rbtnBuy.Text = "Buy";
            this.rbtnBuy.UseVisualStyleBackColor = true;
            // 
            // btnInstrumentSelection
            // 
            this.btnInstrumentSelection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnInstrumentSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnInstrumentSelection.FlatAppearance.BorderSize = 0;
            this.btnInstrumentSelection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInstrumentSelection.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnInstrumentSelection.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnInstrumentSelection.Location = new System.Drawing.Point(0, 0);
            this.btnInstrumentSelection.Margin = new System.Windows.Forms.Padding(0);
            this.btnInstrumentSelection.Name = "btnInstrumentSelection";
            this.btnInstrumentSelection.Size = new System.Drawing.Size(213, 50);
            this.btnInstrumentSelection.TabIndex = 1;
            this.btnInstrumentSelection.Tag = "";
            this.btnInstrumentSelection.UseVisualStyleBackColor = true;
            // 
            // btnAccountSelection
            // 
            this.btnAccountSelection.AutoEllipsis = true;
            this.btnAccountSelection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnAccountSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAccountSelection.FlatAppearance.BorderSize = 0;
            this.btnAccountSelection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAccountSelection.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnAccountSelection.Image = Sandwich.Properties.Resources.Binance;
            this.btnAccountSelection.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAccountSelection.Location = new System.Drawing.Point(213, 0);
            this.btnAccountSelection.Margin = new System.Windows.Forms.Padding(0);
            this.btnAccountSelection.MinimumSize = new System.Drawing.Size(175, 0);
            this.btnAccountSelection.Name = "btnAccountSelection";
            this.btnAccountSelection.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.btnAccountSelection.Size = new System.Drawing.Size(213, 50);
            this.btnAccountSelection.TabIndex = 9;
            this.btnAccountSelection.Tag = "";
            this.btnAccountSelection.UseVisualStyleBackColor = true;
            // 
            // tpnlSelection
            // 
            this.tpnlSelection.ColumnCount = 2;
            this.tpnlSelection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlSelection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlSelection.Controls.Add(this.btnInstrumentSelection, 0, 0);
            this.tpnlSelection.Controls.Add(this.btnAccountSelection, 1, 0);
            this.tpnlSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlSelection.Location = new System.Drawing.Point(4, 4);
            this.tpnlSelection.Margin = new System.Windows.Forms.Padding(2);
            this.tpnlSelection.Name = "tpnlSelection";
            this.tpnlSelection.RowCount = 1;
            this.tpnlSelection.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlSelection.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlSelection.Size = new System.Drawing.Size(426, 50);
            this.tpnlSelection.TabIndex = 11;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ucAccountInfo1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnlTickets, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tpnlSelection, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 54F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 94F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(434, 481);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // ucAccountInfo1
            // 
            this.ucAccountInfo1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucAccountInfo1.Location = new System.Drawing.Point(4, 387);
            this.ucAccountInfo1.Margin = new System.Windows.Forms.Padding(2);
            this.ucAccountInfo1.Name = "ucAccountInfo1";
            this.ucAccountInfo1.Padding = new System.Windows.Forms.Padding(15, 1, 15, 5);
            this.ucAccountInfo1.Purpose = Sandwich.PortfolioManager.Forms.TradeDMA.ucAccountInfo.AccountInfoPurpose.DMA;
            this.ucAccountInfo1.ShowMarginInfo = true;
            this.ucAccountInfo1.Size = new System.Drawing.Size(426, 90);
            this.ucAccountInfo1.TabIndex = 14;
            this.ucAccountInfo1.AvailableBalance_Clicked += new System.EventHandler<Sandwich.PortfolioManager.Forms.TradeDMA.AvailableBalanceEventArgs>(this.ucAccountInfo1_AvailableBalance_Clicked);
            // 
            // pnlTickets
            // 
            this.pnlTickets.AutoSize = true;
            this.pnlTickets.Controls.Add(this.ucTickets1);
            this.pnlTickets.Controls.Add(this.tpnlSide);
            this.pnlTickets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTickets.Location = new System.Drawing.Point(4, 58);
            this.pnlTickets.Margin = new System.Windows.Forms.Padding(2);
            this.pnlTickets.Name = "pnlTickets";
            this.pnlTickets.Padding = new System.Windows.Forms.Padding(15, 10, 15, 10);
            this.pnlTickets.Size = new System.Drawing.Size(426, 325);
            this.pnlTickets.TabIndex = 13;
            // 
            // ucTickets1
            // 
            this.ucTickets1.AutoSize = true;
            this.ucTickets1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucTickets1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTickets1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucTickets1.Location = new System.Drawing.Point(15, 10);
            this.ucTickets1.Name = "ucTickets1";
            this.ucTickets1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.ucTickets1.Purpose = MITEVEX.Models.UIModels.TicketsPurpose.AddAction;
            this.ucTickets1.ShowQuickTradeTicket = false;
            this.ucTickets1.Size = new System.Drawing.Size(396, 264);
            this.ucTickets1.TabIndex = 11;
            this.ucTickets1.SelectedTicketChanged += new System.EventHandler(this.ucTickets1_SelectedTicketChanged);
            this.ucTickets1.ReduceOnlyCheckChanged += new System.EventHandler(this.ucTickets1_ReduceOnlyCheckChanged);
            // 
            // tpnlFooter
            // 
            this.tpnlFooter.ColumnCount = 3;
            this.tpnlFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333332F));
            this.tpnlFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333332F));
            this.tpnlFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333332F));
            this.tpnlFooter.Controls.Add(this.btnClose, 2, 0);
            this.tpnlFooter.Controls.Add(this.btnAddAndClose, 1, 0);
            this.tpnlFooter.Controls.Add(this.btnAddAction, 0, 0);
            this.tpnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tpnlFooter.Location = new System.Drawing.Point(0, 646);
            this.tpnlFooter.Name = "tpnlFooter";
            this.tpnlFooter.RowCount = 1;
            this.tpnlFooter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlFooter.Size = new System.Drawing.Size(434, 54);
            this.tpnlFooter.TabIndex = 13;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnClose.Location = new System.Drawing.Point(289, 0);
            this.btnClose.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(145, 54);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnAddAndClose
            // 
            this.btnAddAndClose.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddAndClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddAndClose.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAddAndClose.Location = new System.Drawing.Point(145, 0);
            this.btnAddAndClose.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnAddAndClose.Name = "btnAddAndClose";
            this.btnAddAndClose.Size = new System.Drawing.Size(143, 54);
            this.btnAddAndClose.TabIndex = 1;
            this.btnAddAndClose.Text = "Add && Close";
            this.btnAddAndClose.UseVisualStyleBackColor = true;
            this.btnAddAndClose.Click += new System.EventHandler(this.btnAddAndClose_Click);
            // 
            // btnAddAction
            // 
            this.btnAddAction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddAction.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddAction.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAddAction.Location = new System.Drawing.Point(0, 0);
            this.btnAddAction.Margin = new System.Windows.Forms.Padding(0);
            this.btnAddAction.Name = "btnAddAction";
            this.btnAddAction.Size = new System.Drawing.Size(144, 54);
            this.btnAddAction.TabIndex = 0;
            this.btnAddAction.Text = "Add Action";
            this.btnAddAction.UseVisualStyleBackColor = true;
            this.btnAddAction.Click += new System.EventHandler(this.btnAddAction_Click);
            // 
            // frmAddAction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(434, 700);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.tpnlFooter);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 450);
            this.Name = "frmAddAction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Action";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAddAction_FormClosing);
            this.Load += new System.EventHandler(this.frmOrderEntry_Load);
            this.Resize += new System.EventHandler(this.frmAddAction_Resize);
            this.tpnlSide.ResumeLayout(false);
            this.tpnlSide.PerformLayout();
            this.tpnlSelection.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlTickets.ResumeLayout(false);
            this.pnlTickets.PerformLayout();
            this.tpnlFooter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnInstrumentSelection;
        private System.Windows.Forms.Button btnAccountSelection;
        private System.Windows.Forms.TableLayoutPanel tpnlSide;
        private System.Windows.Forms.TableLayoutPanel tpnlSelection;
        private Sandwich.CustomControls.swRadioButton rbtnSell;
        private Sandwich.CustomControls.swRadioButton rbtnBuy;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlTickets;
        private Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucTickets ucTickets1;
        private Sandwich.PortfolioManager.Forms.TradeDMA.ucAccountInfo ucAccountInfo1;
        private System.Windows.Forms.TableLayoutPanel tpnlFooter;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnAddAndClose;
        private System.Windows.Forms.Button btnAddAction;
    }
}
