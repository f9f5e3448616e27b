namespace Sandwich.PortfolioManager.Forms
{
    partial class frmAbout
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblCopyWrite = new Sandwich.CustomControls.swLabel();
            this.picSandwichLogo = new System.Windows.Forms.PictureBox();
            this.picSandwich = new System.Windows.Forms.PictureBox();
            this.pnlFooterSeparator = new System.Windows.Forms.Panel();
            this.lblMailTo = new Sandwich.CustomControls.swLinkLabel();
            this.lblTermsOfService = new Sandwich.CustomControls.swLinkLabel();
            this.lblReleaseNotes = new Sandwich.CustomControls.swLinkLabel();
            this.lblCurrentVersion = new Sandwich.CustomControls.swLabel();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwichLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwich)).BeginInit();
            this.SuspendLayout();
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 388);
            this.panel4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(362, 0);
            this.panel4.TabIndex = 17;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblCopyWrite);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 388);
            this.panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(362, 46);
            this.panel3.TabIndex = 16;
            // 
            // lblCopyWrite
            // 
            this.lblCopyWrite.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCopyWrite.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblCopyWrite.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblCopyWrite.Location = new System.Drawing.Point(0, 0);
            this.lblCopyWrite.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCopyWrite.Name = "lblCopyWrite";
            this.lblCopyWrite.Size = new System.Drawing.Size(362, 46);
            this.lblCopyWrite.TabIndex = 22;
            this.lblCopyWrite.Text = "Example Markets LLC";
            this.lblCopyWrite.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picSandwichLogo
            // 
            this.picSandwichLogo.Dock = System.Windows.Forms.DockStyle.Top;
            this.picSandwichLogo.Image = global::Sandwich.Properties.Resources.Logo64;
            this.picSandwichLogo.Location = new System.Drawing.Point(0, 23);
            this.picSandwichLogo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.picSandwichLogo.Name = "picSandwichLogo";
            this.picSandwichLogo.Size = new System.Drawing.Size(362, 99);
            this.picSandwichLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picSandwichLogo.TabIndex = 0;
            this.picSandwichLogo.TabStop = false;
            this.picSandwichLogo.Click += new System.EventHandler(this.picWait_Click);
            // 
            // picSandwich
            // 
            this.picSandwich.Dock = System.Windows.Forms.DockStyle.Top;
            this.picSandwich.Image = global::Sandwich.Properties.Resources.Sandwich__2_;
            this.picSandwich.Location = new System.Drawing.Point(0, 122);
            this.picSandwich.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.picSandwich.Name = "picSandwich";
            this.picSandwich.Size = new System.Drawing.Size(362, 80);
            this.picSandwich.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picSandwich.TabIndex = 21;
            this.picSandwich.TabStop = false;
            // 
            // pnlFooterSeparator
            // 
            this.pnlFooterSeparator.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooterSeparator.Location = new System.Drawing.Point(0, 387);
            this.pnlFooterSeparator.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlFooterSeparator.Name = "pnlFooterSeparator";
            this.pnlFooterSeparator.Size = new System.Drawing.Size(362, 1);
            this.pnlFooterSeparator.TabIndex = 22;
            // 
            // lblMailTo
            // 
            this.lblMailTo.DisabledLinkColor = System.Drawing.Color.Gray;
            this.lblMailTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMailTo.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblMailTo.Location = new System.Drawing.Point(0, 300);
            this.lblMailTo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMailTo.Name = "lblMailTo";
            this.lblMailTo.Size = new System.Drawing.Size(362, 29);
            this.lblMailTo.TabIndex = 18;
            this.lblMailTo.TabStop = true;
            this.lblMailTo.Text = "support@examplemarkets.example";
            ((System.Windows.Forms.Label)this.lblMailTo).TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblMailTo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblMailTo_LinkClicked);
            // 
            // lblTermsOfService
            // 
            this.lblTermsOfService.DisabledLinkColor = System.Drawing.Color.Gray;
            this.lblTermsOfService.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTermsOfService.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblTermsOfService.Location = new System.Drawing.Point(0, 271);
            this.lblTermsOfService.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTermsOfService.Name = "lblTermsOfService";
            this.lblTermsOfService.Size = new System.Drawing.Size(362, 29);
            this.lblTermsOfService.TabIndex = 17;
            this.lblTermsOfService.TabStop = true;
            this.lblTermsOfService.Text = "Terms of Service";
            ((System.Windows.Forms.Label)this.lblTermsOfService).TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblTermsOfService.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblTermsOfService_LinkClicked);
            // 
            // lblReleaseNotes
            // 
            this.lblReleaseNotes.DisabledLinkColor = System.Drawing.Color.Gray;
            this.lblReleaseNotes.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblReleaseNotes.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblReleaseNotes.Location = new System.Drawing.Point(0, 242);
            this.lblReleaseNotes.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblReleaseNotes.Name = "lblReleaseNotes";
            this.lblReleaseNotes.Size = new System.Drawing.Size(362, 29);
            this.lblReleaseNotes.TabIndex = 16;
            this.lblReleaseNotes.TabStop = true;
            this.lblReleaseNotes.Text = "Release Notes";
            ((System.Windows.Forms.Label)this.lblReleaseNotes).TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblReleaseNotes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblReleaseNotes_LinkClicked);
            // 
            // lblCurrentVersion
            // 
            this.lblCurrentVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCurrentVersion.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblCurrentVersion.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblCurrentVersion.Location = new System.Drawing.Point(0, 202);
            this.lblCurrentVersion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            this.lblCurrentVersion.Size = new System.Drawing.Size(362, 40);
            this.lblCurrentVersion.TabIndex = 20;
            this.lblCurrentVersion.Text = "Version 1.0.0";
            this.lblCurrentVersion.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // frmAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(362, 434);
            this.Controls.Add(this.pnlFooterSeparator);
            this.Controls.Add(this.lblMailTo);
            this.Controls.Add(this.lblTermsOfService);
            this.Controls.Add(this.lblReleaseNotes);
            this.Controls.Add(this.lblCurrentVersion);
            this.Controls.Add(this.picSandwich);
            this.Controls.Add(this.picSandwichLogo);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.Padding = new System.Windows.Forms.Padding(0, 23, 0, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picSandwichLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwich)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private Sandwich.CustomControls.swLinkLabel lblReleaseNotes;
        private Sandwich.CustomControls.swLinkLabel lblTermsOfService;
        private Sandwich.CustomControls.swLabel lblCurrentVersion;
        private Sandwich.CustomControls.swLinkLabel lblMailTo;
        private System.Windows.Forms.PictureBox picSandwichLogo;
        private Sandwich.CustomControls.swLabel lblCopyWrite;
        private System.Windows.Forms.PictureBox picSandwich;
        private System.Windows.Forms.Panel pnlFooterSeparator;
    }
}
