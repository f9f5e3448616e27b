namespace Sandwich.SupportTools.Authentication.Forms
{
    partial class frmVerifyCode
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVerifyCode));
            panel1 = new Panel();
            lblResend = new CustomControls.swLinkLabel();
            btnCancel = new CustomControls.swButton();
            btnVerify = new CustomControls.swButton();
            ucTxtVerificationCode = new CustomControls.swTextBox();
            ucCustomLabel2 = new CustomControls.swLabel();
            lblSendAgain = new Label();
            ucCustomLabel1 = new CustomControls.swLabel();
            timer1 = new System.Windows.Forms.Timer(components);
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(lblResend);
            panel1.Controls.Add(btnCancel);
            panel1.Controls.Add(btnVerify);
            panel1.Controls.Add(ucTxtVerificationCode);
            panel1.Controls.Add(ucCustomLabel2);
            panel1.Controls.Add(lblSendAgain);
            panel1.Controls.Add(ucCustomLabel1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(1, 1);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(0, 12, 0, 0);
            panel1.Size = new System.Drawing.Size(378, 298);
            panel1.TabIndex = 5;
            // 
            // lblResend
            // 
            lblResend.AutoSize = true;
            lblResend.DisabledLinkColor = System.Drawing.Color.Gray;
            lblResend.HideInPrivacyMode = false;
            lblResend.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lblResend.Location = new System.Drawing.Point(286, 167);
            lblResend.Margin = new Padding(4, 0, 4, 0);
            lblResend.Name = "lblResend";
            lblResend.PrivacyModeReplacementText = "***";
            lblResend.Size = new System.Drawing.Size(45, 15);
            lblResend.TabIndex = 21;
            lblResend.TabStop = true;
            lblResend.Text = "Resend";
            lblResend.LinkClicked += linkLabel1_LinkClicked;
            // 
            // btnCancel
            // 
            btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            btnCancel.FontStyle = System.Drawing.FontStyle.Bold;
            btnCancel.Image = null;
            btnCancel.ImageDisabled = null;
            btnCancel.Location = new System.Drawing.Point(190, 200);
            btnCancel.Margin = new Padding(4, 3, 4, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.ShowBorder = true;
            btnCancel.Size = new System.Drawing.Size(88, 28);
            btnCancel.Style = Theming.ThemeStyleOption.StyleOptionOne;
            btnCancel.TabIndex = 20;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnVerify
            // 
            btnVerify.BackColor = System.Drawing.Color.FromArgb(104, 252, 239);
            btnVerify.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
            btnVerify.FlatStyle = FlatStyle.Flat;
            btnVerify.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            btnVerify.FontStyle = System.Drawing.FontStyle.Bold;
            btnVerify.Image = null;
            btnVerify.ImageDisabled = null;
            btnVerify.Location = new System.Drawing.Point(96, 199);
            btnVerify.Margin = new Padding(4, 3, 4, 3);
            btnVerify.Name = "btnVerify";
            btnVerify.ShowBorder = true;
            btnVerify.Size = new System.Drawing.Size(88, 29);
            btnVerify.Style = Theming.ThemeStyleOption.StyleOptionFive;
            btnVerify.TabIndex = 19;
            btnVerify.Text = "Verify";
            btnVerify.UseVisualStyleBackColor = false;
            btnVerify.Click += btnVerify_Click;
            // 
            // ucTxtVerificationCode
            // 
            ucTxtVerificationCode.Icon = "✉️";
            ucTxtVerificationCode.IsError = false;
            ucTxtVerificationCode.BorderStyle = CustomControls.swBorderStyle.UnderLine;
            ucTxtVerificationCode.Location = new System.Drawing.Point(96, 148);
            ucTxtVerificationCode.Margin = new Padding(5, 3, 5, 3);
            ucTxtVerificationCode.MultiLine = false;
            ucTxtVerificationCode.Name = "ucTxtVerificationCode";
            ucTxtVerificationCode.Padding = new Padding(31, 22, 8, 3);
            ucTxtVerificationCode.PlaceHolderText = "Verification Code";
            ucTxtVerificationCode.ReadOnly = false;
            ucTxtVerificationCode.ScrollBars = ScrollBars.None;
            ucTxtVerificationCode.ShowFocusColor = true;
            ucTxtVerificationCode.ShowIcon = true;
            ucTxtVerificationCode.ShowPlaceHolderText = true;
            ucTxtVerificationCode.ShowTextAbove = true;
            ucTxtVerificationCode.ShowTextWhenDisabled = false;
            ucTxtVerificationCode.Size = new System.Drawing.Size(182, 41);
            ucTxtVerificationCode.TabIndex = 18;
            ucTxtVerificationCode.TextAlignment = HorizontalAlignment.Left;
            ucTxtVerificationCode.UsePasswordChar = false;
            // 
            // ucCustomLabel2
            // 
            ucCustomLabel2.Dock = DockStyle.Top;
            ucCustomLabel2.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel2.HideInPrivacyMode = false;
            ucCustomLabel2.LabelType = CustomControls.swLabel.Type.PlainText;
            ucCustomLabel2.Location = new System.Drawing.Point(0, 100);
            ucCustomLabel2.Margin = new Padding(4, 0, 4, 0);
            ucCustomLabel2.Name = "ucCustomLabel2";
            ucCustomLabel2.PrivacyModeReplacementText = "***";
            ucCustomLabel2.Size = new System.Drawing.Size(378, 36);
            ucCustomLabel2.TabIndex = 17;
            ucCustomLabel2.Text = "Please enter the verification code that was sent to your email address.";
            ucCustomLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            ucCustomLabel2.WidgetLabelFontSize = 15F;
            // 
            // lblSendAgain
            // 
            lblSendAgain.AutoSize = true;
            lblSendAgain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblSendAgain.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblSendAgain.Location = new System.Drawing.Point(286, 184);
            lblSendAgain.Margin = new Padding(4, 0, 4, 0);
            lblSendAgain.Name = "lblSendAgain";
            lblSendAgain.Size = new System.Drawing.Size(37, 15);
            lblSendAgain.TabIndex = 6;
            lblSendAgain.Text = "in 15s";
            lblSendAgain.Visible = false;
            // 
            // ucCustomLabel1
            // 
            ucCustomLabel1.Dock = DockStyle.Top;
            ucCustomLabel1.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel1.HideInPrivacyMode = false;
            ucCustomLabel1.LabelType = CustomControls.swLabel.Type.Heading;
            ucCustomLabel1.Location = new System.Drawing.Point(0, 12);
            ucCustomLabel1.Margin = new Padding(4, 0, 4, 0);
            ucCustomLabel1.Name = "ucCustomLabel1";
            ucCustomLabel1.PrivacyModeReplacementText = "***";
            ucCustomLabel1.Size = new System.Drawing.Size(378, 88);
            ucCustomLabel1.TabIndex = 16;
            ucCustomLabel1.Text = "Email Verification";
            ucCustomLabel1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            ucCustomLabel1.WidgetLabelFontSize = 15F;
            // 
            // timer1
            // 
            timer1.Interval = 1000;
            timer1.Tick += timer1_Tick;
            // 
            // frmVerifyCode
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(44, 75, 133);
            ClientSize = new System.Drawing.Size(380, 300);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            Name = "frmVerifyCode";
            Padding = new Padding(1);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Verify Email Address";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private Panel panel1;
        private Label lblSendAgain;
        private CustomControls.swLabel ucCustomLabel1;
        private CustomControls.swLabel ucCustomLabel2;
        private CustomControls.swTextBox ucTxtVerificationCode;
        private CustomControls.swButton btnCancel;
        private CustomControls.swButton btnVerify;
        private CustomControls.swLinkLabel lblResend;
        private System.Windows.Forms.Timer timer1;
    }
}
