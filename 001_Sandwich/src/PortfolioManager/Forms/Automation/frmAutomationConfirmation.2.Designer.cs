namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAutomationConfirmation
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAutomationConfirmation));
            this.swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.swLinkLabel1 = new Sandwich.CustomControls.swLinkLabel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblMainAction = new Sandwich.CustomControls.swLabel();
            this.panel1.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Continue";
            this.swFormFooter1.BackColor = System.Drawing.Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Cancel";
            this.swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.swFormFooter1.Location = new System.Drawing.Point(0, 336);
            this.swFormFooter1.Margin = new System.Windows.Forms.Padding(2);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = false;
            this.swFormFooter1.Size = new System.Drawing.Size(498, 50);
            this.swFormFooter1.TabIndex = 116;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlMain);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(4);
            this.panel1.Size = new System.Drawing.Size(498, 336);
            this.panel1.TabIndex = 117;
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.swLinkLabel1);
            this.pnlMain.Controls.Add(this.lblMessage);
            this.pnlMain.Controls.Add(this.lblMainAction);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(4, 4);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(490, 328);
            this.pnlMain.TabIndex = 3;
            // 
            // swLinkLabel1
            // 
            this.swLinkLabel1.AutoSize = true;
            this.swLinkLabel1.DisabledLinkColor = System.Drawing.Color.Gray;
            this.swLinkLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLinkLabel1.HideInPrivacyMode = false;
            this.swLinkLabel1.LinkArea = new System.Windows.Forms.LinkArea(21, 31);
            this.swLinkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.swLinkLabel1.Location = new System.Drawing.Point(0, 286);
            this.swLinkLabel1.Name = "swLinkLabel1";
            this.swLinkLabel1.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
            this.swLinkLabel1.PrivacyModeReplacementText = "***";
            this.swLinkLabel1.Size = new System.Drawing.Size(206, 21);
            this.swLinkLabel1.TabIndex = 4;
            this.swLinkLabel1.TabStop = true;
            this.swLinkLabel1.Text = "For more information click here";
            this.swLinkLabel1.UseCompatibleTextRendering = true;
            this.swLinkLabel1.Visible = false;
            this.swLinkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.swLinkLabel1_LinkClicked);
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMessage.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblMessage.Location = new System.Drawing.Point(0, 64);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new System.Windows.Forms.Padding(30, 15, 30, 0);
            this.lblMessage.Size = new System.Drawing.Size(490, 222);
            this.lblMessage.TabIndex = 3;
            this.lblMessage.Text = resources.GetString("lblMessage.Text");
            // 
            // lblMainAction
            // 
            this.lblMainAction.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMainAction.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMainAction.HideInPrivacyMode = false;
            this.lblMainAction.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            this.lblMainAction.Location = new System.Drawing.Point(0, 0);
            this.lblMainAction.Name = "lblMainAction";
            this.lblMainAction.PrivacyModeReplacementText = "***";
            this.lblMainAction.Size = new System.Drawing.Size(490, 64);
            this.lblMainAction.TabIndex = 2;
            this.lblMainAction.Text = "Confirm Automation";
            this.lblMainAction.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMainAction.WidgetLabelFontSize = 15F;
            // 
            // frmAutomationConfirmation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 386);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.swFormFooter1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAutomationConfirmation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Automation Confirmation";
            this.panel1.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Sandwich.CustomControls.swFormFooter swFormFooter1;
        private System.Windows.Forms.Panel panel1;
        private Sandwich.CustomControls.swLabel lblMainAction;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblMessage;
        private Sandwich.CustomControls.swLinkLabel swLinkLabel1;
    }
}
