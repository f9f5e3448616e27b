namespace Sandwich.SupportTools.CheckForUpdates
{
    partial class frmCheckForUpdates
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCheckForUpdates));
            this.pnlMid = new System.Windows.Forms.Panel();
            this.ucFooter = new Sandwich.CustomControls.swFormFooter();
            this.lblUpdateVersion = new Sandwich.CustomControls.swLabel();
            this.lblCurrentVersion = new Sandwich.CustomControls.swLabel();
            this.lblUpdate = new Sandwich.CustomControls.swLabel();
            this.lblCurrent = new Sandwich.CustomControls.swLabel();
            this.lblReleaseNotes = new Sandwich.CustomControls.swLinkLabel();
            this.pgbBack = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.pgbFront = new System.Windows.Forms.Label();
            this.picLoading = new System.Windows.Forms.PictureBox();
            this.lblFeedback = new Sandwich.CustomControls.swLabel();
            this.picSandwichLogo = new System.Windows.Forms.PictureBox();
            this.picSandwich = new System.Windows.Forms.PictureBox();
            this.pnlMid.SuspendLayout();
            this.pgbBack.SuspendLayout();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwichLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwich)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMid
            // 
            this.pnlMid.Controls.Add(this.ucFooter);
            this.pnlMid.Controls.Add(this.lblUpdateVersion);
            this.pnlMid.Controls.Add(this.lblCurrentVersion);
            this.pnlMid.Controls.Add(this.lblUpdate);
            this.pnlMid.Controls.Add(this.lblCurrent);
            this.pnlMid.Controls.Add(this.lblReleaseNotes);
            this.pnlMid.Controls.Add(this.pgbBack);
            this.pnlMid.Controls.Add(this.picLoading);
            this.pnlMid.Controls.Add(this.lblFeedback);
            this.pnlMid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMid.Location = new System.Drawing.Point(0, 184);
            this.pnlMid.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlMid.Name = "pnlMid";
            this.pnlMid.Size = new System.Drawing.Size(377, 280);
            this.pnlMid.TabIndex = 14;
            // 
            // ucFooter
            // 
            this.ucFooter.AcceptButtonEnabled = true;
            this.ucFooter.AcceptButtonText = "Update && Restart";
            this.ucFooter.BackColor = System.Drawing.Color.White;
            this.ucFooter.CancelButtonEnabled = true;
            this.ucFooter.CancelButtonText = "Cancel";
            this.ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFooter.Location = new System.Drawing.Point(0, 233);
            this.ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucFooter.Name = "ucFooter";
            this.ucFooter.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.ucFooter.ShowSideBorders = false;
            this.ucFooter.ShowTopBorder = true;
            this.ucFooter.Size = new System.Drawing.Size(377, 47);
            this.ucFooter.TabIndex = 0;
            this.ucFooter.Accept += new System.EventHandler(this.ucFooter_Accept);
            this.ucFooter.Cancel += new System.EventHandler(this.ucFooter_Cancel);
            // 
            // lblUpdateVersion
            // 
            this.lblUpdateVersion.AutoSize = true;
            this.lblUpdateVersion.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblUpdateVersion.HideInPrivacyMode = false;
            this.lblUpdateVersion.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblUpdateVersion.Location = new System.Drawing.Point(220, 98);
            this.lblUpdateVersion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUpdateVersion.Name = "lblUpdateVersion";
            this.lblUpdateVersion.PrivacyModeReplacementText = "***";
            this.lblUpdateVersion.Size = new System.Drawing.Size(12, 15);
            this.lblUpdateVersion.TabIndex = 24;
            this.lblUpdateVersion.Text = "-";
            this.lblUpdateVersion.WidgetLabelFontSize = 15F;
            // 
            // lblCurrentVersion
            // 
            this.lblCurrentVersion.AutoSize = true;
            this.lblCurrentVersion.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblCurrentVersion.HideInPrivacyMode = false;
            this.lblCurrentVersion.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblCurrentVersion.Location = new System.Drawing.Point(220, 65);
            this.lblCurrentVersion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            this.lblCurrentVersion.PrivacyModeReplacementText = "***";
            this.lblCurrentVersion.Size = new System.Drawing.Size(12, 15);
            this.lblCurrentVersion.TabIndex = 23;
            this.lblCurrentVersion.Text = "-";
            this.lblCurrentVersion.WidgetLabelFontSize = 15F;
            // 
            // lblUpdate
            // 
            this.lblUpdate.AutoSize = true;
            this.lblUpdate.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblUpdate.HideInPrivacyMode = false;
            this.lblUpdate.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblUpdate.Location = new System.Drawing.Point(96, 98);
            this.lblUpdate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUpdate.Name = "lblUpdate";
            this.lblUpdate.PrivacyModeReplacementText = "***";
            this.lblUpdate.Size = new System.Drawing.Size(86, 15);
            this.lblUpdate.TabIndex = 22;
            this.lblUpdate.Text = "Update Version";
            this.lblUpdate.WidgetLabelFontSize = 15F;
            // 
            // lblCurrent
            // 
            this.lblCurrent.AutoSize = true;
            this.lblCurrent.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblCurrent.HideInPrivacyMode = false;
            this.lblCurrent.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblCurrent.Location = new System.Drawing.Point(96, 65);
            this.lblCurrent.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.PrivacyModeReplacementText = "***";
            this.lblCurrent.Size = new System.Drawing.Size(88, 15);
            this.lblCurrent.TabIndex = 21;
            this.lblCurrent.Text = "Current Version";
            this.lblCurrent.WidgetLabelFontSize = 15F;
            // 
            // lblReleaseNotes
            // 
            this.lblReleaseNotes.AutoSize = true;
            this.lblReleaseNotes.DisabledLinkColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.lblReleaseNotes.HideInPrivacyMode = false;
            this.lblReleaseNotes.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblReleaseNotes.Location = new System.Drawing.Point(141, 137);
            this.lblReleaseNotes.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblReleaseNotes.Name = "lblReleaseNotes";
            this.lblReleaseNotes.PrivacyModeReplacementText = "***";
            this.lblReleaseNotes.Size = new System.Drawing.Size(80, 15);
            this.lblReleaseNotes.TabIndex = 19;
            this.lblReleaseNotes.TabStop = true;
            this.lblReleaseNotes.Text = "Release Notes";
            this.lblReleaseNotes.Visible = false;
            this.lblReleaseNotes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblReleaseNotes_LinkClicked);
            // 
            // pgbBack
            // 
            this.pgbBack.BackColor = System.Drawing.Color.FromArgb(104, 140, 206);
            this.pgbBack.Controls.Add(this.panel7);
            this.pgbBack.Location = new System.Drawing.Point(31, 175);
            this.pgbBack.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pgbBack.Name = "pgbBack";
            this.pgbBack.Padding = new System.Windows.Forms.Padding(1);
            this.pgbBack.Size = new System.Drawing.Size(309, 7);
            this.pgbBack.TabIndex = 18;
            this.pgbBack.Visible = false;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel7.Controls.Add(this.pgbFront);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(1, 1);
            this.panel7.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(307, 5);
            this.panel7.TabIndex = 0;
            // 
            // pgbFront
            // 
            this.pgbFront.BackColor = System.Drawing.Color.Goldenrod;
            this.pgbFront.Dock = System.Windows.Forms.DockStyle.Left;
            this.pgbFront.Location = new System.Drawing.Point(0, 0);
            this.pgbFront.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.pgbFront.Name = "pgbFront";
            this.pgbFront.Size = new System.Drawing.Size(117, 5);
            this.pgbFront.TabIndex = 0;
            // 
            // picLoading
            // 
            this.picLoading.Image = ((System.Drawing.Image)(resources.GetObject("picLoading.Image")));
            this.picLoading.Location = new System.Drawing.Point(85, 30);
            this.picLoading.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.picLoading.Name = "picLoading";
            this.picLoading.Size = new System.Drawing.Size(16, 16);
            this.picLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picLoading.TabIndex = 17;
            this.picLoading.TabStop = false;
            // 
            // lblFeedback
            // 
            this.lblFeedback.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFeedback.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblFeedback.HideInPrivacyMode = false;
            this.lblFeedback.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFeedback.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblFeedback.Location = new System.Drawing.Point(0, 0);
            this.lblFeedback.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFeedback.Name = "lblFeedback";
            this.lblFeedback.PrivacyModeReplacementText = "***";
            this.lblFeedback.Size = new System.Drawing.Size(377, 48);
            this.lblFeedback.TabIndex = 20;
            this.lblFeedback.Text = "Checking For Updates...";
            this.lblFeedback.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblFeedback.WidgetLabelFontSize = 15F;
            // 
            // picSandwichLogo
            // 
            this.picSandwichLogo.Dock = System.Windows.Forms.DockStyle.Top;
            this.picSandwichLogo.Image = Sandwich.Properties.Resources.Logo64;
            this.picSandwichLogo.Location = new System.Drawing.Point(0, 23);
            this.picSandwichLogo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.picSandwichLogo.Name = "picSandwichLogo";
            this.picSandwichLogo.Size = new System.Drawing.Size(377, 81);
            this.picSandwichLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picSandwichLogo.TabIndex = 15;
            this.picSandwichLogo.TabStop = false;
            // 
            // picSandwich
            // 
            this.picSandwich.Dock = System.Windows.Forms.DockStyle.Top;
            this.picSandwich.Image = Sandwich.Properties.Resources.Sandwich__2_;
            this.picSandwich.Location = new System.Drawing.Point(0, 104);
            this.picSandwich.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.picSandwich.Name = "picSandwich";
            this.picSandwich.Size = new System.Drawing.Size(377, 80);
            this.picSandwich.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picSandwich.TabIndex = 22;
            this.picSandwich.TabStop = false;
            // 
            // frmCheckForUpdates
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(377, 464);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMid);
            this.Controls.Add(this.picSandwich);
            this.Controls.Add(this.picSandwichLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCheckForUpdates";
            this.Padding = new System.Windows.Forms.Padding(0, 23, 0, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Check for Updates";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCheckForUpdates_FormClosing);
            this.Shown += new System.EventHandler(this.frmCheckForUpdates_Shown);
            this.pnlMid.ResumeLayout(false);
            this.pnlMid.PerformLayout();
            this.pgbBack.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwichLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwich)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlMid;
        private System.Windows.Forms.PictureBox picLoading;
        private System.Windows.Forms.Panel pgbBack;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label pgbFront;
        private Sandwich.CustomControls.swLabel lblUpdateVersion;
        private Sandwich.CustomControls.swLabel lblCurrentVersion;
        private Sandwich.CustomControls.swLabel lblUpdate;
        private Sandwich.CustomControls.swLabel lblCurrent;
        private Sandwich.CustomControls.swLabel lblFeedback;
        private Sandwich.CustomControls.swLinkLabel lblReleaseNotes;
        private System.Windows.Forms.PictureBox picSandwichLogo;
        private System.Windows.Forms.PictureBox picSandwich;
        private Sandwich.CustomControls.swFormFooter ucFooter;
    }
}
