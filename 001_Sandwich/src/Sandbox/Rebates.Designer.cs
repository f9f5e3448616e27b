namespace Sandwich.Sandbox
{
    partial class Rebates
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnMain = new System.Windows.Forms.Button();
            txtRebateHistorySpot = new System.Windows.Forms.TextBox();
            txtRebateHistoryFuture = new System.Windows.Forms.TextBox();
            cmbClientAccount = new System.Windows.Forms.ComboBox();
            cmbRebateAccount = new System.Windows.Forms.ComboBox();
            pgSpot = new System.Windows.Forms.PropertyGrid();
            pgFutures = new System.Windows.Forms.PropertyGrid();
            lblLoading = new System.Windows.Forms.Label();
            btnCheckAllBinance = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btnMain
            // 
            btnMain.Location = new System.Drawing.Point(12, 125);
            btnMain.Name = "btnMain";
            btnMain.Size = new System.Drawing.Size(224, 23);
            btnMain.TabIndex = 0;
            btnMain.Text = "Run";
            btnMain.UseVisualStyleBackColor = true;
            btnMain.Click += btnMain_Click;
            // 
            // txtRebateHistorySpot
            // 
            txtRebateHistorySpot.Enabled = false;
            txtRebateHistorySpot.Location = new System.Drawing.Point(242, 44);
            txtRebateHistorySpot.Multiline = true;
            txtRebateHistorySpot.Name = "txtRebateHistorySpot";
            txtRebateHistorySpot.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtRebateHistorySpot.Size = new System.Drawing.Size(247, 170);
            txtRebateHistorySpot.TabIndex = 1;
            // 
            // txtRebateHistoryFuture
            // 
            txtRebateHistoryFuture.Enabled = false;
            txtRebateHistoryFuture.Location = new System.Drawing.Point(242, 220);
            txtRebateHistoryFuture.Multiline = true;
            txtRebateHistoryFuture.Name = "txtRebateHistoryFuture";
            txtRebateHistoryFuture.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtRebateHistoryFuture.Size = new System.Drawing.Size(247, 170);
            txtRebateHistoryFuture.TabIndex = 2;
            // 
            // cmbClientAccount
            // 
            cmbClientAccount.FormattingEnabled = true;
            cmbClientAccount.Location = new System.Drawing.Point(12, 85);
            cmbClientAccount.Name = "cmbClientAccount";
            cmbClientAccount.Size = new System.Drawing.Size(224, 23);
            cmbClientAccount.TabIndex = 5;
            // 
            // cmbRebateAccount
            // 
            cmbRebateAccount.FormattingEnabled = true;
            cmbRebateAccount.Location = new System.Drawing.Point(12, 41);
            cmbRebateAccount.Name = "cmbRebateAccount";
            cmbRebateAccount.Size = new System.Drawing.Size(224, 23);
            cmbRebateAccount.TabIndex = 6;
            // 
            // pgSpot
            // 
            pgSpot.Enabled = false;
            pgSpot.HelpVisible = false;
            pgSpot.Location = new System.Drawing.Point(504, 44);
            pgSpot.Name = "pgSpot";
            pgSpot.Size = new System.Drawing.Size(267, 170);
            pgSpot.TabIndex = 7;
            pgSpot.ToolbarVisible = false;
            // 
            // pgFutures
            // 
            pgFutures.Enabled = false;
            pgFutures.HelpVisible = false;
            pgFutures.Location = new System.Drawing.Point(504, 220);
            pgFutures.Name = "pgFutures";
            pgFutures.Size = new System.Drawing.Size(267, 170);
            pgFutures.TabIndex = 8;
            pgFutures.ToolbarVisible = false;
            // 
            // lblLoading
            // 
            lblLoading.AutoSize = true;
            lblLoading.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblLoading.Location = new System.Drawing.Point(329, 9);
            lblLoading.Name = "lblLoading";
            lblLoading.Size = new System.Drawing.Size(95, 28);
            lblLoading.TabIndex = 9;
            lblLoading.Text = "Loading...";
            lblLoading.VisibleChanged += lblLoading_VisibleChanged;
            // 
            // btnCheckAllBinance
            // 
            btnCheckAllBinance.Location = new System.Drawing.Point(12, 191);
            btnCheckAllBinance.Name = "btnCheckAllBinance";
            btnCheckAllBinance.Size = new System.Drawing.Size(224, 23);
            btnCheckAllBinance.TabIndex = 10;
            btnCheckAllBinance.Text = "CheckAllBinance";
            btnCheckAllBinance.UseVisualStyleBackColor = true;
            btnCheckAllBinance.Click += btnCheckAllBinance_Click;
            // 
            // Rebates
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(btnCheckAllBinance);
            Controls.Add(lblLoading);
            Controls.Add(pgFutures);
            Controls.Add(pgSpot);
            Controls.Add(cmbRebateAccount);
            Controls.Add(cmbClientAccount);
            Controls.Add(txtRebateHistoryFuture);
            Controls.Add(txtRebateHistorySpot);
            Controls.Add(btnMain);
            Name = "Rebates";
            Text = "Rebates";
            Load += Rebates_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnMain;
        private System.Windows.Forms.TextBox txtRebateHistorySpot;
        private System.Windows.Forms.TextBox txtRebateHistoryFuture;
        private System.Windows.Forms.TextBox txtIsNewUserFuture;
        private System.Windows.Forms.TextBox txtIsNewUserSpot;
        private System.Windows.Forms.ComboBox cmbClientAccount;
        private System.Windows.Forms.ComboBox cmbRebateAccount;
        private System.Windows.Forms.PropertyGrid pgSpot;
        private System.Windows.Forms.PropertyGrid pgFutures;
        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Button btnCheckAllBinance;
    }
}
