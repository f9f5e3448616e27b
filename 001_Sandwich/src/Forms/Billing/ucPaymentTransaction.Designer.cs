namespace Sandwich.Forms.Billing
{
    partial class ucPaymentTransaction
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblTransactionIdCopied = new Sandwich.CustomControls.swLabel();
            lnkTransactionId = new Sandwich.CustomControls.swLinkLabel();
            lblConfirmations = new Sandwich.CustomControls.swLabel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // lblTransactionIdCopied
            // 
            lblTransactionIdCopied.Dock = System.Windows.Forms.DockStyle.Fill;
            lblTransactionIdCopied.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblTransactionIdCopied.HideInPrivacyMode = false;
            lblTransactionIdCopied.LabelType = CustomControls.swLabel.Type.SubText;
            lblTransactionIdCopied.Location = new System.Drawing.Point(320, 0);
            lblTransactionIdCopied.Margin = new System.Windows.Forms.Padding(0);
            lblTransactionIdCopied.Name = "lblTransactionIdCopied";
            lblTransactionIdCopied.PrivacyModeReplacementText = "***";
            lblTransactionIdCopied.Size = new System.Drawing.Size(41, 55);
            lblTransactionIdCopied.TabIndex = 14;
            lblTransactionIdCopied.Text = "Copied!";
            lblTransactionIdCopied.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTransactionIdCopied.WidgetLabelFontSize = 15F;
            // 
            // lnkTransactionId
            // 
            lnkTransactionId.DisabledLinkColor = System.Drawing.Color.DimGray;
            lnkTransactionId.Dock = System.Windows.Forms.DockStyle.Fill;
            lnkTransactionId.HideInPrivacyMode = false;
            lnkTransactionId.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lnkTransactionId.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkTransactionId.Location = new System.Drawing.Point(0, 0);
            lnkTransactionId.Margin = new System.Windows.Forms.Padding(0);
            lnkTransactionId.Name = "lnkTransactionId";
            lnkTransactionId.PrivacyModeReplacementText = "***";
            lnkTransactionId.Size = new System.Drawing.Size(248, 55);
            lnkTransactionId.TabIndex = 13;
            lnkTransactionId.TabStop = true;
            lnkTransactionId.Text = "1ExampleTransactionId000000000000000000000000";
            lnkTransactionId.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lnkTransactionId.LinkClicked += lnkTransactionId_LinkClicked;
            // 
            // lblConfirmations
            // 
            lblConfirmations.Dock = System.Windows.Forms.DockStyle.Fill;
            lblConfirmations.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblConfirmations.HideInPrivacyMode = false;
            lblConfirmations.LabelType = CustomControls.swLabel.Type.SubText;
            lblConfirmations.Location = new System.Drawing.Point(248, 0);
            lblConfirmations.Margin = new System.Windows.Forms.Padding(0);
            lblConfirmations.Name = "lblConfirmations";
            lblConfirmations.PrivacyModeReplacementText = "***";
            lblConfirmations.Size = new System.Drawing.Size(72, 55);
            lblConfirmations.TabIndex = 16;
            lblConfirmations.Text = "Confirmations:\r\n1 of 2";
            lblConfirmations.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblConfirmations.WidgetLabelFontSize = 15F;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 72F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            tableLayoutPanel1.Controls.Add(lnkTransactionId, 0, 0);
            tableLayoutPanel1.Controls.Add(lblConfirmations, 1, 0);
            tableLayoutPanel1.Controls.Add(lblTransactionIdCopied, 2, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(361, 55);
            tableLayoutPanel1.TabIndex = 17;
            // 
            // ucPaymentTransaction
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ucPaymentTransaction";
            Size = new System.Drawing.Size(361, 55);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private CustomControls.swLabel lblTransactionIdCopied;
        private CustomControls.swLinkLabel lnkTransactionId;
        private CustomControls.swLabel lblConfirmations;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
