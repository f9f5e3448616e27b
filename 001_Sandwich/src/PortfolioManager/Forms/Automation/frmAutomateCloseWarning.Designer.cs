namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAutomateCloseWarning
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAutomateCloseWarning));
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.lblDescription = new Sandwich.CustomControls.swLabel();
            this.cbDontShowAgain = new Sandwich.CustomControls.swCheckBox();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.pnlOuter.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            this.pnlOuter.Size = new System.Drawing.Size(353, 202);
            this.pnlOuter.TabIndex = 0;
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.lblDescription);
            this.pnlInner.Controls.Add(this.cbDontShowAgain);
            this.pnlInner.Controls.Add(this.lblTitle);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(4, 4);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Size = new System.Drawing.Size(345, 194);
            this.pnlInner.TabIndex = 0;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblDescription.HideInPrivacyMode = false;
            this.lblDescription.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblDescription.Location = new System.Drawing.Point(0, 40);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(10);
            this.lblDescription.PrivacyModeReplacementText = "***";
            this.lblDescription.Size = new System.Drawing.Size(345, 113);
            this.lblDescription.TabIndex = 1;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDescription.WidgetLabelFontSize = 15F;
            // 
            // cbDontShowAgain
            // 
            this.cbDontShowAgain.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbDontShowAgain.BoldFontOnCheck = false;
            this.cbDontShowAgain.CheckBoxText = "Don't show again";
            this.cbDontShowAgain.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            this.cbDontShowAgain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cbDontShowAgain.FlatAppearance.BorderSize = 0;
            this.cbDontShowAgain.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.cbDontShowAgain.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.cbDontShowAgain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbDontShowAgain.HalfChecked = false;
            this.cbDontShowAgain.LightColorFont = false;
            this.cbDontShowAgain.Location = new System.Drawing.Point(0, 153);
            this.cbDontShowAgain.Name = "cbDontShowAgain";
            this.cbDontShowAgain.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.cbDontShowAgain.Size = new System.Drawing.Size(345, 41);
            this.cbDontShowAgain.TabIndex = 2;
            this.cbDontShowAgain.UseVisualStyleBackColor = false;
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(345, 40);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Close with Automation Warning";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Proceed";
            this.swFormFooter1.BackColor = System.Drawing.Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Cancel";
            this.swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.swFormFooter1.Location = new System.Drawing.Point(0, 202);
            this.swFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = false;
            this.swFormFooter1.Size = new System.Drawing.Size(353, 40);
            this.swFormFooter1.TabIndex = 1;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // frmAutomateCloseWarning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(353, 242);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.swFormFooter1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAutomateCloseWarning";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Warning";
            this.pnlOuter.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlOuter;
        private Sandwich.CustomControls.swFormFooter swFormFooter1;
        private System.Windows.Forms.Panel pnlInner;
        private Sandwich.CustomControls.swCheckBox cbDontShowAgain;
        private Sandwich.CustomControls.swLabel lblDescription;
        private Sandwich.CustomControls.swLabel lblTitle;
    }
}
