namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAddAutomation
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddAutomation));
            this.ucAutomation1 = new ucAutomationDetail();
            this.swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.SuspendLayout();
            // 
            // ucAutomation1
            // 
            this.ucAutomation1.AllowEdit = true;
            this.ucAutomation1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(24)))), ((int)(((byte)(26)))));
            this.ucAutomation1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAutomation1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucAutomation1.Location = new System.Drawing.Point(0, 0);
            this.ucAutomation1.Name = "ucAutomation1";
            this.ucAutomation1.Padding = new System.Windows.Forms.Padding(4);
            this.ucAutomation1.ShowChart = false;
            this.ucAutomation1.ShowInfo = false;
            this.ucAutomation1.ShowRunActionsButtons = false;
            this.ucAutomation1.Size = new System.Drawing.Size(650, 739);
            this.ucAutomation1.TabIndex = 0;
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Add Automation";
            this.swFormFooter1.BackColor = System.Drawing.Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Cancel";
            this.swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.swFormFooter1.Location = new System.Drawing.Point(0, 739);
            this.swFormFooter1.Margin = new System.Windows.Forms.Padding(2);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = false;
            this.swFormFooter1.Size = new System.Drawing.Size(650, 50);
            this.swFormFooter1.TabIndex = 115;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // frmAddAutomation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(650, 789);
            this.Controls.Add(this.ucAutomation1);
            this.Controls.Add(this.swFormFooter1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddAutomation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Automation";
            this.ResumeLayout(false);
        }

        #endregion

        private ucAutomationDetail ucAutomation1;
        private Sandwich.CustomControls.swFormFooter swFormFooter1;
    }
}
