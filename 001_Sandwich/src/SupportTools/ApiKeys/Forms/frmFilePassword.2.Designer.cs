namespace Sandwich.SupportTools.ApiKeys.Forms
{
    partial class frmFilePassword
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFilePassword));
            this.pnlCurrentPassword = new System.Windows.Forms.Panel();
            this.ucTxtCurrentPassword = new Sandwich.CustomControls.swTextBox();
            this.pnlNewPassword = new System.Windows.Forms.Panel();
            this.ucTxtNewPassword = new Sandwich.CustomControls.swTextBox();
            this.pnlConfirmPassword = new System.Windows.Forms.Panel();
            this.ucTxtConfirmPassword = new Sandwich.CustomControls.swTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ucFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.pnlCurrentPassword.SuspendLayout();
            this.pnlNewPassword.SuspendLayout();
            this.pnlConfirmPassword.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlCurrentPassword
            // 
            this.pnlCurrentPassword.Controls.Add(this.ucTxtCurrentPassword);
            this.pnlCurrentPassword.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCurrentPassword.Location = new System.Drawing.Point(0, 35);
            this.pnlCurrentPassword.Name = "pnlCurrentPassword";
            this.pnlCurrentPassword.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.pnlCurrentPassword.Size = new System.Drawing.Size(397, 45);
            this.pnlCurrentPassword.TabIndex = 17;
            // 
            // ucTxtCurrentPassword
            // 
            this.ucTxtCurrentPassword.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTxtCurrentPassword.Dock = System.Windows.Forms.DockStyle.Left;
            this.ucTxtCurrentPassword.Icon = "🔒";
            this.ucTxtCurrentPassword.IsError = false;
            this.ucTxtCurrentPassword.Location = new System.Drawing.Point(20, 0);
            this.ucTxtCurrentPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucTxtCurrentPassword.MultiLine = false;
            this.ucTxtCurrentPassword.Name = "ucTxtCurrentPassword";
            this.ucTxtCurrentPassword.Padding = new System.Windows.Forms.Padding(31, 19, 7, 3);
            this.ucTxtCurrentPassword.PlaceHolderText = "Current Password";
            this.ucTxtCurrentPassword.ReadOnly = false;
            this.ucTxtCurrentPassword.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTxtCurrentPassword.ShowFocusColor = true;
            this.ucTxtCurrentPassword.ShowIcon = true;
            this.ucTxtCurrentPassword.ShowPlaceHolderText = true;
            this.ucTxtCurrentPassword.ShowTextAbove = true;
            this.ucTxtCurrentPassword.ShowTextWhenDisabled = true;
            this.ucTxtCurrentPassword.Size = new System.Drawing.Size(355, 38);
            this.ucTxtCurrentPassword.TabIndex = 0;
            this.ucTxtCurrentPassword.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTxtCurrentPassword.UsePasswordChar = true;
            // 
            // pnlNewPassword
            // 
            this.pnlNewPassword.Controls.Add(this.ucTxtNewPassword);
            this.pnlNewPassword.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlNewPassword.Location = new System.Drawing.Point(0, 80);
            this.pnlNewPassword.Name = "pnlNewPassword";
            this.pnlNewPassword.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.pnlNewPassword.Size = new System.Drawing.Size(397, 45);
            this.pnlNewPassword.TabIndex = 18;
            // 
            // ucTxtNewPassword
            // 
            this.ucTxtNewPassword.Dock = System.Windows.Forms.DockStyle.Left;
            this.ucTxtNewPassword.Icon = "🔒";
            this.ucTxtNewPassword.IsError = false;
            this.ucTxtNewPassword.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTxtNewPassword.Location = new System.Drawing.Point(20, 0);
            this.ucTxtNewPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucTxtNewPassword.MultiLine = false;
            this.ucTxtNewPassword.Name = "ucTxtNewPassword";
            this.ucTxtNewPassword.Padding = new System.Windows.Forms.Padding(31, 19, 7, 3);
            this.ucTxtNewPassword.PlaceHolderText = "New Password";
            this.ucTxtNewPassword.ReadOnly = false;
            this.ucTxtNewPassword.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTxtNewPassword.ShowFocusColor = true;
            this.ucTxtNewPassword.ShowIcon = true;
            this.ucTxtNewPassword.ShowPlaceHolderText = true;
            this.ucTxtNewPassword.ShowTextAbove = true;
            this.ucTxtNewPassword.ShowTextWhenDisabled = true;
            this.ucTxtNewPassword.Size = new System.Drawing.Size(355, 38);
            this.ucTxtNewPassword.TabIndex = 1;
            this.ucTxtNewPassword.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTxtNewPassword.UsePasswordChar = true;
            // 
            // pnlConfirmPassword
            // 
            this.pnlConfirmPassword.Controls.Add(this.ucTxtConfirmPassword);
            this.pnlConfirmPassword.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlConfirmPassword.Location = new System.Drawing.Point(0, 125);
            this.pnlConfirmPassword.Name = "pnlConfirmPassword";
            this.pnlConfirmPassword.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.pnlConfirmPassword.Size = new System.Drawing.Size(397, 45);
            this.pnlConfirmPassword.TabIndex = 19;
            // 
            // ucTxtConfirmPassword
            // 
            this.ucTxtConfirmPassword.Dock = System.Windows.Forms.DockStyle.Left;
            this.ucTxtConfirmPassword.Icon = "🔒";
            this.ucTxtConfirmPassword.IsError = false;
            this.ucTxtConfirmPassword.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTxtConfirmPassword.Location = new System.Drawing.Point(20, 0);
            this.ucTxtConfirmPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucTxtConfirmPassword.MultiLine = false;
            this.ucTxtConfirmPassword.Name = "ucTxtConfirmPassword";
            this.ucTxtConfirmPassword.Padding = new System.Windows.Forms.Padding(31, 19, 7, 3);
            this.ucTxtConfirmPassword.PlaceHolderText = "Confirm Password";
            this.ucTxtConfirmPassword.ReadOnly = false;
            this.ucTxtConfirmPassword.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTxtConfirmPassword.ShowFocusColor = true;
            this.ucTxtConfirmPassword.ShowIcon = true;
            this.ucTxtConfirmPassword.ShowPlaceHolderText = true;
            this.ucTxtConfirmPassword.ShowTextAbove = true;
            this.ucTxtConfirmPassword.ShowTextWhenDisabled = true;
            this.ucTxtConfirmPassword.Size = new System.Drawing.Size(355, 38);
            this.ucTxtConfirmPassword.TabIndex = 1;
            this.ucTxtConfirmPassword.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTxtConfirmPassword.UsePasswordChar = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ucFormFooter1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 198);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(397, 43);
            this.panel1.TabIndex = 20;
            // 
            // ucFormFooter1
            // 
            this.ucFormFooter1.AcceptButtonEnabled = true;
            this.ucFormFooter1.AcceptButtonText = "Confirm";
            this.ucFormFooter1.BackColor = System.Drawing.Color.White;
            this.ucFormFooter1.CancelButtonEnabled = true;
            this.ucFormFooter1.CancelButtonText = "Cancel";
            this.ucFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFormFooter1.Location = new System.Drawing.Point(0, 3);
            this.ucFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucFormFooter1.Name = "ucFormFooter1";
            this.ucFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.ucFormFooter1.ShowSideBorders = false;
            this.ucFormFooter1.ShowTopBorder = true;
            this.ucFormFooter1.Size = new System.Drawing.Size(397, 40);
            this.ucFormFooter1.TabIndex = 0;
            this.ucFormFooter1.Accept += new System.EventHandler(this.btnConfirm_Click);
            this.ucFormFooter1.Cancel += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label4);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 170);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(397, 26);
            this.panel2.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label4.ForeColor = System.Drawing.Color.Firebrick;
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(397, 26);
            this.label4.TabIndex = 0;
            this.label4.Text = "Please note that support will not be able to recover lost passwords";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(397, 35);
            this.lblTitle.TabIndex = 22;
            this.lblTitle.Text = "Password";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // frmFilePassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(397, 241);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlConfirmPassword);
            this.Controls.Add(this.pnlNewPassword);
            this.Controls.Add(this.pnlCurrentPassword);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFilePassword";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sandwich - Key File Password";
            this.pnlCurrentPassword.ResumeLayout(false);
            this.pnlNewPassword.ResumeLayout(false);
            this.pnlConfirmPassword.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlCurrentPassword;
        private System.Windows.Forms.Panel pnlNewPassword;
        private System.Windows.Forms.Panel pnlConfirmPassword;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label4;
        private Sandwich.CustomControls.swFormFooter ucFormFooter1;
        private Sandwich.CustomControls.swLabel lblTitle;
        private Sandwich.CustomControls.swTextBox ucTxtCurrentPassword;
        private Sandwich.CustomControls.swTextBox ucTxtNewPassword;
        private Sandwich.CustomControls.swTextBox ucTxtConfirmPassword;
    }
}
