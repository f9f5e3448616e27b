using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class swOrdersTable
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // swOrdersTable
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "swOrdersTable";
            this.Load += new System.EventHandler(this.swOrdersTable_Load);
            this.VisibleChanged += new System.EventHandler(this.swOrdersTable_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
