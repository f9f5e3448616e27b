using System;
using Sandwich.CustomControls;
using Sandwich.SupportTools.Authentication.UserControls;

namespace Sandwich.SupportTools.Authentication.Forms
{
    partial class frmResetOTP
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmResetOTP));
            this.pnlNewOTPSetup = new System.Windows.Forms.Panel();
            this.pnlNewOTP = new System.Windows.Forms.Panel();
            this.tpnlTabs = new System.Windows.Forms.TableLayoutPanel();
            this.rbtnGA = new Sandwich.CustomControls.swRadioButton();
            this.rbtnYubiKey = new Sandwich.CustomControls.swRadioButton();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.btnCancel = new Sandwich.CustomControls.swButton();
            this.btnResetOTP = new Sandwich.CustomControls.swButton();
            this.pnlNewOTP.SuspendLayout();
            this.tpnlTabs.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlNewOTPSetup
            // 
            this.pnlNewOTPSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNewOTPSetup.Location = new System.Drawing.Point(0, 35);
            this.pnlNewOTPSetup.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlNewOTPSetup.Name = "pnlNewOTPSetup";
            this.pnlNewOTPSetup.Size = new System.Drawing.Size(513, 423);
            this.pnlNewOTPSetup.TabIndex = 19;
            // 
            // pnlNewOTP
            // 
            this.pnlNewOTP.Controls.Add(this.pnlNewOTPSetup);
            this.pnlNewOTP.Controls.Add(this.tpnlTabs);
            this.pnlNewOTP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNewOTP.Location = new System.Drawing.Point(0, 23);
            this.pnlNewOTP.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlNewOTP.Name = "pnlNewOTP";
            this.pnlNewOTP.Size = new System.Drawing.Size(513, 458);
            this.pnlNewOTP.TabIndex = 22;
            // 
            // tpnlTabs
            // 
            this.tpnlTabs.ColumnCount = 2;
            this.tpnlTabs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTabs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTabs.Controls.Add(this.rbtnGA, 0, 0);
            this.tpnlTabs.Controls.Add(this.rbtnYubiKey, 1, 0);
            this.tpnlTabs.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTabs.Location = new System.Drawing.Point(0, 0);
            this.tpnlTabs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlTabs.Name = "tpnlTabs";
            this.tpnlTabs.Padding = new System.Windows.Forms.Padding(47, 0, 47, 0);
            this.tpnlTabs.RowCount = 1;
            this.tpnlTabs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTabs.Size = new System.Drawing.Size(513, 35);
            this.tpnlTabs.TabIndex = 20;
            // 
            // rbtnGA
            // 
            this.rbtnGA.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnGA.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnGA.Checked = true;
            this.rbtnGA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnGA.FontBold = false;
            this.rbtnGA.FontSize = 9F;
            this.rbtnGA.Location = new System.Drawing.Point(51, 3);
            this.rbtnGA.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnGA.MinimumSize = new System.Drawing.Size(0, 24);
            this.rbtnGA.Name = "rbtnGA";
            this.rbtnGA.OverrideTheme = true;
            this.rbtnGA.Size = new System.Drawing.Size(201, 29);
            this.rbtnGA.TabIndex = 0;
            this.rbtnGA.TabStop = true;
            this.rbtnGA.Text = "Google Authenticator";
            this.rbtnGA.UseVisualStyleBackColor = true;
            this.rbtnGA.Click += new System.EventHandler(btn_SwitchAuthenticatorPanel);
            // 
            // rbtnYubiKey
            // 
            this.rbtnYubiKey.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnYubiKey.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnYubiKey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnYubiKey.FontBold = false;
            this.rbtnYubiKey.FontSize = 9F;
            this.rbtnYubiKey.Location = new System.Drawing.Point(260, 3);
            this.rbtnYubiKey.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnYubiKey.MinimumSize = new System.Drawing.Size(0, 24);
            this.rbtnYubiKey.Name = "rbtnYubiKey";
            this.rbtnYubiKey.OverrideTheme = true;
            this.rbtnYubiKey.Size = new System.Drawing.Size(202, 29);
            this.rbtnYubiKey.TabIndex = 1;
            this.rbtnYubiKey.Text = "Yubikey";
            this.rbtnYubiKey.UseVisualStyleBackColor = true;
            this.rbtnYubiKey.Click += new System.EventHandler(btn_SwitchAuthenticatorPanel);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Controls.Add(this.btnCancel);
            this.pnlFooter.Controls.Add(this.btnResetOTP);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 481);
            this.pnlFooter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Padding = new System.Windows.Forms.Padding(93, 0, 93, 35);
            this.pnlFooter.Size = new System.Drawing.Size(513, 148);
            this.pnlFooter.TabIndex = 11;
            // 
            // btnCancel
            // 
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnCancel.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnCancel.Image = null;
            this.btnCancel.ImageDisabled = null;
            this.btnCancel.Location = new System.Drawing.Point(93, 67);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShowBorder = true;
            this.btnCancel.Size = new System.Drawing.Size(327, 46);
            this.btnCancel.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnResetOTP
            // 
            this.btnResetOTP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(252)))), ((int)(((byte)(239)))));
            this.btnResetOTP.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnResetOTP.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.btnResetOTP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnResetOTP.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnResetOTP.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnResetOTP.Image = null;
            this.btnResetOTP.ImageDisabled = null;
            this.btnResetOTP.Location = new System.Drawing.Point(93, 0);
            this.btnResetOTP.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnResetOTP.Name = "btnResetOTP";
            this.btnResetOTP.ShowBorder = true;
            this.btnResetOTP.Size = new System.Drawing.Size(327, 46);
            this.btnResetOTP.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFive;
            this.btnResetOTP.TabIndex = 17;
            this.btnResetOTP.Text = "Reset";
            this.btnResetOTP.UseVisualStyleBackColor = false;
            this.btnResetOTP.Click += new System.EventHandler(this.btnResetOTP_Click);
            // 
            // frmResetOTP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(513, 629);
            this.Controls.Add(this.pnlNewOTP);
            this.Controls.Add(this.pnlFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmResetOTP";
            this.Padding = new System.Windows.Forms.Padding(0, 23, 0, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sandwich - Reset OTP";
            this.pnlNewOTP.ResumeLayout(false);
            this.tpnlTabs.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlNewOTPSetup;
        private System.Windows.Forms.Panel pnlNewOTP;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.TableLayoutPanel tpnlTabs;
        private swRadioButton rbtnGA;
        private swRadioButton rbtnYubiKey;
        private swTextBox ucTxtOldOTP;
        private swButton btnCancel;
        private swButton btnResetOTP;
        private swLabel lblTitle;
        private System.Windows.Forms.Panel panel1;
    }
}
