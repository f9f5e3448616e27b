namespace Sandwich.SupportTools.Authentication.Forms
{
    partial class frmAuthentication
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAuthentication));
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.lblTermsOfService = new Sandwich.CustomControls.swLinkLabel();
            this.lblCopyWrite = new Sandwich.CustomControls.swLabel();
            this.llblTime = new Sandwich.CustomControls.swLinkLabel();
            this.pnlLogin = new System.Windows.Forms.Panel();
            this.pnlSetUpLogin = new System.Windows.Forms.Panel();
            this.lblCantLogIn = new Sandwich.CustomControls.swLinkLabel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.swToolStripMenuItem1 = new Sandwich.CustomControls.swToolStripMenuItem();
            this.swToolStripMenuItem2 = new Sandwich.CustomControls.swToolStripMenuItem();
            this.swToolStripMenuItem3 = new Sandwich.CustomControls.swToolStripMenuItem();
            this.ucTextOTP = new Sandwich.CustomControls.swTextBox();
            this.ucTextLoginEmail = new Sandwich.CustomControls.swTextBox();
            this.pnlSignUp = new System.Windows.Forms.Panel();
            this.ucTextInviteCode = new Sandwich.CustomControls.swTextBox();
            this.ucTextSurname = new Sandwich.CustomControls.swTextBox();
            this.ucTextName = new Sandwich.CustomControls.swTextBox();
            this.ucTextSignUpEmail = new Sandwich.CustomControls.swTextBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lblError = new Sandwich.CustomControls.swLabel();
            this.llblScaleIssue = new System.Windows.Forms.LinkLabel();
            this.llblIP = new Sandwich.CustomControls.swLinkLabel();
            this.picSandwichLogo = new System.Windows.Forms.PictureBox();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnSwitchPanel = new Sandwich.CustomControls.swButton();
            this.btnSubmit = new Sandwich.CustomControls.swButton();
            this.pnlFooter.SuspendLayout();
            this.pnlLogin.SuspendLayout();
            this.pnlSetUpLogin.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.pnlSignUp.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSandwichLogo)).BeginInit();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFooter
            // 
            this.pnlFooter.Controls.Add(this.lblTermsOfService);
            this.pnlFooter.Controls.Add(this.lblCopyWrite);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 646);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(1015, 63);
            this.pnlFooter.TabIndex = 2;
            // 
            // lblTermsOfService
            // 
            this.lblTermsOfService.DisabledLinkColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.lblTermsOfService.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblTermsOfService.HideInPrivacyMode = false;
            this.lblTermsOfService.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblTermsOfService.Location = new System.Drawing.Point(0, 11);
            this.lblTermsOfService.Name = "lblTermsOfService";
            this.lblTermsOfService.PrivacyModeReplacementText = "***";
            this.lblTermsOfService.Size = new System.Drawing.Size(1015, 23);
            this.lblTermsOfService.TabIndex = 12;
            this.lblTermsOfService.TabStop = true;
            this.lblTermsOfService.Text = "User Service Agreement";
            this.lblTermsOfService.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTermsOfService.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblTermsOfService_LinkClicked);
            // 
            // lblCopyWrite
            // 
            this.lblCopyWrite.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblCopyWrite.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblCopyWrite.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblCopyWrite.HideInPrivacyMode = false;
            this.lblCopyWrite.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblCopyWrite.Location = new System.Drawing.Point(0, 34);
            this.lblCopyWrite.Name = "lblCopyWrite";
            this.lblCopyWrite.PrivacyModeReplacementText = "***";
            this.lblCopyWrite.Size = new System.Drawing.Size(1015, 29);
            this.lblCopyWrite.TabIndex = 14;
            this.lblCopyWrite.Text = "© 2022, Example Company";
            this.lblCopyWrite.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblCopyWrite.UseMnemonic = false;
            this.lblCopyWrite.WidgetLabelFontSize = 15F;
            // 
            // llblTime
            // 
            this.llblTime.DisabledLinkColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.llblTime.Dock = System.Windows.Forms.DockStyle.Top;
            this.llblTime.HideInPrivacyMode = false;
            this.llblTime.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.llblTime.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llblTime.Location = new System.Drawing.Point(75, 156);
            this.llblTime.Name = "llblTime";
            this.llblTime.PrivacyModeReplacementText = "***";
            this.llblTime.Size = new System.Drawing.Size(650, 29);
            this.llblTime.TabIndex = 3;
            this.llblTime.Text = "PC UTC time in sync";
            this.llblTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.llblTime.Visible = false;
            this.llblTime.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblTime_LinkClicked);
            // 
            // pnlLogin
            // 
            this.pnlLogin.Controls.Add(this.pnlSetUpLogin);
            this.pnlLogin.Controls.Add(this.ucTextOTP);
            this.pnlLogin.Controls.Add(this.ucTextLoginEmail);
            this.pnlLogin.Location = new System.Drawing.Point(437, 264);
            this.pnlLogin.Name = "pnlLogin";
            this.pnlLogin.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.pnlLogin.Size = new System.Drawing.Size(334, 171);
            this.pnlLogin.TabIndex = 4;
            // 
            // pnlSetUpLogin
            // 
            this.pnlSetUpLogin.Controls.Add(this.lblCantLogIn);
            this.pnlSetUpLogin.Controls.Add(this.menuStrip1);
            this.pnlSetUpLogin.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSetUpLogin.Location = new System.Drawing.Point(0, 91);
            this.pnlSetUpLogin.Name = "pnlSetUpLogin";
            this.pnlSetUpLogin.Padding = new System.Windows.Forms.Padding(10, 16, 10, 16);
            this.pnlSetUpLogin.Size = new System.Drawing.Size(334, 70);
            this.pnlSetUpLogin.TabIndex = 16;
            // 
            // lblCantLogIn
            // 
            this.lblCantLogIn.DisabledLinkColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.lblCantLogIn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCantLogIn.HideInPrivacyMode = false;
            this.lblCantLogIn.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblCantLogIn.Location = new System.Drawing.Point(10, 16);
            this.lblCantLogIn.Name = "lblCantLogIn";
            this.lblCantLogIn.PrivacyModeReplacementText = "***";
            this.lblCantLogIn.Size = new System.Drawing.Size(178, 38);
            this.lblCantLogIn.TabIndex = 11;
            this.lblCantLogIn.TabStop = true;
            this.lblCantLogIn.Text = "Can't log in?";
            this.lblCantLogIn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCantLogIn.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCantLogIn_LinkClicked);
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoSize = false;
            this.menuStrip1.Dock = System.Windows.Forms.DockStyle.Right;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.swToolStripMenuItem1});
            this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.menuStrip1.Location = new System.Drawing.Point(188, 16);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(0);
            this.menuStrip1.Size = new System.Drawing.Size(136, 38);
            this.menuStrip1.TabIndex = 12;
            this.menuStrip1.Text = "Setup OTP";
            // 
            // swToolStripMenuItem1
            // 
            this.swToolStripMenuItem1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.swToolStripMenuItem1.CentreImage = false;
            this.swToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.swToolStripMenuItem2,
            this.swToolStripMenuItem3});
            this.swToolStripMenuItem1.Image = null;
            this.swToolStripMenuItem1.ImageDisabled = null;
            this.swToolStripMenuItem1.Name = "swToolStripMenuItem1";
            this.swToolStripMenuItem1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.swToolStripMenuItem1.RightText = null;
            this.swToolStripMenuItem1.RightTextSelected = null;
            this.swToolStripMenuItem1.Size = new System.Drawing.Size(77, 38);
            this.swToolStripMenuItem1.Text = "Setup OTP";
            // 
            // swToolStripMenuItem2
            // 
            this.swToolStripMenuItem2.CentreImage = false;
            this.swToolStripMenuItem2.Image = global::Sandwich.Properties.Resources.OTP_GA;
            this.swToolStripMenuItem2.ImageDisabled = null;
            this.swToolStripMenuItem2.Name = "swToolStripMenuItem2";
            this.swToolStripMenuItem2.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.swToolStripMenuItem2.RightText = null;
            this.swToolStripMenuItem2.RightTextSelected = null;
            this.swToolStripMenuItem2.Size = new System.Drawing.Size(210, 32);
            this.swToolStripMenuItem2.Text = "Google Authenticator";
            this.swToolStripMenuItem2.Click += new System.EventHandler(this.miSetupOTP_GA_Click);
            // 
            // swToolStripMenuItem3
            // 
            this.swToolStripMenuItem3.CentreImage = false;
            this.swToolStripMenuItem3.Image = global::Sandwich.Properties.Resources.OTP_Yubikey;
            this.swToolStripMenuItem3.ImageDisabled = null;
            this.swToolStripMenuItem3.Name = "swToolStripMenuItem3";
            this.swToolStripMenuItem3.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.swToolStripMenuItem3.RightText = null;
            this.swToolStripMenuItem3.RightTextSelected = null;
            this.swToolStripMenuItem3.Size = new System.Drawing.Size(210, 32);
            this.swToolStripMenuItem3.Text = "YubiKey";
            this.swToolStripMenuItem3.Click += new System.EventHandler(this.miSetupOTP_Yubikey_Click);
            // 
            // ucTextOTP
            // 
            this.ucTextOTP.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTextOTP.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTextOTP.Icon = "🔒";
            this.ucTextOTP.IsError = false;
            this.ucTextOTP.Location = new System.Drawing.Point(0, 56);
            this.ucTextOTP.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucTextOTP.MultiLine = false;
            this.ucTextOTP.Name = "ucTextOTP";
            this.ucTextOTP.Padding = new System.Windows.Forms.Padding(31, 16, 8, 3);
            this.ucTextOTP.PlaceHolderText = "OTP";
            this.ucTextOTP.ReadOnly = false;
            this.ucTextOTP.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTextOTP.ShowFocusColor = true;
            this.ucTextOTP.ShowIcon = true;
            this.ucTextOTP.ShowPlaceHolderText = true;
            this.ucTextOTP.ShowTextAbove = true;
            this.ucTextOTP.ShowTextWhenDisabled = false;
            this.ucTextOTP.Size = new System.Drawing.Size(334, 35);
            this.ucTextOTP.TabIndex = 48;
            this.ucTextOTP.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTextOTP.UsePasswordChar = false;
            // 
            // ucTextLoginEmail
            // 
            this.ucTextLoginEmail.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTextLoginEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTextLoginEmail.Icon = "✉\uFE0F";
            this.ucTextLoginEmail.IsError = false;
            this.ucTextLoginEmail.Location = new System.Drawing.Point(0, 15);
            this.ucTextLoginEmail.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucTextLoginEmail.MultiLine = false;
            this.ucTextLoginEmail.Name = "ucTextLoginEmail";
            this.ucTextLoginEmail.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
            this.ucTextLoginEmail.PlaceHolderText = "Email";
            this.ucTextLoginEmail.ReadOnly = false;
            this.ucTextLoginEmail.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTextLoginEmail.ShowFocusColor = true;
            this.ucTextLoginEmail.ShowIcon = true;
            this.ucTextLoginEmail.ShowPlaceHolderText = true;
            this.ucTextLoginEmail.ShowTextAbove = true;
            this.ucTextLoginEmail.ShowTextWhenDisabled = false;
            this.ucTextLoginEmail.Size = new System.Drawing.Size(334, 41);
            this.ucTextLoginEmail.TabIndex = 22;
            this.ucTextLoginEmail.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTextLoginEmail.UsePasswordChar = false;
            // 
            // pnlSignUp
            // 
            this.pnlSignUp.Controls.Add(this.ucTextInviteCode);
            this.pnlSignUp.Controls.Add(this.ucTextSurname);
            this.pnlSignUp.Controls.Add(this.ucTextName);
            this.pnlSignUp.Controls.Add(this.ucTextSignUpEmail);
            this.pnlSignUp.Location = new System.Drawing.Point(79, 264);
            this.pnlSignUp.Name = "pnlSignUp";
            this.pnlSignUp.Padding = new System.Windows.Forms.Padding(0, 15, 0, 10);
            this.pnlSignUp.Size = new System.Drawing.Size(334, 196);
            this.pnlSignUp.TabIndex = 9;
            this.pnlSignUp.Visible = false;
            // 
            // ucTextInviteCode
            // 
            this.ucTextInviteCode.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTextInviteCode.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTextInviteCode.Icon = "💎";
            this.ucTextInviteCode.IsError = false;
            this.ucTextInviteCode.Location = new System.Drawing.Point(0, 138);
            this.ucTextInviteCode.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucTextInviteCode.MultiLine = false;
            this.ucTextInviteCode.Name = "ucTextInviteCode";
            this.ucTextInviteCode.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
            this.ucTextInviteCode.PlaceHolderText = "Invite Code (Optional)";
            this.ucTextInviteCode.ReadOnly = false;
            this.ucTextInviteCode.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTextInviteCode.ShowFocusColor = true;
            this.ucTextInviteCode.ShowIcon = true;
            this.ucTextInviteCode.ShowPlaceHolderText = true;
            this.ucTextInviteCode.ShowTextAbove = true;
            this.ucTextInviteCode.ShowTextWhenDisabled = false;
            this.ucTextInviteCode.Size = new System.Drawing.Size(334, 41);
            this.ucTextInviteCode.TabIndex = 24;
            this.ucTextInviteCode.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTextInviteCode.UsePasswordChar = false;
            // 
            // ucTextSurname
            // 
            this.ucTextSurname.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTextSurname.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTextSurname.Icon = "👤";
            this.ucTextSurname.IsError = false;
            this.ucTextSurname.Location = new System.Drawing.Point(0, 97);
            this.ucTextSurname.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucTextSurname.MultiLine = false;
            this.ucTextSurname.Name = "ucTextSurname";
            this.ucTextSurname.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
            this.ucTextSurname.PlaceHolderText = "Surname";
            this.ucTextSurname.ReadOnly = false;
            this.ucTextSurname.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTextSurname.ShowFocusColor = true;
            this.ucTextSurname.ShowIcon = true;
            this.ucTextSurname.ShowPlaceHolderText = true;
            this.ucTextSurname.ShowTextAbove = true;
            this.ucTextSurname.ShowTextWhenDisabled = false;
            this.ucTextSurname.Size = new System.Drawing.Size(334, 41);
            this.ucTextSurname.TabIndex = 23;
            this.ucTextSurname.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTextSurname.UsePasswordChar = false;
            // 
            // ucTextName
            // 
            this.ucTextName.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTextName.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTextName.Icon = "👤";
            this.ucTextName.IsError = false;
            this.ucTextName.Location = new System.Drawing.Point(0, 56);
            this.ucTextName.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucTextName.MultiLine = false;
            this.ucTextName.Name = "ucTextName";
            this.ucTextName.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
            this.ucTextName.PlaceHolderText = "Name";
            this.ucTextName.ReadOnly = false;
            this.ucTextName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTextName.ShowFocusColor = true;
            this.ucTextName.ShowIcon = true;
            this.ucTextName.ShowPlaceHolderText = true;
            this.ucTextName.ShowTextAbove = true;
            this.ucTextName.ShowTextWhenDisabled = false;
            this.ucTextName.Size = new System.Drawing.Size(334, 41);
            this.ucTextName.TabIndex = 22;
            this.ucTextName.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTextName.UsePasswordChar = false;
            // 
            // ucTextSignUpEmail
            // 
            this.ucTextSignUpEmail.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTextSignUpEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTextSignUpEmail.Icon = "✉\uFE0F";
            this.ucTextSignUpEmail.IsError = false;
            this.ucTextSignUpEmail.Location = new System.Drawing.Point(0, 15);
            this.ucTextSignUpEmail.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucTextSignUpEmail.MultiLine = false;
            this.ucTextSignUpEmail.Name = "ucTextSignUpEmail";
            this.ucTextSignUpEmail.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
            this.ucTextSignUpEmail.PlaceHolderText = "Email";
            this.ucTextSignUpEmail.ReadOnly = false;
            this.ucTextSignUpEmail.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTextSignUpEmail.ShowFocusColor = true;
            this.ucTextSignUpEmail.ShowIcon = true;
            this.ucTextSignUpEmail.ShowPlaceHolderText = true;
            this.ucTextSignUpEmail.ShowTextAbove = true;
            this.ucTextSignUpEmail.ShowTextWhenDisabled = false;
            this.ucTextSignUpEmail.Size = new System.Drawing.Size(334, 41);
            this.ucTextSignUpEmail.TabIndex = 21;
            this.ucTextSignUpEmail.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTextSignUpEmail.UsePasswordChar = false;
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.panel5);
            this.pnlMain.Controls.Add(this.llblScaleIssue);
            this.pnlMain.Controls.Add(this.llblTime);
            this.pnlMain.Controls.Add(this.llblIP);
            this.pnlMain.Controls.Add(this.pnlSignUp);
            this.pnlMain.Controls.Add(this.pnlLogin);
            this.pnlMain.Controls.Add(this.picSandwichLogo);
            this.pnlMain.Location = new System.Drawing.Point(20, 33);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new System.Windows.Forms.Padding(75, 20, 75, 0);
            this.pnlMain.Size = new System.Drawing.Size(800, 498);
            this.pnlMain.TabIndex = 12;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lblError);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(75, 233);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(650, 32);
            this.panel5.TabIndex = 11;
            // 
            // lblError
            // 
            this.lblError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblError.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblError.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblError.HideInPrivacyMode = false;
            this.lblError.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblError.Location = new System.Drawing.Point(0, 0);
            this.lblError.Name = "lblError";
            this.lblError.PrivacyModeReplacementText = "***";
            this.lblError.Size = new System.Drawing.Size(650, 32);
            this.lblError.TabIndex = 2;
            this.lblError.Text = "Test text";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblError.WidgetLabelFontSize = 15F;
            this.lblError.Click += new System.EventHandler(this.lblError_Click);
            // 
            // llblScaleIssue
            // 
            this.llblScaleIssue.Dock = System.Windows.Forms.DockStyle.Top;
            this.llblScaleIssue.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.llblScaleIssue.LinkArea = new System.Windows.Forms.LinkArea(47, 68);
            this.llblScaleIssue.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llblScaleIssue.LinkColor = System.Drawing.Color.White;
            this.llblScaleIssue.Location = new System.Drawing.Point(75, 185);
            this.llblScaleIssue.Name = "llblScaleIssue";
            this.llblScaleIssue.Size = new System.Drawing.Size(650, 48);
            this.llblScaleIssue.TabIndex = 16;
            this.llblScaleIssue.TabStop = true;
            this.llblScaleIssue.Text = "WARNING!\r\nPossible Scaling or Font Size issues.\r\nWhy am I seeing this?";
            this.llblScaleIssue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.llblScaleIssue.UseCompatibleTextRendering = true;
            this.llblScaleIssue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblScaleIssue_LinkClicked);
            // 
            // llblIP
            // 
            this.llblIP.DisabledLinkColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.llblIP.Dock = System.Windows.Forms.DockStyle.Top;
            this.llblIP.HideInPrivacyMode = false;
            this.llblIP.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.llblIP.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llblIP.Location = new System.Drawing.Point(75, 127);
            this.llblIP.Name = "llblIP";
            this.llblIP.PrivacyModeReplacementText = "***";
            this.llblIP.Size = new System.Drawing.Size(650, 29);
            this.llblIP.TabIndex = 4;
            this.llblIP.Text = "IP: 203.0.113.10 (Sample City, XX)\uE117";
            this.llblIP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.llblIP.Visible = false;
            this.llblIP.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.swLLIP_LinkClicked);
            // 
            // picSandwichLogo
            // 
            this.picSandwichLogo.Dock = System.Windows.Forms.DockStyle.Top;
            this.picSandwichLogo.Image = global::Sandwich.Properties.Resources.Sandwich128x128;
            this.picSandwichLogo.Location = new System.Drawing.Point(75, 20);
            this.picSandwichLogo.Name = "picSandwichLogo";
            this.picSandwichLogo.Size = new System.Drawing.Size(650, 107);
            this.picSandwichLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picSandwichLogo.TabIndex = 15;
            this.picSandwichLogo.TabStop = false;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnSwitchPanel);
            this.pnlButtons.Controls.Add(this.btnSubmit);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 546);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Padding = new System.Windows.Forms.Padding(85, 0, 85, 0);
            this.pnlButtons.Size = new System.Drawing.Size(1015, 100);
            this.pnlButtons.TabIndex = 15;
            // 
            // btnSwitchPanel
            // 
            this.btnSwitchPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnSwitchPanel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.btnSwitchPanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSwitchPanel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnSwitchPanel.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnSwitchPanel.Image = null;
            this.btnSwitchPanel.ImageDisabled = null;
            this.btnSwitchPanel.Location = new System.Drawing.Point(85, 60);
            this.btnSwitchPanel.Name = "btnSwitchPanel";
            this.btnSwitchPanel.ShowBorder = true;
            this.btnSwitchPanel.Size = new System.Drawing.Size(845, 40);
            this.btnSwitchPanel.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnSwitchPanel.TabIndex = 16;
            this.btnSwitchPanel.Text = "Register";
            this.btnSwitchPanel.UseVisualStyleBackColor = false;
            this.btnSwitchPanel.Click += new System.EventHandler(this.btnSwitchPanel_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.BackColor = System.Drawing.Color.FromArgb(104, 252, 239);
            this.btnSubmit.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSubmit.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.btnSubmit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSubmit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnSubmit.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnSubmit.Image = null;
            this.btnSubmit.ImageDisabled = null;
            this.btnSubmit.Location = new System.Drawing.Point(85, 0);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.ShowBorder = true;
            this.btnSubmit.Size = new System.Drawing.Size(845, 40);
            this.btnSubmit.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFive;
            this.btnSubmit.TabIndex = 15;
            this.btnSubmit.Text = "Login";
            this.btnSubmit.UseVisualStyleBackColor = false;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // frmAuthentication
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1015, 709);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlFooter);
            this.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAuthentication";
            this.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sandwich";
            this.Shown += new System.EventHandler(this.frmAuthentication_Shown);
            this.pnlFooter.ResumeLayout(false);
            this.pnlLogin.ResumeLayout(false);
            this.pnlSetUpLogin.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.pnlSignUp.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picSandwichLogo)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlLogin;
        private System.Windows.Forms.Panel pnlSignUp;
        private Sandwich.CustomControls.swLinkLabel lblCantLogIn;
        private Sandwich.CustomControls.swLinkLabel llblTime;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.PictureBox picSandwichLogo;
        private System.Windows.Forms.Panel pnlButtons;
        private Sandwich.CustomControls.swLinkLabel lblTermsOfService;
        private Sandwich.CustomControls.swLabel lblCopyWrite;
        private System.Windows.Forms.Panel pnlSetUpLogin;
        private System.Windows.Forms.Panel panel5;
        private Sandwich.CustomControls.swLabel lblError;
        private Sandwich.CustomControls.swButton btnSwitchPanel;
        private Sandwich.CustomControls.swButton btnSubmit;
        private Sandwich.CustomControls.swTextBox ucTextSignUpEmail;
        private Sandwich.CustomControls.swTextBox ucTextSurname;
        private Sandwich.CustomControls.swTextBox ucTextName;
        private Sandwich.CustomControls.swTextBox ucTextInviteCode;
        private Sandwich.CustomControls.swTextBox ucTextLoginEmail;
        private Sandwich.CustomControls.swTextBox ucTextOTP;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private Sandwich.CustomControls.swToolStripMenuItem swToolStripMenuItem1;
        private Sandwich.CustomControls.swToolStripMenuItem swToolStripMenuItem2;
        private Sandwich.CustomControls.swToolStripMenuItem swToolStripMenuItem3;
        private Sandwich.CustomControls.swLinkLabel llblIP;
        private System.Windows.Forms.LinkLabel llblScaleIssue;
    }
}
