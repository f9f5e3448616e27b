/*
 * Hosts one ucWatchList control filling the whole client area inside a dockable panel, and
 * supplies the tab icon from an image resource.
 */
using Sandwich.Theming;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    public class frmSWWatchList : DockContent, IIconProvider
    {
        private System.ComponentModel.IContainer components = null;
        private ucWatchList ucWatchList1;

        public frmSWWatchList()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Converts the WatchList_Black image resource into an Icon for the dock tab.
        /// </summary>
        public Icon GetTabIcon()
        {
            return Sandwich.Forms.Utils.IconFromImage(Properties.Resources.WatchList_Black);
        }

        private async void WatchList_Load(object sender, EventArgs e)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this branch is skipped here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ucWatchList1 = new ucWatchList();
            SuspendLayout();
            // 
            // ucWatchList1
            // 
            ucWatchList1.Dock = DockStyle.Fill;
            ucWatchList1.Location = new Point(0, 0);
            ucWatchList1.Name = "ucWatchList1";
            ucWatchList1.Size = new Size(758, 449);
            ucWatchList1.TabIndex = 0;
            // 
            // WatchList
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(758, 449);
            Controls.Add(ucWatchList1);
            Name = "WatchList";
            Text = "WatchList";
            Load += WatchList_Load;
            ResumeLayout(false);
        }
    }
}
