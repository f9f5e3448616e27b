namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class frmSelectSpotInstrument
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelectSpotInstrument));
            this.ucFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.clbAvailableInstruments = new Sandwich.CustomControls.swListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucFormFooter1
            // 
            this.ucFormFooter1.AcceptButtonEnabled = true;
            this.ucFormFooter1.AcceptButtonText = "Proceed";
            this.ucFormFooter1.BackColor = System.Drawing.Color.White;
            this.ucFormFooter1.CancelButtonEnabled = true;
            this.ucFormFooter1.CancelButtonText = "Cancel";
            this.ucFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFormFooter1.Location = new System.Drawing.Point(0, 173);
            this.ucFormFooter1.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucFormFooter1.Name = "ucFormFooter1";
            this.ucFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.ucFormFooter1.ShowSideBorders = false;
            this.ucFormFooter1.ShowTopBorder = true;
            this.ucFormFooter1.Size = new System.Drawing.Size(270, 45);
            this.ucFormFooter1.TabIndex = 16;
            this.ucFormFooter1.Accept += new System.EventHandler(this.ucFormFooter1_Accept);
            this.ucFormFooter1.Cancel += new System.EventHandler(this.ucFormFooter1_Cancel);
            // 
            // clbAvailableInstruments
            // 
            this.clbAvailableInstruments.AllowDrop = true;
            this.clbAvailableInstruments.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            this.clbAvailableInstruments.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.clbAvailableInstruments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbAvailableInstruments.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.clbAvailableInstruments.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.clbAvailableInstruments.FormattingEnabled = true;
            this.clbAvailableInstruments.IntegralHeight = false;
            this.clbAvailableInstruments.ItemHeight = 30;
            this.clbAvailableInstruments.Location = new System.Drawing.Point(10, 10);
            this.clbAvailableInstruments.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.clbAvailableInstruments.Name = "clbAvailableInstruments";
            this.clbAvailableInstruments.ShowBorder = false;
            this.clbAvailableInstruments.Size = new System.Drawing.Size(250, 153);
            this.clbAvailableInstruments.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.clbAvailableInstruments.TabIndex = 17;
            this.clbAvailableInstruments.SelectedIndexChanged += new System.EventHandler(this.clbAvailableInstruments_SelectedIndexChanged);
            this.clbAvailableInstruments.DoubleClick += new System.EventHandler(this.clbAvailableInstruments_DoubleClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.clbAvailableInstruments);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(10);
            this.panel1.Size = new System.Drawing.Size(270, 173);
            this.panel1.TabIndex = 18;
            // 
            // frmSelectSpotInstrument
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(270, 218);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ucFormFooter1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSelectSpotInstrument";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Spot Instrument";
            this.Load += new System.EventHandler(this.frmSelectInstrument_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Sandwich.CustomControls.swFormFooter ucFormFooter1;
        private Sandwich.CustomControls.swListBox clbAvailableInstruments;
        private System.Windows.Forms.Panel panel1;
    }
}
