namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class frmSmartTWAPHelp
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
            if (disposing)
            {
                Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSmartTWAPHelp));
            this.ucSmarttwapVisual1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucSmartTWAPVisual();
            this.sldDeviation = new Sandwich.CustomControls.swSlider();
            this.lblInfoTotalTimespan = new Sandwich.CustomControls.swLabel();
            this.sldTotalTimespan = new Sandwich.CustomControls.swSlider();
            this.lblInfoDeviation = new Sandwich.CustomControls.swLabel();
            this.pnlDescription = new System.Windows.Forms.Panel();
            this.btnNext = new Sandwich.CustomControls.swButton();
            this.lblPage = new Sandwich.CustomControls.swLabel();
            this.btnPrevious = new Sandwich.CustomControls.swButton();
            this.swLabel2 = new Sandwich.CustomControls.swLabel();
            this.swLabel1 = new Sandwich.CustomControls.swLabel();
            this.lblDescription = new Sandwich.CustomControls.swLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlDeviation = new System.Windows.Forms.Panel();
            this.pnlDescription.SuspendLayout();
            this.pnlDeviation.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucSmarttwapVisual1
            // 
            this.ucSmarttwapVisual1.Deviation = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.ucSmarttwapVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSmarttwapVisual1.Location = new System.Drawing.Point(20, 110);
            this.ucSmarttwapVisual1.Name = "ucSmarttwapVisual1";
            this.ucSmarttwapVisual1.Quantity = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.ucSmarttwapVisual1.Size = new System.Drawing.Size(592, 281);
            this.ucSmarttwapVisual1.Stage = Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.SmartTWAPVisualStage.Example;
            this.ucSmarttwapVisual1.TabIndex = 0;
            this.ucSmarttwapVisual1.TotalMinutes = 60;
            // 
            // sldDeviation
            // 
            this.sldDeviation.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.sldDeviation.FillSlider = true;
            this.sldDeviation.GripDiameter = 12F;
            this.sldDeviation.IncrementSize = 1;
            this.sldDeviation.Location = new System.Drawing.Point(20, 469);
            this.sldDeviation.MaxValue = 10;
            this.sldDeviation.MinValue = 0;
            this.sldDeviation.Name = "sldDeviation";
            this.sldDeviation.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldDeviation.ShowButtons = true;
            this.sldDeviation.Size = new System.Drawing.Size(592, 24);
            this.sldDeviation.SliderHeight = 4F;
            this.sldDeviation.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldDeviation.TabIndex = 90;
            this.sldDeviation.Value = 5;
            this.sldDeviation.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldDeviation_ValueChanged);
            // 
            // lblInfoTotalTimespan
            // 
            this.lblInfoTotalTimespan.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblInfoTotalTimespan.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoTotalTimespan.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoTotalTimespan.HideInPrivacyMode = false;
            this.lblInfoTotalTimespan.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoTotalTimespan.Location = new System.Drawing.Point(20, 401);
            this.lblInfoTotalTimespan.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.lblInfoTotalTimespan.Name = "lblInfoTotalTimespan";
            this.lblInfoTotalTimespan.PrivacyModeReplacementText = "***";
            this.lblInfoTotalTimespan.Size = new System.Drawing.Size(592, 22);
            this.lblInfoTotalTimespan.TabIndex = 91;
            this.lblInfoTotalTimespan.Text = "Total Timespan";
            this.lblInfoTotalTimespan.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoTotalTimespan.WidgetLabelFontSize = 15F;
            this.lblInfoTotalTimespan.Paint += new System.Windows.Forms.PaintEventHandler(this.lblInfoTotalTimespan_Paint);
            // 
            // sldTotalTimespan
            // 
            this.sldTotalTimespan.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.sldTotalTimespan.FillSlider = true;
            this.sldTotalTimespan.GripDiameter = 12F;
            this.sldTotalTimespan.IncrementSize = 5;
            this.sldTotalTimespan.Location = new System.Drawing.Point(20, 423);
            this.sldTotalTimespan.MaxValue = 720;
            this.sldTotalTimespan.MinValue = 5;
            this.sldTotalTimespan.Name = "sldTotalTimespan";
            this.sldTotalTimespan.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldTotalTimespan.ShowButtons = true;
            this.sldTotalTimespan.Size = new System.Drawing.Size(592, 24);
            this.sldTotalTimespan.SliderHeight = 4F;
            this.sldTotalTimespan.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldTotalTimespan.TabIndex = 92;
            this.sldTotalTimespan.Value = 60;
            this.sldTotalTimespan.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldTotalTimespan_ValueChanged);
            // 
            // lblInfoDeviation
            // 
            this.lblInfoDeviation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoDeviation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoDeviation.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoDeviation.HideInPrivacyMode = false;
            this.lblInfoDeviation.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoDeviation.Location = new System.Drawing.Point(0, 0);
            this.lblInfoDeviation.Name = "lblInfoDeviation";
            this.lblInfoDeviation.PrivacyModeReplacementText = "***";
            this.lblInfoDeviation.Size = new System.Drawing.Size(592, 22);
            this.lblInfoDeviation.TabIndex = 93;
            this.lblInfoDeviation.Text = "Deviation";
            this.lblInfoDeviation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoDeviation.WidgetLabelFontSize = 15F;
            this.lblInfoDeviation.Paint += new System.Windows.Forms.PaintEventHandler(this.lblInfoDeviation_Paint);
            // 
            // pnlDescription
            // 
            this.pnlDescription.Controls.Add(this.btnNext);
            this.pnlDescription.Controls.Add(this.lblPage);
            this.pnlDescription.Controls.Add(this.btnPrevious);
            this.pnlDescription.Controls.Add(this.swLabel2);
            this.pnlDescription.Controls.Add(this.swLabel1);
            this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDescription.Location = new System.Drawing.Point(20, 10);
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Size = new System.Drawing.Size(592, 31);
            this.pnlDescription.TabIndex = 94;
            // 
            // btnNext
            // 
            this.btnNext.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNext.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnNext.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnNext.Image = null;
            this.btnNext.ImageDisabled = null;
            this.btnNext.Location = new System.Drawing.Point(314, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.ShowBorder = false;
            this.btnNext.Size = new System.Drawing.Size(31, 31);
            this.btnNext.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnNext.TabIndex = 1;
            this.btnNext.Tag = "⯈";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Paint += new System.Windows.Forms.PaintEventHandler(this.btnArrow_Paint);
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // lblPage
            // 
            this.lblPage.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblPage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblPage.HideInPrivacyMode = false;
            this.lblPage.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblPage.Location = new System.Drawing.Point(265, 0);
            this.lblPage.Name = "lblPage";
            this.lblPage.PrivacyModeReplacementText = "***";
            this.lblPage.Size = new System.Drawing.Size(49, 31);
            this.lblPage.TabIndex = 97;
            this.lblPage.Text = "1 of 4";
            this.lblPage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPage.WidgetLabelFontSize = 15F;
            // 
            // btnPrevious
            // 
            this.btnPrevious.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnPrevious.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrevious.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnPrevious.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnPrevious.Image = null;
            this.btnPrevious.ImageDisabled = null;
            this.btnPrevious.Location = new System.Drawing.Point(234, 0);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ShowBorder = false;
            this.btnPrevious.Size = new System.Drawing.Size(31, 31);
            this.btnPrevious.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnPrevious.TabIndex = 2;
            this.btnPrevious.Tag = "⯇";
            this.btnPrevious.UseVisualStyleBackColor = true;
            this.btnPrevious.Paint += new System.Windows.Forms.PaintEventHandler(this.btnArrow_Paint);
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // swLabel2
            // 
            this.swLabel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.swLabel2.Location = new System.Drawing.Point(98, 0);
            this.swLabel2.Margin = new System.Windows.Forms.Padding(0);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new System.Drawing.Size(136, 31);
            this.swLabel2.TabIndex = 96;
            this.swLabel2.Text = "SmartTWAP";
            this.swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel2.WidgetLabelFontSize = 15F;
            // 
            // swLabel1
            // 
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.swLabel1.Location = new System.Drawing.Point(0, 0);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(98, 31);
            this.swLabel1.TabIndex = 95;
            this.swLabel1.Text = "Explained:";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblDescription.HideInPrivacyMode = false;
            this.lblDescription.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblDescription.Location = new System.Drawing.Point(20, 41);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(5, 10, 0, 0);
            this.lblDescription.PrivacyModeReplacementText = "***";
            this.lblDescription.Size = new System.Drawing.Size(592, 69);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "swLabel1";
            this.lblDescription.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(20, 391);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(592, 10);
            this.panel1.TabIndex = 96;
            // 
            // pnlDeviation
            // 
            this.pnlDeviation.Controls.Add(this.lblInfoDeviation);
            this.pnlDeviation.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlDeviation.Location = new System.Drawing.Point(20, 447);
            this.pnlDeviation.Name = "pnlDeviation";
            this.pnlDeviation.Size = new System.Drawing.Size(592, 22);
            this.pnlDeviation.TabIndex = 97;
            // 
            // frmSmartTWAPHelp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 513);
            this.Controls.Add(this.ucSmarttwapVisual1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblInfoTotalTimespan);
            this.Controls.Add(this.sldTotalTimespan);
            this.Controls.Add(this.pnlDeviation);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pnlDescription);
            this.Controls.Add(this.sldDeviation);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSmartTWAPHelp";
            this.Padding = new System.Windows.Forms.Padding(20, 10, 20, 20);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Help";
            this.pnlDescription.ResumeLayout(false);
            this.pnlDeviation.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TradeDMA.Tickets.ucSmartTWAPVisual ucSmarttwapVisual1;
        private Sandwich.CustomControls.swSlider sldDeviation;
        private Sandwich.CustomControls.swLabel lblInfoTotalTimespan;
        private Sandwich.CustomControls.swSlider sldTotalTimespan;
        private System.Windows.Forms.Panel pnlDescription;
        private Sandwich.CustomControls.swButton btnPrevious;
        private Sandwich.CustomControls.swButton btnNext;
        private CustomControls.swLabel lblDescription;
        private CustomControls.swLabel swLabel1;
        private System.Windows.Forms.Panel panel1;
        private CustomControls.swLabel lblInfoDeviation;
        private CustomControls.swLabel swLabel2;
        private System.Windows.Forms.Panel pnlDeviation;
        private CustomControls.swLabel lblPage;
    }
}
