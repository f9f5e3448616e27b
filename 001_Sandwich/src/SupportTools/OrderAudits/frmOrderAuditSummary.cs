/*
 * Shows a window holding one order audit summary control, docked to fill it with filters shown;
 * the icon comes from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.SupportTools.OrderAudits
{
    public class frmOrderAuditSummary : Form
    {
        private IContainer components;
        private ucOrderAuditSummary ucOrderAuditSummary1;

        public frmOrderAuditSummary()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Base disposal runs on both paths, whether or not disposing is true.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmOrderAuditSummary));
            this.ucOrderAuditSummary1 = new ucOrderAuditSummary();
            this.SuspendLayout();
            // 
            // ucOrderAuditSummary1
            // 
            this.ucOrderAuditSummary1.BackColor = Color.White;
            this.ucOrderAuditSummary1.Dock = DockStyle.Fill;
            this.ucOrderAuditSummary1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucOrderAuditSummary1.Location = new Point(0, 0);
            this.ucOrderAuditSummary1.Name = "ucOrderAuditSummary1";
            this.ucOrderAuditSummary1.ShowFilters = true;
            this.ucOrderAuditSummary1.Size = new Size(1319, 701);
            this.ucOrderAuditSummary1.TabIndex = 0;
            // 
            // frmOrderAuditSummary
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1319, 701);
            this.Controls.Add(this.ucOrderAuditSummary1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "frmOrderAuditSummary";
            this.Text = "Order Audit Summary";
            this.ResumeLayout(false);
        }
    }
}
