using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAddCondition
    {
        private System.ComponentModel.IContainer components = null;

        private Panel pnlTradeType;
        private swDropDownMenu ddmTradeType;
        private Button btnTime;
        private Button btnPrice;
        private swFormFooter swFormFooter1;
        private Panel pnlMain;
        private Panel pnlTriggers;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddCondition));
            this.pnlTradeType = new Panel();
            this.ddmTradeType = new swDropDownMenu();
            this.btnTime = new Button();
            this.btnPrice = new Button();
            this.swFormFooter1 = new swFormFooter();
            this.pnlMain = new Panel();
            this.pnlTriggers = new Panel();
            this.pnlTradeType.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTradeType
            // 
            this.pnlTradeType.Controls.Add(this.ddmTradeType);
            this.pnlTradeType.Controls.Add(this.btnTime);
            this.pnlTradeType.Controls.Add(this.btnPrice);
            this.pnlTradeType.Dock = DockStyle.Top;
            this.pnlTradeType.Location = new Point(4, 4);
            this.pnlTradeType.Name = "pnlTradeType";
            this.pnlTradeType.Padding = new Padding(10, 0, 0, 5);
            this.pnlTradeType.Size = new Size(576, 40);
            this.pnlTradeType.TabIndex = 113;
            // 
            // ddmTradeType
            // 
            this.ddmTradeType.AllowEmptyDropDownOpen = false;
            this.ddmTradeType.AllowSingleItemDrop = true;
            this.ddmTradeType.BorderStyle = swBorderStyle.None;
            this.ddmTradeType.DisplayMember = null;
            this.ddmTradeType.Dock = DockStyle.Left;
            this.ddmTradeType.DropDownOpen = false;
            this.ddmTradeType.FlatStyle = FlatStyle.Flat;
            this.ddmTradeType.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.ddmTradeType.ForeColor = Color.FromArgb(230, 230, 230);
            this.ddmTradeType.HasSubItems = false;
            this.ddmTradeType.HighlightSelectedItem = false;
            this.ddmTradeType.IsError = false;
            this.ddmTradeType.IsSelected = false;
            this.ddmTradeType.Location = new Point(135, 0);
            this.ddmTradeType.Margin = new Padding(0);
            this.ddmTradeType.Name = "ddmTradeType";
            this.ddmTradeType.Renderer = null;
            this.ddmTradeType.SelectedItem = null;
            this.ddmTradeType.Size = new Size(120, 35);
            this.ddmTradeType.StyleOption = ThemeStyleOption.StyleOptionTwo;
            this.ddmTradeType.TabIndex = 14;
            this.ddmTradeType.TextAlign = ContentAlignment.MiddleLeft;
            this.ddmTradeType.UseVisualStyleBackColor = false;
            this.ddmTradeType.Paint += new PaintEventHandler(this.TriggerType_Paint);
            // 
            // btnTime
            // 
            this.btnTime.Dock = DockStyle.Left;
            this.btnTime.FlatAppearance.BorderSize = 0;
            this.btnTime.FlatStyle = FlatStyle.Flat;
            this.btnTime.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnTime.ForeColor = Color.White;
            this.btnTime.Location = new Point(70, 0);
            this.btnTime.Margin = new Padding(0);
            this.btnTime.Name = "btnTime";
            this.btnTime.Size = new Size(65, 35);
            this.btnTime.TabIndex = 9;
            this.btnTime.Text = "Time";
            this.btnTime.UseVisualStyleBackColor = true;
            this.btnTime.Click += new System.EventHandler(this.btnTriggerType_Click);
            this.btnTime.Paint += new PaintEventHandler(this.TriggerType_Paint);
            // 
            // btnPrice
            // 
            this.btnPrice.Dock = DockStyle.Left;
            this.btnPrice.FlatAppearance.BorderSize = 0;
            this.btnPrice.FlatStyle = FlatStyle.Flat;
            this.btnPrice.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnPrice.ForeColor = Color.White;
            this.btnPrice.Location = new Point(10, 0);
            this.btnPrice.Margin = new Padding(0);
            this.btnPrice.Name = "btnPrice";
            this.btnPrice.Size = new Size(60, 35);
            this.btnPrice.TabIndex = 8;
            this.btnPrice.Text = "Price";
            this.btnPrice.UseVisualStyleBackColor = true;
            this.btnPrice.Click += new System.EventHandler(this.btnTriggerType_Click);
            this.btnPrice.Paint += new PaintEventHandler(this.TriggerType_Paint);
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Add Condition";
            this.swFormFooter1.BackColor = Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Cancel";
            this.swFormFooter1.Dock = DockStyle.Bottom;
            this.swFormFooter1.Location = new Point(0, 220);
            this.swFormFooter1.Margin = new Padding(2);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = false;
            this.swFormFooter1.Size = new Size(584, 50);
            this.swFormFooter1.TabIndex = 114;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlTriggers);
            this.pnlMain.Controls.Add(this.pnlTradeType);
            this.pnlMain.Dock = DockStyle.Fill;
            this.pnlMain.Location = new Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new Padding(4);
            this.pnlMain.Size = new Size(584, 220);
            this.pnlMain.TabIndex = 115;
            // 
            // pnlTriggers
            // 
            this.pnlTriggers.Dock = DockStyle.Fill;
            this.pnlTriggers.Location = new Point(4, 44);
            this.pnlTriggers.Name = "pnlTriggers";
            this.pnlTriggers.Size = new Size(576, 172);
            this.pnlTriggers.TabIndex = 114;
            // 
            // frmAddCondition
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(584, 270);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.swFormFooter1);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddCondition";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Condition";
            this.Load += new System.EventHandler(this.frmAddCondition_Load);
            this.pnlTradeType.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
