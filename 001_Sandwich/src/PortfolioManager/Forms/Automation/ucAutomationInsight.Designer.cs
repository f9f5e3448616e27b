namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class ucAutomationInsight
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAutomationInsight));
            this.pnlAutomationDetail = new System.Windows.Forms.Panel();
            this.pnlParameters = new System.Windows.Forms.Panel();
            this.ucAutomationDetail1 = new ucAutomationDetail();
            this.ucAutomationFeedback1 = new ucAutomationFeedback();
            this.pnlHeaderAutomationDetail = new System.Windows.Forms.Panel();
            this.btnStopStartAutomation = new CustomControls.swButton();
            this.btnEditAutomation = new CustomControls.swButton();
            this.rbtnFeedback = new CustomControls.swRadioButton();
            this.rbtnMetrics = new CustomControls.swRadioButton();
            this.btnPopOut = new CustomControls.swButton();
            this.pnlAutomationDetail.SuspendLayout();
            this.pnlParameters.SuspendLayout();
            this.pnlHeaderAutomationDetail.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAutomationDetail
            // 
            this.pnlAutomationDetail.Controls.Add(this.pnlParameters);
            this.pnlAutomationDetail.Controls.Add(this.ucAutomationFeedback1);
            this.pnlAutomationDetail.Controls.Add(this.pnlHeaderAutomationDetail);
            this.pnlAutomationDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAutomationDetail.Location = new System.Drawing.Point(0, 0);
            this.pnlAutomationDetail.Name = "pnlAutomationDetail";
            this.pnlAutomationDetail.Size = new System.Drawing.Size(594, 723);
            this.pnlAutomationDetail.TabIndex = 21;
            // 
            // pnlParameters
            // 
            this.pnlParameters.Controls.Add(this.ucAutomationDetail1);
            this.pnlParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlParameters.Location = new System.Drawing.Point(0, 45);
            this.pnlParameters.Name = "pnlParameters";
            this.pnlParameters.Padding = new System.Windows.Forms.Padding(0, 0, 0, 40);
            this.pnlParameters.Size = new System.Drawing.Size(594, 678);
            this.pnlParameters.TabIndex = 0;
            // 
            // ucAutomationDetail1
            // 
            this.ucAutomationDetail1.AllowEdit = false;
            this.ucAutomationDetail1.AllowNameChange = false;
            this.ucAutomationDetail1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(24)))), ((int)(((byte)(26)))));
            this.ucAutomationDetail1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAutomationDetail1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucAutomationDetail1.Location = new System.Drawing.Point(0, 0);
            this.ucAutomationDetail1.Name = "ucAutomationDetail1";
            this.ucAutomationDetail1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.ucAutomationDetail1.ShowChart = true;
            this.ucAutomationDetail1.ShowInfo = true;
            this.ucAutomationDetail1.ShowRunActionsButtons = true;
            this.ucAutomationDetail1.Size = new System.Drawing.Size(594, 638);
            this.ucAutomationDetail1.TabIndex = 1;
            // 
            // ucAutomationFeedback1
            // 
            this.ucAutomationFeedback1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            this.ucAutomationFeedback1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAutomationFeedback1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucAutomationFeedback1.Location = new System.Drawing.Point(0, 45);
            this.ucAutomationFeedback1.Name = "ucAutomationFeedback1";
            this.ucAutomationFeedback1.Size = new System.Drawing.Size(594, 678);
            this.ucAutomationFeedback1.TabIndex = 2;
            // 
            // pnlHeaderAutomationDetail
            // 
            this.pnlHeaderAutomationDetail.Controls.Add(this.btnStopStartAutomation);
            this.pnlHeaderAutomationDetail.Controls.Add(this.btnEditAutomation);
            this.pnlHeaderAutomationDetail.Controls.Add(this.rbtnFeedback);
            this.pnlHeaderAutomationDetail.Controls.Add(this.rbtnMetrics);
            this.pnlHeaderAutomationDetail.Controls.Add(this.btnPopOut);
            this.pnlHeaderAutomationDetail.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeaderAutomationDetail.Location = new System.Drawing.Point(0, 0);
            this.pnlHeaderAutomationDetail.Name = "pnlHeaderAutomationDetail";
            this.pnlHeaderAutomationDetail.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.pnlHeaderAutomationDetail.Size = new System.Drawing.Size(594, 45);
            this.pnlHeaderAutomationDetail.TabIndex = 2;
            // 
            // btnStopStartAutomation
            // 
            this.btnStopStartAutomation.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnStopStartAutomation.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnStopStartAutomation.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnStopStartAutomation.FlatAppearance.BorderSize = 0;
            this.btnStopStartAutomation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopStartAutomation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnStopStartAutomation.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnStopStartAutomation.Image = ((System.Drawing.Image)(resources.GetObject("btnStopStartAutomation.Image")));
            this.btnStopStartAutomation.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStopStartAutomation.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnStopStartAutomation.ImageDisabled")));
            this.btnStopStartAutomation.Location = new System.Drawing.Point(365, 0);
            this.btnStopStartAutomation.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnStopStartAutomation.Name = "btnStopStartAutomation";
            this.btnStopStartAutomation.Padding = new System.Windows.Forms.Padding(10, 0, 18, 0);
            this.btnStopStartAutomation.ShowBorder = false;
            this.btnStopStartAutomation.Size = new System.Drawing.Size(100, 45);
            this.btnStopStartAutomation.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnStopStartAutomation.TabIndex = 23;
            this.btnStopStartAutomation.Text = "Load\r\nAccounts";
            this.btnStopStartAutomation.UseVisualStyleBackColor = false;
            this.btnStopStartAutomation.Visible = false;
            this.btnStopStartAutomation.Click += new System.EventHandler(this.btnStopStartAutomation_Click);
            // 
            // btnEditAutomation
            // 
            this.btnEditAutomation.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnEditAutomation.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnEditAutomation.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnEditAutomation.FlatAppearance.BorderSize = 0;
            this.btnEditAutomation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditAutomation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnEditAutomation.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnEditAutomation.Image = ((System.Drawing.Image)(resources.GetObject("btnEditAutomation.Image")));
            this.btnEditAutomation.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditAutomation.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnEditAutomation.ImageDisabled")));
            this.btnEditAutomation.Location = new System.Drawing.Point(465, 0);
            this.btnEditAutomation.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnEditAutomation.Name = "btnEditAutomation";
            this.btnEditAutomation.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnEditAutomation.ShowBorder = false;
            this.btnEditAutomation.Size = new System.Drawing.Size(85, 45);
            this.btnEditAutomation.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnEditAutomation.TabIndex = 20;
            this.btnEditAutomation.Text = "Edit";
            this.btnEditAutomation.UseVisualStyleBackColor = false;
            this.btnEditAutomation.Visible = false;
            this.btnEditAutomation.Click += new System.EventHandler(this.btnEditAutomation_Click);
            // 
            // rbtnFeedback
            // 
            this.rbtnFeedback.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnFeedback.ButtonStyle = CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnFeedback.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnFeedback.FontBold = false;
            this.rbtnFeedback.FontSize = 9F;
            this.rbtnFeedback.Location = new System.Drawing.Point(124, 0);
            this.rbtnFeedback.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnFeedback.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnFeedback.Name = "rbtnFeedback";
            this.rbtnFeedback.OverrideTheme = true;
            this.rbtnFeedback.Size = new System.Drawing.Size(103, 45);
            this.rbtnFeedback.TabIndex = 22;
            this.rbtnFeedback.Text = "Feedback";
            this.rbtnFeedback.UseVisualStyleBackColor = true;
            this.rbtnFeedback.CheckedChanged += new System.EventHandler(this.rbtnView_CheckedChanged);
            // 
            // rbtnMetrics
            // 
            this.rbtnMetrics.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnMetrics.ButtonStyle = CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnMetrics.Checked = true;
            this.rbtnMetrics.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnMetrics.FontBold = false;
            this.rbtnMetrics.FontSize = 9F;
            this.rbtnMetrics.Location = new System.Drawing.Point(20, 0);
            this.rbtnMetrics.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnMetrics.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnMetrics.Name = "rbtnMetrics";
            this.rbtnMetrics.OverrideTheme = true;
            this.rbtnMetrics.Size = new System.Drawing.Size(104, 45);
            this.rbtnMetrics.TabIndex = 21;
            this.rbtnMetrics.TabStop = true;
            this.rbtnMetrics.Text = "Metrics";
            this.rbtnMetrics.UseVisualStyleBackColor = true;
            this.rbtnMetrics.CheckedChanged += new System.EventHandler(this.rbtnView_CheckedChanged);
            // 
            // btnPopOut
            // 
            this.btnPopOut.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPopOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPopOut.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnPopOut.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnPopOut.Image = ((System.Drawing.Image)(resources.GetObject("btnPopOut.Image")));
            this.btnPopOut.ImageDisabled = null;
            this.btnPopOut.Location = new System.Drawing.Point(550, 0);
            this.btnPopOut.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnPopOut.Name = "btnPopOut";
            this.btnPopOut.ShowBorder = false;
            this.btnPopOut.Size = new System.Drawing.Size(44, 45);
            this.btnPopOut.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnPopOut.TabIndex = 8;
            this.btnPopOut.UseVisualStyleBackColor = true;
            this.btnPopOut.Click += new System.EventHandler(this.btnPopOut_Click);
            // 
            // ucAutomationInsight
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlAutomationDetail);
            this.Name = "ucAutomationInsight";
            this.Size = new System.Drawing.Size(594, 723);
            this.pnlAutomationDetail.ResumeLayout(false);
            this.pnlParameters.ResumeLayout(false);
            this.pnlHeaderAutomationDetail.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlAutomationDetail;
        private System.Windows.Forms.Panel pnlParameters;
        private ucAutomationDetail ucAutomationDetail1;
        private ucAutomationFeedback ucAutomationFeedback1;
        private System.Windows.Forms.Panel pnlHeaderAutomationDetail;
        private CustomControls.swRadioButton rbtnFeedback;
        private CustomControls.swRadioButton rbtnMetrics;
        private CustomControls.swButton btnEditAutomation;
        private CustomControls.swButton btnPopOut;
        private CustomControls.swButton btnStopStartAutomation;
    }
}
