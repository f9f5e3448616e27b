using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucLimitMarket
    {
        private IContainer components = null;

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucLimitMarket));
            this.ucPriceInput1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucPriceInput();
            this.tglPostOnly = new Sandwich.CustomControls.swToggle();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.tpnlOptionalParameters = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblInfoPostOnly = new Sandwich.CustomControls.swInfoLabel();
            this.lblMaxSlippage = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.swEditLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblInfoReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.label2 = new Sandwich.CustomControls.swLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInfoMaxSlippage = new Sandwich.CustomControls.swInfoLabel();
            this.tglMaxSlippage = new Sandwich.CustomControls.swToggle();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tpnlLimitPrice = new System.Windows.Forms.TableLayoutPanel();
            this.ucTimeInForce1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucTimeInForce();
            this.tpnlOptionalParameters.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpnlLimitPrice.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucPriceInput1
            // 
            this.ucPriceInput1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucPriceInput1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ucPriceInput1.HeaderText = "Limit Price";
            this.ucPriceInput1.HeaderTextVisible = true;
            this.ucPriceInput1.Location = new System.Drawing.Point(0, 0);
            this.ucPriceInput1.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.ucPriceInput1.Name = "ucPriceInput1";
            this.ucPriceInput1.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.ucPriceInput1.Price = ((decimal?)(new decimal(new int[] { 0, 0, 0, 0 })));
            this.ucPriceInput1.Size = new System.Drawing.Size(262, 60);
            this.ucPriceInput1.TabIndex = 0;
            this.ucPriceInput1.PriceChanged += new System.EventHandler(this.ucPriceInput1_PriceChanged);
            // 
            // tglPostOnly
            // 
            this.tglPostOnly.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tglPostOnly.Checked = false;
            this.tglPostOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglPostOnly.Location = new System.Drawing.Point(126, 0);
            this.tglPostOnly.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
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
            this.tglReduceOnly.Location = new System.Drawing.Point(126, 0);
            this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 19);
            this.tglReduceOnly.TabIndex = 4;
            this.tglReduceOnly.Text = null;
            this.tglReduceOnly.CheckedChanged += new System.EventHandler(this.OnReduceOnlyChanged);
            // 
            // tpnlOptionalParameters
            // 
            this.tpnlOptionalParameters.AutoSize = true;
            this.tpnlOptionalParameters.ColumnCount = 2;
            this.tpnlOptionalParameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOptionalParameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOptionalParameters.Controls.Add(this.panel3, 0, 3);
            this.tpnlOptionalParameters.Controls.Add(this.lblMaxSlippage, 1, 1);
            this.tpnlOptionalParameters.Controls.Add(this.panel2, 0, 2);
            this.tpnlOptionalParameters.Controls.Add(this.label2, 0, 0);
            this.tpnlOptionalParameters.Controls.Add(this.panel1, 0, 1);
            this.tpnlOptionalParameters.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlOptionalParameters.Location = new System.Drawing.Point(0, 60);
            this.tpnlOptionalParameters.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlOptionalParameters.Name = "tpnlOptionalParameters";
            this.tpnlOptionalParameters.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlOptionalParameters.RowCount = 4;
            this.tpnlOptionalParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlOptionalParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlOptionalParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlOptionalParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlOptionalParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOptionalParameters.Size = new System.Drawing.Size(385, 100);
            this.tpnlOptionalParameters.TabIndex = 5;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblInfoPostOnly);
            this.panel3.Controls.Add(this.tglPostOnly);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(24, 78);
            this.panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(164, 19);
            this.panel3.TabIndex = 8;
            // 
            // lblInfoPostOnly
            // 
            this.lblInfoPostOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPostOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoPostOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoPostOnly.HideInPrivacyMode = false;
            this.lblInfoPostOnly.InfoText = "Place a post only order";
            this.lblInfoPostOnly.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoPostOnly.Location = new System.Drawing.Point(0, 0);
            this.lblInfoPostOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoPostOnly.Name = "lblInfoPostOnly";
            this.lblInfoPostOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoPostOnly.PrivacyModeReplacementText = "***";
            this.lblInfoPostOnly.Size = new System.Drawing.Size(126, 19);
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
            this.lblMaxSlippage.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblMaxSlippage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblMaxSlippage.HideInPrivacyMode = false;
            this.lblMaxSlippage.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblMaxSlippage.Location = new System.Drawing.Point(196, 25);
            this.lblMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMaxSlippage.Name = "lblMaxSlippage";
            this.lblMaxSlippage.PrivacyModeReplacementText = "***";
            this.lblMaxSlippage.Size = new System.Drawing.Size(165, 25);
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
            this.panel2.Location = new System.Drawing.Point(24, 53);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(164, 19);
            this.panel2.TabIndex = 7;
            // 
            // lblInfoReduceOnly
            // 
            this.lblInfoReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoReduceOnly.HideInPrivacyMode = false;
            this.lblInfoReduceOnly.InfoText = "Place a reduce only order";
            this.lblInfoReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoReduceOnly.Location = new System.Drawing.Point(0, 0);
            this.lblInfoReduceOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoReduceOnly.Name = "lblInfoReduceOnly";
            this.lblInfoReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoReduceOnly.PrivacyModeReplacementText = "***";
            this.lblInfoReduceOnly.Size = new System.Drawing.Size(126, 19);
            this.lblInfoReduceOnly.TabIndex = 81;
            this.lblInfoReduceOnly.Text = "Reduce Only";
            this.lblInfoReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // label2
            // 
            this.tpnlOptionalParameters.SetColumnSpan(this.label2, 2);
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.label2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.label2.HideInPrivacyMode = false;
            this.label2.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.label2.Location = new System.Drawing.Point(24, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.PrivacyModeReplacementText = "***";
            this.label2.Size = new System.Drawing.Size(337, 25);
            this.label2.TabIndex = 91;
            this.label2.Text = "Optional Parameters";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblInfoMaxSlippage);
            this.panel1.Controls.Add(this.tglMaxSlippage);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(24, 28);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(164, 19);
            this.panel1.TabIndex = 6;
            // 
            // lblInfoMaxSlippage
            // 
            this.lblInfoMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMaxSlippage.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoMaxSlippage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoMaxSlippage.HideInPrivacyMode = false;
            this.lblInfoMaxSlippage.InfoText = resources.GetString("lblInfoMaxSlippage.InfoText");
            this.lblInfoMaxSlippage.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoMaxSlippage.Location = new System.Drawing.Point(0, 0);
            this.lblInfoMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoMaxSlippage.Name = "lblInfoMaxSlippage";
            this.lblInfoMaxSlippage.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoMaxSlippage.PrivacyModeReplacementText = "***";
            this.lblInfoMaxSlippage.Size = new System.Drawing.Size(126, 19);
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
            this.tglMaxSlippage.Location = new System.Drawing.Point(126, 0);
            this.tglMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tglMaxSlippage.Name = "tglMaxSlippage";
            this.tglMaxSlippage.Size = new System.Drawing.Size(38, 19);
            this.tglMaxSlippage.TabIndex = 92;
            this.tglMaxSlippage.Text = null;
            this.tglMaxSlippage.CheckedChanged += new System.EventHandler(this.tglMaxSlippage_CheckedChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Parameter Info";
            // 
            // tpnlLimitPrice
            // 
            this.tpnlLimitPrice.ColumnCount = 2;
            this.tpnlLimitPrice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlLimitPrice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tpnlLimitPrice.Controls.Add(this.ucPriceInput1, 0, 0);
            this.tpnlLimitPrice.Controls.Add(this.ucTimeInForce1, 1, 0);
            this.tpnlLimitPrice.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlLimitPrice.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tpnlLimitPrice.Location = new System.Drawing.Point(0, 0);
            this.tpnlLimitPrice.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlLimitPrice.Name = "tpnlLimitPrice";
            this.tpnlLimitPrice.RowCount = 1;
            this.tpnlLimitPrice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlLimitPrice.Size = new System.Drawing.Size(385, 60);
            this.tpnlLimitPrice.TabIndex = 6;
            // 
            // ucTimeInForce1
            // 
            this.ucTimeInForce1.ButtonBorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.ucTimeInForce1.ButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.ucTimeInForce1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucTimeInForce1.DropDownHeight = 30;
            this.ucTimeInForce1.LabelHeight = 17;
            this.ucTimeInForce1.LabelTextAlignment = System.Drawing.ContentAlignment.BottomLeft;
            this.ucTimeInForce1.Location = new System.Drawing.Point(268, 0);
            this.ucTimeInForce1.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.ucTimeInForce1.Name = "ucTimeInForce1";
            this.ucTimeInForce1.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.ucTimeInForce1.Size = new System.Drawing.Size(117, 60);
            this.ucTimeInForce1.TabIndex = 1;
            this.ucTimeInForce1.TimeInForce = MITEVEX.Models.EngineModels.TimeInForce.Unknown;
            this.ucTimeInForce1.TimeInForceChanged += new System.EventHandler(this.ucTimeInForce1_TimeInForceChanged);
            // 
            // ucLimitMarket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlOptionalParameters);
            this.Controls.Add(this.tpnlLimitPrice);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucLimitMarket";
            this.Size = new System.Drawing.Size(385, 162);
            this.tpnlOptionalParameters.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tpnlLimitPrice.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucPriceInput ucPriceInput1;
        private Sandwich.CustomControls.swToggle tglPostOnly;
        private Sandwich.CustomControls.swToggle tglReduceOnly;
        private TableLayoutPanel tpnlOptionalParameters;
        private Sandwich.CustomControls.swToggle tglMaxSlippage;
        private Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.swEditLabel lblMaxSlippage;
        private CustomControls.swLabel label2;
        private Panel panel1;
        private CustomControls.swInfoLabel lblInfoMaxSlippage;
        private Panel panel2;
        private CustomControls.swInfoLabel lblInfoReduceOnly;
        private Panel panel3;
        private CustomControls.swInfoLabel lblInfoPostOnly;
        private ToolTip toolTip1;
        private TableLayoutPanel tpnlLimitPrice;
        private Tickets.ucTimeInForce ucTimeInForce1;
    }
}
