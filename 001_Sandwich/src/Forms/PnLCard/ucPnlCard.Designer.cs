namespace Sandwich.Forms.PnLCard
{
    partial class ucPnlCard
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
            panel1 = new System.Windows.Forms.Panel();
            lblUPnLQuote = new System.Windows.Forms.Label();
            lblROIHeading = new System.Windows.Forms.Label();
            lblROIValue = new System.Windows.Forms.Label();
            pbExchangeIcon = new System.Windows.Forms.PictureBox();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            lblMark = new System.Windows.Forms.Label();
            lblEntry = new System.Windows.Forms.Label();
            lblMarkTitle = new System.Windows.Forms.Label();
            lblEntryTitle = new System.Windows.Forms.Label();
            pnlSideLeverage = new System.Windows.Forms.Panel();
            lblSideLeverage = new System.Windows.Forms.Label();
            pbSandwichLogoText = new System.Windows.Forms.PictureBox();
            lblInstrument = new System.Windows.Forms.Label();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbExchangeIcon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            pnlSideLeverage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbSandwichLogoText).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(lblUPnLQuote);
            panel1.Controls.Add(lblROIHeading);
            panel1.Controls.Add(lblROIValue);
            panel1.Controls.Add(pbExchangeIcon);
            panel1.Controls.Add(pictureBox1);
            panel1.Controls.Add(lblMark);
            panel1.Controls.Add(lblEntry);
            panel1.Controls.Add(lblMarkTitle);
            panel1.Controls.Add(lblEntryTitle);
            panel1.Controls.Add(pnlSideLeverage);
            panel1.Controls.Add(pbSandwichLogoText);
            panel1.Controls.Add(lblInstrument);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(526, 255);
            panel1.TabIndex = 0;
            panel1.Paint += panel1_Paint;
            // 
            // lblUPnLQuote
            // 
            lblUPnLQuote.BackColor = System.Drawing.Color.Transparent;
            lblUPnLQuote.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblUPnLQuote.Location = new System.Drawing.Point(289, 157);
            lblUPnLQuote.Name = "lblUPnLQuote";
            lblUPnLQuote.Size = new System.Drawing.Size(209, 21);
            lblUPnLQuote.TabIndex = 13;
            lblUPnLQuote.Text = "12.32 USDT";
            lblUPnLQuote.TextAlign = System.Drawing.ContentAlignment.TopRight;
            lblUPnLQuote.Visible = false;
            // 
            // lblROIHeading
            // 
            lblROIHeading.BackColor = System.Drawing.Color.Transparent;
            lblROIHeading.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblROIHeading.Location = new System.Drawing.Point(289, 115);
            lblROIHeading.Name = "lblROIHeading";
            lblROIHeading.Size = new System.Drawing.Size(32, 18);
            lblROIHeading.TabIndex = 12;
            lblROIHeading.Text = "ROI:";
            lblROIHeading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblROIValue
            // 
            lblROIValue.BackColor = System.Drawing.Color.Transparent;
            lblROIValue.Font = new System.Drawing.Font("Segoe UI Semibold", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblROIValue.Location = new System.Drawing.Point(265, 133);
            lblROIValue.Name = "lblROIValue";
            lblROIValue.Size = new System.Drawing.Size(260, 45);
            lblROIValue.TabIndex = 5;
            lblROIValue.Text = "+12.48 %";
            lblROIValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pbExchangeIcon
            // 
            pbExchangeIcon.BackColor = System.Drawing.Color.Transparent;
            pbExchangeIcon.Image = Properties.Resources.BitMEX;
            pbExchangeIcon.Location = new System.Drawing.Point(308, 22);
            pbExchangeIcon.Name = "pbExchangeIcon";
            pbExchangeIcon.Size = new System.Drawing.Size(16, 16);
            pbExchangeIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pbExchangeIcon.TabIndex = 11;
            pbExchangeIcon.TabStop = false;
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = System.Drawing.Color.Transparent;
            pictureBox1.Image = Properties.Resources.pepe1;
            pictureBox1.Location = new System.Drawing.Point(20, 81);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(259, 152);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 10;
            pictureBox1.TabStop = false;
            // 
            // lblMark
            // 
            lblMark.BackColor = System.Drawing.Color.Transparent;
            lblMark.Font = new System.Drawing.Font("Segoe UI", 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblMark.Location = new System.Drawing.Point(398, 194);
            lblMark.Name = "lblMark";
            lblMark.Size = new System.Drawing.Size(100, 26);
            lblMark.TabIndex = 9;
            lblMark.Text = "71,373.4";
            lblMark.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblEntry
            // 
            lblEntry.BackColor = System.Drawing.Color.Transparent;
            lblEntry.Font = new System.Drawing.Font("Segoe UI", 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblEntry.Location = new System.Drawing.Point(289, 194);
            lblEntry.Name = "lblEntry";
            lblEntry.Size = new System.Drawing.Size(100, 26);
            lblEntry.TabIndex = 8;
            lblEntry.Text = "70.930.8";
            lblEntry.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMarkTitle
            // 
            lblMarkTitle.BackColor = System.Drawing.Color.Transparent;
            lblMarkTitle.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblMarkTitle.Location = new System.Drawing.Point(398, 179);
            lblMarkTitle.Name = "lblMarkTitle";
            lblMarkTitle.Size = new System.Drawing.Size(100, 15);
            lblMarkTitle.TabIndex = 7;
            lblMarkTitle.Text = "MARK";
            lblMarkTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblEntryTitle
            // 
            lblEntryTitle.BackColor = System.Drawing.Color.Transparent;
            lblEntryTitle.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblEntryTitle.Location = new System.Drawing.Point(289, 179);
            lblEntryTitle.Name = "lblEntryTitle";
            lblEntryTitle.Size = new System.Drawing.Size(100, 15);
            lblEntryTitle.TabIndex = 6;
            lblEntryTitle.Text = "ENTRY";
            lblEntryTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlSideLeverage
            // 
            pnlSideLeverage.Controls.Add(lblSideLeverage);
            pnlSideLeverage.Location = new System.Drawing.Point(437, 20);
            pnlSideLeverage.Name = "pnlSideLeverage";
            pnlSideLeverage.Size = new System.Drawing.Size(71, 20);
            pnlSideLeverage.TabIndex = 3;
            // 
            // lblSideLeverage
            // 
            lblSideLeverage.Dock = System.Windows.Forms.DockStyle.Fill;
            lblSideLeverage.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblSideLeverage.Location = new System.Drawing.Point(0, 0);
            lblSideLeverage.Name = "lblSideLeverage";
            lblSideLeverage.Size = new System.Drawing.Size(71, 20);
            lblSideLeverage.TabIndex = 0;
            lblSideLeverage.Text = "Long 20x";
            lblSideLeverage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbSandwichLogoText
            // 
            pbSandwichLogoText.BackColor = System.Drawing.Color.Transparent;
            pbSandwichLogoText.Location = new System.Drawing.Point(20, 20);
            pbSandwichLogoText.Name = "pbSandwichLogoText";
            pbSandwichLogoText.Size = new System.Drawing.Size(250, 44);
            pbSandwichLogoText.TabIndex = 2;
            pbSandwichLogoText.TabStop = false;
            // 
            // lblInstrument
            // 
            lblInstrument.BackColor = System.Drawing.Color.Transparent;
            lblInstrument.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblInstrument.Location = new System.Drawing.Point(368, 20);
            lblInstrument.Name = "lblInstrument";
            lblInstrument.Size = new System.Drawing.Size(63, 20);
            lblInstrument.TabIndex = 4;
            lblInstrument.Text = "BTCUSDT";
            lblInstrument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucPnlCard
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panel1);
            Name = "ucPnlCard";
            Size = new System.Drawing.Size(526, 255);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pbExchangeIcon).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            pnlSideLeverage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pbSandwichLogoText).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pbSandwichLogoText;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblROI;
        private System.Windows.Forms.Label lblInstrument;
        private System.Windows.Forms.Label lblSideLeverage;
        private System.Windows.Forms.Label lblMark;
        private System.Windows.Forms.Label lblEntry;
        private System.Windows.Forms.Label lblMarkTitle;
        private System.Windows.Forms.Label lblEntryTitle;
        private System.Windows.Forms.Panel pnlSideLeverage;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pbExchangeIcon;
        private System.Windows.Forms.Label lblROIValue;
        private System.Windows.Forms.Label lblROIHeading;
        private System.Windows.Forms.Label lblUPnLQuote;
    }
}
