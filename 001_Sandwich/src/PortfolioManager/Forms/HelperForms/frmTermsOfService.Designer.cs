namespace Sandwich.PortfolioManager.Forms.HelperForms;

partial class frmTermsOfService
{
    /// <summary>
    ///  Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Panel pnlFooter;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.RichTextBox richTextBox1;
    private System.Windows.Forms.Panel panel2;
    private CustomControls.swCheckBox cbTOS;
    private System.Windows.Forms.Button btnAgree;
    private CustomControls.swLabel lblDate;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.Panel panel4;
    private CustomControls.swLabel lblTitle;
    private System.Windows.Forms.Panel pnlTermsOfService;
    private ucBillingInfo ucBillingInfo1;

    /// <summary>
    ///  Clean up any resources being used.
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
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTermsOfService));
        pnlFooter = new System.Windows.Forms.Panel();
        panel3 = new System.Windows.Forms.Panel();
        cbTOS = new CustomControls.swCheckBox();
        btnAgree = new System.Windows.Forms.Button();
        btnClose = new System.Windows.Forms.Button();
        richTextBox1 = new System.Windows.Forms.RichTextBox();
        panel2 = new System.Windows.Forms.Panel();
        lblDate = new CustomControls.swLabel();
        panel4 = new System.Windows.Forms.Panel();
        lblTitle = new CustomControls.swLabel();
        pnlTermsOfService = new System.Windows.Forms.Panel();
        ucBillingInfo1 = new ucBillingInfo();
        pnlFooter.SuspendLayout();
        panel2.SuspendLayout();
        pnlTermsOfService.SuspendLayout();
        SuspendLayout();
        // 
        // pnlFooter
        // 
        pnlFooter.Controls.Add(panel3);
        pnlFooter.Controls.Add(cbTOS);
        pnlFooter.Controls.Add(btnAgree);
        pnlFooter.Controls.Add(btnClose);
        pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
        pnlFooter.Location = new System.Drawing.Point(0, 695);
        pnlFooter.Name = "pnlFooter";
        pnlFooter.Size = new System.Drawing.Size(800, 55);
        pnlFooter.TabIndex = 52;
        // 
        // panel3
        // 
        panel3.BackColor = System.Drawing.Color.Silver;
        panel3.Dock = System.Windows.Forms.DockStyle.Top;
        panel3.Location = new System.Drawing.Point(0, 0);
        panel3.Name = "panel3";
        panel3.Size = new System.Drawing.Size(800, 1);
        panel3.TabIndex = 3;
        // 
        // cbTOS
        // 
        cbTOS.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        cbTOS.Appearance = System.Windows.Forms.Appearance.Button;
        cbTOS.BoldFontOnCheck = false;
        cbTOS.CheckBoxText = "I have read the entire User Services Agreement";
        cbTOS.CheckStyle = CustomControls.swCheckBox.Style.Tick;
        cbTOS.Enabled = false;
        cbTOS.FlatAppearance.BorderSize = 0;
        cbTOS.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
        cbTOS.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
        cbTOS.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        cbTOS.HalfChecked = false;
        cbTOS.LightColorFont = false;
        cbTOS.Location = new System.Drawing.Point(297, 20);
        cbTOS.Name = "cbTOS";
        cbTOS.Size = new System.Drawing.Size(269, 19);
        cbTOS.TabIndex = 1;
        cbTOS.UseVisualStyleBackColor = false;
        cbTOS.CheckedChanged += cbTOS_CheckedChanged;
        // 
        // btnAgree
        // 
        btnAgree.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnAgree.BackColor = System.Drawing.Color.Silver;
        btnAgree.Enabled = false;
        btnAgree.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
        btnAgree.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnAgree.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        btnAgree.ForeColor = System.Drawing.Color.WhiteSmoke;
        btnAgree.Location = new System.Drawing.Point(572, 15);
        btnAgree.Name = "btnAgree";
        btnAgree.Size = new System.Drawing.Size(105, 28);
        btnAgree.TabIndex = 1;
        btnAgree.Text = "Agree";
        btnAgree.UseVisualStyleBackColor = false;
        btnAgree.Click += btnAgree_Click;
        // 
        // btnClose
        // 
        btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnClose.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        btnClose.ForeColor = System.Drawing.Color.FromArgb(44, 75, 133);
        btnClose.Location = new System.Drawing.Point(683, 15);
        btnClose.Name = "btnClose";
        btnClose.Size = new System.Drawing.Size(105, 28);
        btnClose.TabIndex = 2;
        btnClose.Text = "Cancel";
        btnClose.UseVisualStyleBackColor = true;
        btnClose.Click += btnClose_Click;
        // 
        // richTextBox1
        // 
        richTextBox1.BackColor = System.Drawing.Color.White;
        richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
        richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        richTextBox1.Location = new System.Drawing.Point(25, 0);
        richTextBox1.Name = "richTextBox1";
        richTextBox1.ReadOnly = true;
        richTextBox1.RightMargin = 720;
        richTextBox1.Size = new System.Drawing.Size(775, 609);
        richTextBox1.TabIndex = 54;
        richTextBox1.Text = "";
        richTextBox1.VScroll += richTextBox1_VScroll;
        // 
        // panel2
        // 
        panel2.Controls.Add(richTextBox1);
        panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        panel2.Location = new System.Drawing.Point(0, 86);
        panel2.Name = "panel2";
        panel2.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
        panel2.Size = new System.Drawing.Size(800, 609);
        panel2.TabIndex = 55;
        // 
        // lblDate
        // 
        lblDate.Dock = System.Windows.Forms.DockStyle.Top;
        lblDate.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        lblDate.FontWeighting = CustomControls.swLabel.FontWeight.Default;
        lblDate.HideInPrivacyMode = false;
        lblDate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblDate.LabelType = CustomControls.swLabel.Type.SubHeading;
        lblDate.Location = new System.Drawing.Point(0, 50);
        lblDate.Name = "lblDate";
        lblDate.PrivacyModeReplacementText = "***";
        lblDate.Size = new System.Drawing.Size(800, 35);
        lblDate.TabIndex = 56;
        lblDate.Text = "Version 5 - 12/06/2024";
        lblDate.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        lblDate.WidgetLabelFontSize = 15F;
        // 
        // panel4
        // 
        panel4.BackColor = System.Drawing.Color.Silver;
        panel4.Dock = System.Windows.Forms.DockStyle.Top;
        panel4.Location = new System.Drawing.Point(0, 85);
        panel4.Name = "panel4";
        panel4.Size = new System.Drawing.Size(800, 1);
        panel4.TabIndex = 57;
        // 
        // lblTitle
        // 
        lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
        lblTitle.FontWeighting = CustomControls.swLabel.FontWeight.Default;
        lblTitle.HideInPrivacyMode = false;
        lblTitle.LabelType = CustomControls.swLabel.Type.Title;
        lblTitle.Location = new System.Drawing.Point(0, 0);
        lblTitle.Name = "lblTitle";
        lblTitle.PrivacyModeReplacementText = "***";
        lblTitle.Size = new System.Drawing.Size(800, 50);
        lblTitle.TabIndex = 58;
        lblTitle.Text = "End User Services Agreement";
        lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblTitle.WidgetLabelFontSize = 15F;
        // 
        // pnlTermsOfService
        // 
        pnlTermsOfService.Controls.Add(panel2);
        pnlTermsOfService.Controls.Add(panel4);
        pnlTermsOfService.Controls.Add(pnlFooter);
        pnlTermsOfService.Controls.Add(lblDate);
        pnlTermsOfService.Controls.Add(lblTitle);
        pnlTermsOfService.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlTermsOfService.Location = new System.Drawing.Point(0, 0);
        pnlTermsOfService.Name = "pnlTermsOfService";
        pnlTermsOfService.Size = new System.Drawing.Size(800, 750);
        pnlTermsOfService.TabIndex = 59;
        // 
        // ucBillingInfo1
        // 
        ucBillingInfo1.Dock = System.Windows.Forms.DockStyle.Fill;
        ucBillingInfo1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        ucBillingInfo1.Location = new System.Drawing.Point(0, 0);
        ucBillingInfo1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        ucBillingInfo1.Name = "ucBillingInfo1";
        ucBillingInfo1.Size = new System.Drawing.Size(800, 750);
        ucBillingInfo1.TabIndex = 60;
        ucBillingInfo1.Visible = false;
        // 
        // frmTermsOfService
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.White;
        CancelButton = btnClose;
        ClientSize = new System.Drawing.Size(800, 750);
        Controls.Add(ucBillingInfo1);
        Controls.Add(pnlTermsOfService);
        Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "frmTermsOfService";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "Sandwich";
        pnlFooter.ResumeLayout(false);
        panel2.ResumeLayout(false);
        pnlTermsOfService.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion
}
