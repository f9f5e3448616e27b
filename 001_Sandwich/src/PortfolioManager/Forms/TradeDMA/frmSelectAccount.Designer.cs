namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class frmSelectAccount
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelectAccount));
            ucFormFooter1 = new CustomControls.swFormFooter();
            clbAvailableAccounts = new CustomControls.swListBox();
            panel1 = new Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // ucFormFooter1
            // 
            ucFormFooter1.AcceptButtonEnabled = true;
            ucFormFooter1.AcceptButtonText = "Proceed";
            ucFormFooter1.BackColor = Color.White;
            ucFormFooter1.CancelButtonEnabled = true;
            ucFormFooter1.CancelButtonText = "Cancel";
            ucFormFooter1.Dock = DockStyle.Bottom;
            ucFormFooter1.Location = new Point(0, 173);
            ucFormFooter1.Margin = new Padding(5, 3, 5, 3);
            ucFormFooter1.Name = "ucFormFooter1";
            ucFormFooter1.Padding = new Padding(0, 1, 0, 0);
            ucFormFooter1.ShowSideBorders = false;
            ucFormFooter1.ShowTopBorder = true;
            ucFormFooter1.Size = new Size(270, 45);
            ucFormFooter1.TabIndex = 16;
            ucFormFooter1.Accept += ucFormFooter1_Accept;
            ucFormFooter1.Cancel += ucFormFooter1_Cancel;
            // 
            // clbAvailableAccounts
            // 
            clbAvailableAccounts.AllowDrop = true;
            clbAvailableAccounts.BackColor = Color.White;
            clbAvailableAccounts.BorderStyle = BorderStyle.None;
            clbAvailableAccounts.Dock = DockStyle.Fill;
            clbAvailableAccounts.DrawMode = DrawMode.OwnerDrawFixed;
            clbAvailableAccounts.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            clbAvailableAccounts.FormattingEnabled = true;
            clbAvailableAccounts.IntegralHeight = false;
            clbAvailableAccounts.ItemHeight = 30;
            clbAvailableAccounts.Location = new Point(10, 10);
            clbAvailableAccounts.Margin = new Padding(4, 3, 4, 3);
            clbAvailableAccounts.Name = "clbAvailableAccounts";
            clbAvailableAccounts.ShowBorder = false;
            clbAvailableAccounts.Size = new Size(250, 153);
            clbAvailableAccounts.TabIndex = 17;
            clbAvailableAccounts.SelectedIndexChanged += clbAvailableAccounts_SelectedIndexChanged;
            clbAvailableAccounts.DoubleClick += clbAvailableAccounts_DoubleClick;
            // 
            // panel1
            // 
            panel1.Controls.Add(clbAvailableAccounts);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(10);
            panel1.Size = new Size(270, 173);
            panel1.TabIndex = 18;
            // 
            // frmSelectAccount
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(270, 218);
            Controls.Add(panel1);
            Controls.Add(ucFormFooter1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSelectAccount";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Select Account";
            Load += frmSelectAccount_Load;
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private CustomControls.swFormFooter ucFormFooter1;
        private Sandwich.CustomControls.swListBox clbAvailableAccounts;
        private Panel panel1;
    }
}
