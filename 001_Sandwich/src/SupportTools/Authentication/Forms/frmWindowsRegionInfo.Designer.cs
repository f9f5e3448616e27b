namespace Sandwich.SupportTools.Authentication.Forms
{
    partial class frmWindowsRegionInfo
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWindowsRegionInfo));
            lblTitle = new Label();
            llblRegionalSettings = new LinkLabel();
            label1 = new Label();
            lblSeparator = new Label();
            label2 = new Label();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblTitle.ForeColor = System.Drawing.Color.Firebrick;
            lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(424, 60);
            lblTitle.TabIndex = 16;
            lblTitle.Text = "Windows Regional Settings Error";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // llblRegionalSettings
            // 
            llblRegionalSettings.Dock = DockStyle.Top;
            llblRegionalSettings.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            llblRegionalSettings.LinkArea = new LinkArea(45, 4);
            llblRegionalSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            llblRegionalSettings.LinkColor = System.Drawing.Color.FromArgb(44, 75, 133);
            llblRegionalSettings.Location = new System.Drawing.Point(0, 110);
            llblRegionalSettings.Name = "llblRegionalSettings";
            llblRegionalSettings.Size = new System.Drawing.Size(424, 25);
            llblRegionalSettings.TabIndex = 17;
            llblRegionalSettings.TabStop = true;
            llblRegionalSettings.Text = "For instructions on how to update this click here.";
            llblRegionalSettings.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            llblRegionalSettings.UseCompatibleTextRendering = true;
            llblRegionalSettings.LinkClicked += llblRegionalSettings_LinkClicked;
            // 
            // label1
            // 
            label1.Dock = DockStyle.Top;
            label1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label1.Location = new System.Drawing.Point(0, 60);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(424, 25);
            label1.TabIndex = 18;
            label1.Text = "Sandwich requires a \".\" (period) be used as the decimal seperator.  ";
            label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblSeparator
            // 
            lblSeparator.Dock = DockStyle.Top;
            lblSeparator.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblSeparator.Location = new System.Drawing.Point(0, 85);
            lblSeparator.Name = "lblSeparator";
            lblSeparator.Size = new System.Drawing.Size(424, 25);
            lblSeparator.TabIndex = 19;
            lblSeparator.Text = "Currently \",\" is set as the decimal seperator. ";
            lblSeparator.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            label2.Dock = DockStyle.Top;
            label2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label2.Location = new System.Drawing.Point(0, 135);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(424, 25);
            label2.TabIndex = 20;
            label2.Text = "You will have to restart Sandwich after changing it.";
            label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // frmWindowsRegionInfo
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(424, 185);
            Controls.Add(label2);
            Controls.Add(llblRegionalSettings);
            Controls.Add(lblSeparator);
            Controls.Add(label1);
            Controls.Add(lblTitle);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmWindowsRegionInfo";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings Error";
            ResumeLayout(false);
        }

        #endregion
        private Label lblTitle;
        private LinkLabel llblRegionalSettings;
        private Label label1;
        private Label lblSeparator;
        private Label label2;
    }
}
