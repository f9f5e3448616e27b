namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSendLogs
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSendLogs));
            this.ucText = new Sandwich.CustomControls.swTextBox();
            this.ucCustomLabel3 = new Sandwich.CustomControls.swLabel();
            this.lblDescription = new Sandwich.CustomControls.swLabel();
            this.ucFooter = new Sandwich.CustomControls.swFormFooter();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.lblWhatsLog = new Sandwich.CustomControls.swLinkLabel();
            this.lblWhatsAlgoDiagnostics = new Sandwich.CustomControls.swLinkLabel();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tglAttachLogs = new Sandwich.CustomControls.swToggle();
            this.tglAttachAlgoLogs = new Sandwich.CustomControls.swToggle();
            this.pnlOuter.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucText
            // 
            this.ucText.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ucText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucText.Icon = "💎";
            this.ucText.IsError = false;
            this.ucText.Location = new System.Drawing.Point(20, 178);
            this.ucText.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucText.MultiLine = true;
            this.ucText.Name = "ucText";
            this.ucText.Padding = new System.Windows.Forms.Padding(7, 8, 1, 1);
            this.ucText.PlaceHolderText = "Placeholder";
            this.ucText.ReadOnly = false;
            this.ucText.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucText.ShowFocusColor = true;
            this.ucText.ShowIcon = false;
            this.ucText.ShowPlaceHolderText = false;
            this.ucText.ShowTextAbove = true;
            this.ucText.ShowTextWhenDisabled = false;
            this.ucText.Size = new System.Drawing.Size(490, 197);
            this.ucText.TabIndex = 11;
            this.ucText.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucText.UsePasswordChar = false;
            // 
            // ucCustomLabel3
            // 
            this.ucCustomLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucCustomLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.ucCustomLabel3.HideInPrivacyMode = false;
            this.ucCustomLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.ucCustomLabel3.Location = new System.Drawing.Point(20, 163);
            this.ucCustomLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ucCustomLabel3.Name = "ucCustomLabel3";
            this.ucCustomLabel3.PrivacyModeReplacementText = "***";
            this.ucCustomLabel3.Size = new System.Drawing.Size(490, 15);
            this.ucCustomLabel3.TabIndex = 10;
            this.ucCustomLabel3.Text = "Add Description";
            this.ucCustomLabel3.WidgetLabelFontSize = 15F;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblDescription.HideInPrivacyMode = false;
            this.lblDescription.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblDescription.Location = new System.Drawing.Point(20, 65);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.PrivacyModeReplacementText = "***";
            this.lblDescription.Size = new System.Drawing.Size(490, 98);
            this.lblDescription.TabIndex = 9;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            this.lblDescription.WidgetLabelFontSize = 15F;
            // 
            // ucFooter
            // 
            this.ucFooter.AcceptButtonEnabled = true;
            this.ucFooter.AcceptButtonText = "Send to Developers";
            this.ucFooter.BackColor = System.Drawing.Color.White;
            this.ucFooter.CancelButtonEnabled = true;
            this.ucFooter.CancelButtonText = "Cancel";
            this.ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFooter.Location = new System.Drawing.Point(0, 453);
            this.ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucFooter.Name = "ucFooter";
            this.ucFooter.ShowSideBorders = false;
            this.ucFooter.ShowTopBorder = false;
            this.ucFooter.Size = new System.Drawing.Size(538, 50);
            this.ucFooter.TabIndex = 4;
            this.ucFooter.Accept += new System.EventHandler(this.ucFooter_Accept);
            this.ucFooter.Cancel += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            this.lblTitle.Location = new System.Drawing.Point(20, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(490, 65);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Report an Issue";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // lblWhatsLog
            // 
            this.lblWhatsLog.AutoSize = true;
            this.lblWhatsLog.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblWhatsLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWhatsLog.HideInPrivacyMode = false;
            this.lblWhatsLog.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblWhatsLog.Location = new System.Drawing.Point(248, 10);
            this.lblWhatsLog.Name = "lblWhatsLog";
            this.lblWhatsLog.PrivacyModeReplacementText = "***";
            this.lblWhatsLog.Size = new System.Drawing.Size(239, 25);
            this.lblWhatsLog.TabIndex = 13;
            this.lblWhatsLog.TabStop = true;
            this.lblWhatsLog.Text = "What's this?";
            this.lblWhatsLog.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblWhatsLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblWhatsThis_LinkClicked);
            // 
            // lblWhatsAlgoDiagnostics
            // 
            this.lblWhatsAlgoDiagnostics.AutoSize = true;
            this.lblWhatsAlgoDiagnostics.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblWhatsAlgoDiagnostics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWhatsAlgoDiagnostics.HideInPrivacyMode = false;
            this.lblWhatsAlgoDiagnostics.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblWhatsAlgoDiagnostics.Location = new System.Drawing.Point(248, 35);
            this.lblWhatsAlgoDiagnostics.Name = "lblWhatsAlgoDiagnostics";
            this.lblWhatsAlgoDiagnostics.PrivacyModeReplacementText = "***";
            this.lblWhatsAlgoDiagnostics.Size = new System.Drawing.Size(239, 25);
            this.lblWhatsAlgoDiagnostics.TabIndex = 14;
            this.lblWhatsAlgoDiagnostics.TabStop = true;
            this.lblWhatsAlgoDiagnostics.Text = "What's this?";
            this.lblWhatsAlgoDiagnostics.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblWhatsAlgoDiagnostics.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblWhatsThis_LinkClicked);
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            this.pnlOuter.Size = new System.Drawing.Size(538, 453);
            this.pnlOuter.TabIndex = 15;
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.ucText);
            this.pnlInner.Controls.Add(this.tableLayoutPanel1);
            this.pnlInner.Controls.Add(this.ucCustomLabel3);
            this.pnlInner.Controls.Add(this.lblDescription);
            this.pnlInner.Controls.Add(this.lblTitle);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(4, 4);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.pnlInner.Size = new System.Drawing.Size(530, 445);
            this.pnlInner.TabIndex = 16;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.tglAttachLogs, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tglAttachAlgoLogs, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblWhatsAlgoDiagnostics, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblWhatsLog, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(20, 375);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(490, 70);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // tglAttachLogs
            // 
            this.tglAttachLogs.Checked = true;
            this.tglAttachLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tglAttachLogs.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglAttachLogs.Location = new System.Drawing.Point(3, 13);
            this.tglAttachLogs.Name = "tglAttachLogs";
            this.tglAttachLogs.Size = new System.Drawing.Size(239, 19);
            this.tglAttachLogs.TabIndex = 16;
            this.tglAttachLogs.Text = "Attach Logs";
            // 
            // tglAttachAlgoLogs
            // 
            this.tglAttachAlgoLogs.Checked = false;
            this.tglAttachAlgoLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tglAttachAlgoLogs.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglAttachAlgoLogs.Location = new System.Drawing.Point(3, 38);
            this.tglAttachAlgoLogs.Name = "tglAttachAlgoLogs";
            this.tglAttachAlgoLogs.Size = new System.Drawing.Size(239, 19);
            this.tglAttachAlgoLogs.TabIndex = 17;
            this.tglAttachAlgoLogs.Text = "Attach Algo Diagnostics";
            // 
            // frmSendLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(538, 503);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.ucFooter);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSendLogs";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sandwich";
            this.pnlOuter.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private Sandwich.CustomControls.swLabel lblTitle;
        private Sandwich.CustomControls.swFormFooter ucFooter;
        private Sandwich.CustomControls.swLabel lblDescription;
        private Sandwich.CustomControls.swLabel ucCustomLabel3;
        private Sandwich.CustomControls.swTextBox ucText;
        private Sandwich.CustomControls.swLinkLabel lblWhatsLog;
        private Sandwich.CustomControls.swLinkLabel lblWhatsAlgoDiagnostics;
        private System.Windows.Forms.Panel pnlOuter;
        private System.Windows.Forms.Panel pnlInner;
        private Sandwich.CustomControls.swToggle tglAttachLogs;
        private Sandwich.CustomControls.swToggle tglAttachAlgoLogs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
