namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAddCondition
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddCondition));
            this.pnlTradeType = new System.Windows.Forms.Panel();
            this.ddmTradeType = new Sandwich.CustomControls.swDropDownMenu();
            this.btnTime = new System.Windows.Forms.Button();
            this.btnPrice = new System.Windows.Forms.Button();
            this.swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlTriggers = new System.Windows.Forms.Panel();
            this.pnlTradeType.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTradeType
            // 
            this.pnlTradeType.Controls.Add(this.ddmTradeType);
            this.pnlTradeType.Controls.Add(this.btnTime);
            this.pnlTradeType.Controls.Add(this.btnPrice);
            this.pnlTradeType.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTradeType.Location = new System.Drawing.Point(4, 4);
            this.pnlTradeType.Name = "pnlTradeType";
            this.pnlTradeType.Padding = new System.Windows.Forms.Padding(10, 0, 0, 5);
            this.pnlTradeType.Size = new System.Drawing.Size(576, 40);
            this.pnlTradeType.TabIndex = 113;
            // 
            // ddmTradeType
            // 
            this.ddmTradeType.AllowEmptyDropDownOpen = false;
            this.ddmTradeType.AllowSingleItemDrop = true;
            this.ddmTradeType.BorderStyle = Sandwich.CustomControls.swBorderStyle.None;
            this.ddmTradeType.DisplayMember = null;
            this.ddmTradeType.Dock = System.Windows.Forms.DockStyle.Left;
            this.ddmTradeType.DropDownOpen = false;
            this.ddmTradeType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ddmTradeType.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ddmTradeType.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ddmTradeType.HasSubItems = false;
            this.ddmTradeType.HighlightSelectedItem = false;
            this.ddmTradeType.IsError = false;
            this.ddmTradeType.IsSelected = false;
            this.ddmTradeType.Location = new System.Drawing.Point(135, 0);
            this.ddmTradeType.Margin = new System.Windows.Forms.Padding(0);
            this.ddmTradeType.Name = "ddmTradeType";
            this.ddmTradeType.Renderer = null;
            this.ddmTradeType.SelectedItem = null;
            this.ddmTradeType.Size = new System.Drawing.Size(120, 35);
            this.ddmTradeType.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.ddmTradeType.TabIndex = 14;
            this.ddmTradeType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmTradeType.UseVisualStyleBackColor = false;
            this.ddmTradeType.Paint += new System.Windows.Forms.PaintEventHandler(this.TriggerType_Paint);
            // 
            // btnTime
            // 
            this.btnTime.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnTime.FlatAppearance.BorderSize = 0;
            this.btnTime.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTime.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnTime.ForeColor = System.Drawing.Color.White;
            this.btnTime.Location = new System.Drawing.Point(70, 0);
            this.btnTime.Margin = new System.Windows.Forms.Padding(0);
            this.btnTime.Name = "btnTime";
            this.btnTime.Size = new System.Drawing.Size(65, 35);
            this.btnTime.TabIndex = 9;
            this.btnTime.Text = "Time";
            this.btnTime.UseVisualStyleBackColor = true;
            this.btnTime.Click += new System.EventHandler(this.btnTriggerType_Click);
            this.btnTime.Paint += new System.Windows.Forms.PaintEventHandler(this.TriggerType_Paint);
            // 
            // btnPrice
            // 
            this.btnPrice.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnPrice.FlatAppearance.BorderSize = 0;
            this.btnPrice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrice.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnPrice.ForeColor = System.Drawing.Color.White;
            this.btnPrice.Location = new System.Drawing.Point(10, 0);
            this.btnPrice.Margin = new System.Windows.Forms.Padding(0);
            this.btnPrice.Name = "btnPrice";
            this.btnPrice.Size = new System.Drawing.Size(60, 35);
            this.btnPrice.TabIndex = 8;
            this.btnPrice.Text = "Price";
            this.btnPrice.UseVisualStyleBackColor = true;
            this.btnPrice.Click += new System.EventHandler(this.btnTriggerType_Click);
            this.btnPrice.Paint += new System.Windows.Forms.PaintEventHandler(this.TriggerType_Paint);
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Add Condition";
            this.swFormFooter1.BackColor = System.Drawing.Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Cancel";
            this.swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.swFormFooter1.Location = new System.Drawing.Point(0, 220);
            this.swFormFooter1.Margin = new System.Windows.Forms.Padding(2);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = false;
            this.swFormFooter1.Size = new System.Drawing.Size(584, 50);
            this.swFormFooter1.TabIndex = 114;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlTriggers);
            this.pnlMain.Controls.Add(this.pnlTradeType);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new System.Windows.Forms.Padding(4);
            this.pnlMain.Size = new System.Drawing.Size(584, 220);
            this.pnlMain.TabIndex = 115;
            // 
            // pnlTriggers
            // 
            this.pnlTriggers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTriggers.Location = new System.Drawing.Point(4, 44);
            this.pnlTriggers.Name = "pnlTriggers";
            this.pnlTriggers.Size = new System.Drawing.Size(576, 172);
            this.pnlTriggers.TabIndex = 114;
            // 
            // frmAddCondition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 270);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.swFormFooter1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddCondition";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Condition";
            this.Load += new System.EventHandler(this.frmAddCondition_Load);
            this.pnlTradeType.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlTradeType;
        private Sandwich.CustomControls.swDropDownMenu ddmTradeType;
        private System.Windows.Forms.Button btnTime;
        private System.Windows.Forms.Button btnPrice;
        private Sandwich.CustomControls.swFormFooter swFormFooter1;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlTriggers;
    }
}
