namespace Sandwich.Forms.Authentication
{
    partial class frmDeviceAuthorization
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
            swFormFooter1 = new CustomControls.swFormFooter();
            lblHeading = new CustomControls.swLabel();
            lblMainText = new CustomControls.swLabel();
            lblRemaining = new CustomControls.swLabel();
            lblCheckSpam = new CustomControls.swLabel();
            pnlCountDown = new System.Windows.Forms.Panel();
            lnkResendEmail = new CustomControls.swLinkLabel();
            lblRemainingValidLabel = new CustomControls.swLabel();
            pnlCountDown.SuspendLayout();
            SuspendLayout();
            // 
            // swFormFooter1
            // 
            swFormFooter1.AcceptButtonEnabled = false;
            swFormFooter1.AcceptButtonText = "";
            swFormFooter1.BackColor = System.Drawing.Color.White;
            swFormFooter1.CancelButtonEnabled = true;
            swFormFooter1.CancelButtonText = "Cancel";
            swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            swFormFooter1.Location = new System.Drawing.Point(0, 188);
            swFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFormFooter1.Name = "swFormFooter1";
            swFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swFormFooter1.ShowSideBorders = false;
            swFormFooter1.ShowTopBorder = true;
            swFormFooter1.Size = new System.Drawing.Size(430, 50);
            swFormFooter1.TabIndex = 0;
            swFormFooter1.Cancel += swFormFooter1_Cancel;
            // 
            // lblHeading
            // 
            lblHeading.Dock = System.Windows.Forms.DockStyle.Top;
            lblHeading.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblHeading.HideInPrivacyMode = false;
            lblHeading.LabelType = CustomControls.swLabel.Type.Title;
            lblHeading.Location = new System.Drawing.Point(0, 0);
            lblHeading.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblHeading.Name = "lblHeading";
            lblHeading.PrivacyModeReplacementText = "***";
            lblHeading.Size = new System.Drawing.Size(430, 52);
            lblHeading.TabIndex = 1;
            lblHeading.Text = "Device Authorization";
            lblHeading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblHeading.WidgetLabelFontSize = 15F;
            // 
            // lblMainText
            // 
            lblMainText.Dock = System.Windows.Forms.DockStyle.Top;
            lblMainText.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblMainText.HideInPrivacyMode = false;
            lblMainText.LabelType = CustomControls.swLabel.Type.PlainText;
            lblMainText.Location = new System.Drawing.Point(0, 52);
            lblMainText.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMainText.Name = "lblMainText";
            lblMainText.PrivacyModeReplacementText = "***";
            lblMainText.Size = new System.Drawing.Size(430, 48);
            lblMainText.TabIndex = 2;
            lblMainText.Text = "An authorization email has been sent to\r\nuser@mail.example.\r\n";
            lblMainText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblMainText.WidgetLabelFontSize = 15F;
            // 
            // lblRemaining
            // 
            lblRemaining.Dock = System.Windows.Forms.DockStyle.Fill;
            lblRemaining.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            lblRemaining.HideInPrivacyMode = false;
            lblRemaining.LabelType = CustomControls.swLabel.Type.Heading;
            lblRemaining.Location = new System.Drawing.Point(176, 0);
            lblRemaining.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblRemaining.Name = "lblRemaining";
            lblRemaining.PrivacyModeReplacementText = "***";
            lblRemaining.Size = new System.Drawing.Size(87, 66);
            lblRemaining.TabIndex = 3;
            lblRemaining.Text = "55s";
            lblRemaining.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblRemaining.WidgetLabelFontSize = 15F;
            // 
            // lblCheckSpam
            // 
            lblCheckSpam.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblCheckSpam.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblCheckSpam.HideInPrivacyMode = false;
            lblCheckSpam.LabelType = CustomControls.swLabel.Type.SubText;
            lblCheckSpam.Location = new System.Drawing.Point(0, 166);
            lblCheckSpam.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblCheckSpam.Name = "lblCheckSpam";
            lblCheckSpam.PrivacyModeReplacementText = "***";
            lblCheckSpam.Size = new System.Drawing.Size(430, 22);
            lblCheckSpam.TabIndex = 5;
            lblCheckSpam.Text = "If the email is not in your inbox, please check your spam.";
            lblCheckSpam.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblCheckSpam.WidgetLabelFontSize = 15F;
            // 
            // pnlCountDown
            // 
            pnlCountDown.Controls.Add(lblRemaining);
            pnlCountDown.Controls.Add(lnkResendEmail);
            pnlCountDown.Controls.Add(lblRemainingValidLabel);
            pnlCountDown.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlCountDown.Location = new System.Drawing.Point(0, 100);
            pnlCountDown.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlCountDown.Name = "pnlCountDown";
            pnlCountDown.Size = new System.Drawing.Size(430, 66);
            pnlCountDown.TabIndex = 6;
            // 
            // lnkResendEmail
            // 
            lnkResendEmail.DisabledLinkColor = System.Drawing.Color.Gray;
            lnkResendEmail.Dock = System.Windows.Forms.DockStyle.Right;
            lnkResendEmail.HideInPrivacyMode = false;
            lnkResendEmail.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkResendEmail.Location = new System.Drawing.Point(263, 0);
            lnkResendEmail.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lnkResendEmail.Name = "lnkResendEmail";
            lnkResendEmail.PrivacyModeReplacementText = "***";
            lnkResendEmail.Size = new System.Drawing.Size(167, 66);
            lnkResendEmail.TabIndex = 5;
            lnkResendEmail.TabStop = true;
            lnkResendEmail.Text = "Resend Email";
            lnkResendEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lnkResendEmail.LinkClicked += lnkResendEmail_LinkClicked;
            // 
            // lblRemainingValidLabel
            // 
            lblRemainingValidLabel.Dock = System.Windows.Forms.DockStyle.Left;
            lblRemainingValidLabel.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            lblRemainingValidLabel.HideInPrivacyMode = false;
            lblRemainingValidLabel.LabelType = CustomControls.swLabel.Type.SubHeading;
            lblRemainingValidLabel.Location = new System.Drawing.Point(0, 0);
            lblRemainingValidLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblRemainingValidLabel.Name = "lblRemainingValidLabel";
            lblRemainingValidLabel.PrivacyModeReplacementText = "***";
            lblRemainingValidLabel.Size = new System.Drawing.Size(176, 66);
            lblRemainingValidLabel.TabIndex = 4;
            lblRemainingValidLabel.Text = "Valid for:  ";
            lblRemainingValidLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblRemainingValidLabel.WidgetLabelFontSize = 15F;
            // 
            // frmDeviceAuthorization
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(430, 238);
            Controls.Add(pnlCountDown);
            Controls.Add(lblCheckSpam);
            Controls.Add(lblMainText);
            Controls.Add(lblHeading);
            Controls.Add(swFormFooter1);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmDeviceAuthorization";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Device Authorization";
            Shown += frmDeviceAuthorization_Shown;
            pnlCountDown.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
        private CustomControls.swFormFooter swFormFooter1;
        private CustomControls.swLabel lblHeading;
        private CustomControls.swLabel lblMainText;
        private CustomControls.swLabel lblRemaining;
        private CustomControls.swLabel lblCheckSpam;
        private System.Windows.Forms.Panel pnlCountDown;
        private CustomControls.swLinkLabel lnkResendEmail;
        private CustomControls.swLabel lblRemainingValidLabel;
    }
}
