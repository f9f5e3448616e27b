using System.ComponentModel;
using Sandwich.CustomControls;

namespace Sandwich.SupportTools.ApiKeys.Forms;

partial class frmFilePassword
{
    /// <summary>
    ///  Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(frmFilePassword));
        this.pnlCurrentPassword = new Panel();
        this.ucTxtCurrentPassword = new swTextBox();
        this.pnlNewPassword = new Panel();
        this.ucTxtNewPassword = new swTextBox();
        this.pnlConfirmPassword = new Panel();
        this.ucTxtConfirmPassword = new swTextBox();
        this.panel1 = new Panel();
        this.ucFormFooter1 = new swFormFooter();
        this.panel2 = new Panel();
        this.label4 = new Label();
        this.lblTitle = new swLabel();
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
        this.pnlCurrentPassword.Dock = DockStyle.Top;
        this.pnlCurrentPassword.Location = new Point(0, 35);
        this.pnlCurrentPassword.Name = "pnlCurrentPassword";
        this.pnlCurrentPassword.Padding = new Padding(20, 0, 0, 0);
        this.pnlCurrentPassword.Size = new Size(397, 45);
        this.pnlCurrentPassword.TabIndex = 17;
        // 
        // ucTxtCurrentPassword
        // 
        this.ucTxtCurrentPassword.BorderStyle = swBorderStyle.UnderLine;
        this.ucTxtCurrentPassword.Dock = DockStyle.Fill;
        this.ucTxtCurrentPassword.Icon = "🔒";
        this.ucTxtCurrentPassword.IsError = false;
        this.ucTxtCurrentPassword.Location = new Point(20, 0);
        this.ucTxtCurrentPassword.Margin = new Padding(4, 3, 4, 3);
        this.ucTxtCurrentPassword.MultiLine = false;
        this.ucTxtCurrentPassword.Name = "ucTxtCurrentPassword";
        this.ucTxtCurrentPassword.Padding = new Padding(31, 19, 7, 3);
        this.ucTxtCurrentPassword.PlaceHolderText = "Current Password";
        this.ucTxtCurrentPassword.ReadOnly = false;
        this.ucTxtCurrentPassword.ScrollBars = ScrollBars.None;
        this.ucTxtCurrentPassword.ShowFocusColor = true;
        this.ucTxtCurrentPassword.ShowIcon = true;
        this.ucTxtCurrentPassword.ShowPlaceHolderText = true;
        this.ucTxtCurrentPassword.ShowTextAbove = true;
        this.ucTxtCurrentPassword.ShowTextWhenDisabled = true;
        this.ucTxtCurrentPassword.Size = new Size(355, 38);
        this.ucTxtCurrentPassword.TabIndex = 0;
        this.ucTxtCurrentPassword.TextAlignment = HorizontalAlignment.Left;
        this.ucTxtCurrentPassword.UsePasswordChar = true;
        // 
        // pnlNewPassword
        // 
        this.pnlNewPassword.Controls.Add(this.ucTxtNewPassword);
        this.pnlNewPassword.Dock = DockStyle.Top;
        this.pnlNewPassword.Location = new Point(0, 80);
        this.pnlNewPassword.Name = "pnlNewPassword";
        this.pnlNewPassword.Padding = new Padding(20, 0, 0, 0);
        this.pnlNewPassword.Size = new Size(397, 45);
        this.pnlNewPassword.TabIndex = 18;
        // 
        // ucTxtNewPassword
        // 
        this.ucTxtNewPassword.Dock = DockStyle.Fill;
        this.ucTxtNewPassword.Icon = "🔒";
        this.ucTxtNewPassword.IsError = false;
        this.ucTxtNewPassword.BorderStyle = swBorderStyle.UnderLine;
        this.ucTxtNewPassword.Location = new Point(20, 0);
        this.ucTxtNewPassword.Margin = new Padding(4, 3, 4, 3);
        this.ucTxtNewPassword.MultiLine = false;
        this.ucTxtNewPassword.Name = "ucTxtNewPassword";
        this.ucTxtNewPassword.Padding = new Padding(31, 19, 7, 3);
        this.ucTxtNewPassword.PlaceHolderText = "New Password";
        this.ucTxtNewPassword.ReadOnly = false;
        this.ucTxtNewPassword.ScrollBars = ScrollBars.None;
        this.ucTxtNewPassword.ShowFocusColor = true;
        this.ucTxtNewPassword.ShowIcon = true;
        this.ucTxtNewPassword.ShowPlaceHolderText = true;
        this.ucTxtNewPassword.ShowTextAbove = true;
        this.ucTxtNewPassword.ShowTextWhenDisabled = true;
        this.ucTxtNewPassword.Size = new Size(355, 38);
        this.ucTxtNewPassword.TabIndex = 1;
        this.ucTxtNewPassword.TextAlignment = HorizontalAlignment.Left;
        this.ucTxtNewPassword.UsePasswordChar = true;
        // 
        // pnlConfirmPassword
        // 
        this.pnlConfirmPassword.Controls.Add(this.ucTxtConfirmPassword);
        this.pnlConfirmPassword.Dock = DockStyle.Top;
        this.pnlConfirmPassword.Location = new Point(0, 125);
        this.pnlConfirmPassword.Name = "pnlConfirmPassword";
        this.pnlConfirmPassword.Padding = new Padding(20, 0, 0, 0);
        this.pnlConfirmPassword.Size = new Size(397, 45);
        this.pnlConfirmPassword.TabIndex = 19;
        // 
        // ucTxtConfirmPassword
        // 
        this.ucTxtConfirmPassword.Dock = DockStyle.Fill;
        this.ucTxtConfirmPassword.Icon = "🔒";
        this.ucTxtConfirmPassword.IsError = false;
        this.ucTxtConfirmPassword.BorderStyle = swBorderStyle.UnderLine;
        this.ucTxtConfirmPassword.Location = new Point(20, 0);
        this.ucTxtConfirmPassword.Margin = new Padding(4, 3, 4, 3);
        this.ucTxtConfirmPassword.MultiLine = false;
        this.ucTxtConfirmPassword.Name = "ucTxtConfirmPassword";
        this.ucTxtConfirmPassword.Padding = new Padding(31, 19, 7, 3);
        this.ucTxtConfirmPassword.PlaceHolderText = "Confirm Password";
        this.ucTxtConfirmPassword.ReadOnly = false;
        this.ucTxtConfirmPassword.ScrollBars = ScrollBars.None;
        this.ucTxtConfirmPassword.ShowFocusColor = true;
        this.ucTxtConfirmPassword.ShowIcon = true;
        this.ucTxtConfirmPassword.ShowPlaceHolderText = true;
        this.ucTxtConfirmPassword.ShowTextAbove = true;
        this.ucTxtConfirmPassword.ShowTextWhenDisabled = true;
        this.ucTxtConfirmPassword.Size = new Size(355, 38);
        this.ucTxtConfirmPassword.TabIndex = 1;
        this.ucTxtConfirmPassword.TextAlignment = HorizontalAlignment.Left;
        this.ucTxtConfirmPassword.UsePasswordChar = true;
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.ucFormFooter1);
        this.panel1.Dock = DockStyle.Bottom;
        this.panel1.Location = new Point(0, 198);
        this.panel1.Name = "panel1";
        this.panel1.Size = new Size(397, 43);
        this.panel1.TabIndex = 20;
        // 
        // ucFormFooter1
        // 
        this.ucFormFooter1.AcceptButtonEnabled = true;
        this.ucFormFooter1.AcceptButtonText = "Confirm";
        this.ucFormFooter1.BackColor = Color.White;
        this.ucFormFooter1.CancelButtonEnabled = true;
        this.ucFormFooter1.CancelButtonText = "Cancel";
        this.ucFormFooter1.Dock = DockStyle.Bottom;
        this.ucFormFooter1.Location = new Point(0, 3);
        this.ucFormFooter1.Margin = new Padding(4, 3, 4, 3);
        this.ucFormFooter1.Name = "ucFormFooter1";
        this.ucFormFooter1.Padding = new Padding(0, 1, 0, 0);
        this.ucFormFooter1.ShowSideBorders = false;
        this.ucFormFooter1.ShowTopBorder = true;
        this.ucFormFooter1.Size = new Size(397, 40);
        this.ucFormFooter1.TabIndex = 0;
        this.ucFormFooter1.Accept += this.btnConfirm_Click;
        this.ucFormFooter1.Cancel += this.btnCancel_Click;
        // 
        // panel2
        // 
        this.panel2.Controls.Add(this.label4);
        this.panel2.Dock = DockStyle.Top;
        this.panel2.Location = new Point(0, 170);
        this.panel2.Name = "panel2";
        this.panel2.Size = new Size(397, 26);
        this.panel2.TabIndex = 21;
        // 
        // label4
        // 
        this.label4.Dock = DockStyle.Fill;
        this.label4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        this.label4.ForeColor = Color.Firebrick;
        this.label4.Location = new Point(0, 0);
        this.label4.Name = "label4";
        this.label4.Size = new Size(397, 26);
        this.label4.TabIndex = 0;
        this.label4.Text = "Please note that support will not be able to recover lost passwords";
        this.label4.TextAlign = ContentAlignment.TopCenter;
        // 
        // lblTitle
        // 
        this.lblTitle.Dock = DockStyle.Top;
        this.lblTitle.FontWeighting = swLabel.FontWeight.Default;
        this.lblTitle.HideInPrivacyMode = false;
        this.lblTitle.LabelType = swLabel.Type.Heading;
        this.lblTitle.Location = new Point(0, 0);
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.Padding = new Padding(20, 0, 0, 0);
        this.lblTitle.PrivacyModeReplacementText = "***";
        this.lblTitle.Size = new Size(397, 35);
        this.lblTitle.TabIndex = 22;
        this.lblTitle.Text = "Password";
        this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
        this.lblTitle.WidgetLabelFontSize = 15F;
        // 
        // frmFilePassword
        // 
        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(397, 241);
        this.Controls.Add(this.panel2);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.pnlConfirmPassword);
        this.Controls.Add(this.pnlNewPassword);
        this.Controls.Add(this.pnlCurrentPassword);
        this.Controls.Add(this.lblTitle);
        this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Icon = (Icon)resources.GetObject("$this.Icon");
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmFilePassword";
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Sandwich - Key File Password";
        this.pnlCurrentPassword.ResumeLayout(false);
        this.pnlNewPassword.ResumeLayout(false);
        this.pnlConfirmPassword.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.panel2.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion

    private Panel pnlCurrentPassword;
    private Panel panel1;
    private Panel pnlConfirmPassword;
    private Panel pnlNewPassword;
    private Panel panel2;
    private Label label4;
    private swFormFooter ucFormFooter1;
    private swLabel lblTitle;
    private swTextBox ucTxtCurrentPassword;
    private swTextBox ucTxtNewPassword;
    private swTextBox ucTxtConfirmPassword;
}
