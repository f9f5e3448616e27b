namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAutomationInsight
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAutomationInsight));
            this.ucAutomationInsight1 = new ucAutomationInsight();
            this.SuspendLayout();
            // 
            // ucAutomationInsight1
            // 
            this.ucAutomationInsight1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAutomationInsight1.Location = new System.Drawing.Point(0, 0);
            this.ucAutomationInsight1.Name = "ucAutomationInsight1";
            this.ucAutomationInsight1.ShowPopOut = false;
            this.ucAutomationInsight1.Size = new System.Drawing.Size(650, 821);
            this.ucAutomationInsight1.TabIndex = 0;
            // 
            // frmAutomationInsight
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(650, 821);
            this.Controls.Add(this.ucAutomationInsight1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAutomationInsight";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Automation Detail - ";
            this.Load += new System.EventHandler(this.frmAutomationInsight_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private ucAutomationInsight ucAutomationInsight1;
    }
}
