namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucAlgoDetail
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAlgoDetail));
            pnlTitle = new System.Windows.Forms.Panel();
            btnPopOut = new CustomControls.swButton();
            btnClose = new CustomControls.swButton();
            btnStopAlgo = new System.Windows.Forms.Button();
            lblTitle = new System.Windows.Forms.Label();
            tpnlParameters = new System.Windows.Forms.TableLayoutPanel();
            btnParameters = new CustomControls.swGradientButton();
            tpnlExecutionUpdate = new System.Windows.Forms.TableLayoutPanel();
            btnExecutionUpdate = new CustomControls.swGradientButton();
            tpnlOrders = new System.Windows.Forms.TableLayoutPanel();
            btnOrders = new CustomControls.swGradientButton();
            tpnlProgress = new System.Windows.Forms.TableLayoutPanel();
            btnProgress = new CustomControls.swGradientButton();
            ucAlgoDetailVisual1 = new ucAlgoDetailVisual();
            timerDuration = new System.Windows.Forms.Timer(components);
            pnlMain = new System.Windows.Forms.Panel();
            lblHistoricalAlgo = new CustomControls.swLabel();
            pnlLiveAlgo = new System.Windows.Forms.Panel();
            pnlTitle.SuspendLayout();
            pnlMain.SuspendLayout();
            pnlLiveAlgo.SuspendLayout();
            SuspendLayout();
            // 
            // pnlTitle
            // 
            pnlTitle.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            pnlTitle.Controls.Add(btnPopOut);
            pnlTitle.Controls.Add(btnClose);
            pnlTitle.Controls.Add(btnStopAlgo);
            pnlTitle.Controls.Add(lblTitle);
            pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTitle.Location = new System.Drawing.Point(0, 0);
            pnlTitle.Name = "pnlTitle";
            pnlTitle.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlTitle.Size = new System.Drawing.Size(330, 45);
            pnlTitle.TabIndex = 0;
            pnlTitle.Paint += pnlTitle_Paint;
            // 
            // btnPopOut
            // 
            btnPopOut.Dock = System.Windows.Forms.DockStyle.Right;
            btnPopOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnPopOut.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnPopOut.FontStyle = System.Drawing.FontStyle.Regular;
            btnPopOut.Image = (System.Drawing.Image)resources.GetObject("btnPopOut.Image");
            btnPopOut.ImageDisabled = null;
            btnPopOut.Location = new System.Drawing.Point(242, 0);
            btnPopOut.Name = "btnPopOut";
            btnPopOut.ShowBorder = false;
            btnPopOut.Size = new System.Drawing.Size(44, 44);
            btnPopOut.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            btnPopOut.TabIndex = 6;
            btnPopOut.UseVisualStyleBackColor = true;
            btnPopOut.Click += btnPopOut_Click;
            // 
            // btnClose
            // 
            btnClose.Dock = System.Windows.Forms.DockStyle.Right;
            btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClose.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnClose.FontStyle = System.Drawing.FontStyle.Regular;
            btnClose.Image = (System.Drawing.Image)resources.GetObject("btnClose.Image");
            btnClose.ImageDisabled = null;
            btnClose.Location = new System.Drawing.Point(286, 0);
            btnClose.Name = "btnClose";
            btnClose.ShowBorder = false;
            btnClose.Size = new System.Drawing.Size(44, 44);
            btnClose.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            btnClose.TabIndex = 5;
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            // 
            // btnStopAlgo
            // 
            btnStopAlgo.Dock = System.Windows.Forms.DockStyle.Left;
            btnStopAlgo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnStopAlgo.Location = new System.Drawing.Point(95, 0);
            btnStopAlgo.Name = "btnStopAlgo";
            btnStopAlgo.Size = new System.Drawing.Size(44, 44);
            btnStopAlgo.TabIndex = 1;
            btnStopAlgo.Text = "Stop";
            btnStopAlgo.UseVisualStyleBackColor = true;
            btnStopAlgo.Visible = false;
            btnStopAlgo.Click += btnStopAlgo_Click;
            // 
            // lblTitle
            // 
            lblTitle.Dock = System.Windows.Forms.DockStyle.Left;
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
            lblTitle.Size = new System.Drawing.Size(95, 44);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "-";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.Paint += lblTitle_Paint;
            // 
            // tpnlParameters
            // 
            tpnlParameters.AutoSize = true;
            tpnlParameters.ColumnCount = 2;
            tpnlParameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlParameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlParameters.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlParameters.Location = new System.Drawing.Point(0, 28);
            tpnlParameters.Name = "tpnlParameters";
            tpnlParameters.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
            tpnlParameters.RowCount = 2;
            tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlParameters.Size = new System.Drawing.Size(330, 10);
            tpnlParameters.TabIndex = 3;
            // 
            // btnParameters
            // 
            btnParameters.Dock = System.Windows.Forms.DockStyle.Top;
            btnParameters.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnParameters.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            btnParameters.FontStyle = System.Drawing.FontStyle.Bold;
            btnParameters.HideableControl = tpnlParameters;
            btnParameters.Image = null;
            btnParameters.ImageDisabled = null;
            btnParameters.Location = new System.Drawing.Point(0, 0);
            btnParameters.Name = "btnParameters";
            btnParameters.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            btnParameters.ShowBorder = false;
            btnParameters.Size = new System.Drawing.Size(330, 28);
            btnParameters.Style = Theming.ThemeStyleOption.StyleOptionThree;
            btnParameters.TabIndex = 4;
            btnParameters.Text = "Parameters";
            btnParameters.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnParameters.UseVisualStyleBackColor = true;
            // 
            // tpnlExecutionUpdate
            // 
            tpnlExecutionUpdate.AutoSize = true;
            tpnlExecutionUpdate.ColumnCount = 2;
            tpnlExecutionUpdate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlExecutionUpdate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlExecutionUpdate.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlExecutionUpdate.Location = new System.Drawing.Point(0, 104);
            tpnlExecutionUpdate.Name = "tpnlExecutionUpdate";
            tpnlExecutionUpdate.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
            tpnlExecutionUpdate.RowCount = 2;
            tpnlExecutionUpdate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlExecutionUpdate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlExecutionUpdate.Size = new System.Drawing.Size(330, 10);
            tpnlExecutionUpdate.TabIndex = 5;
            // 
            // btnExecutionUpdate
            // 
            btnExecutionUpdate.Dock = System.Windows.Forms.DockStyle.Top;
            btnExecutionUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnExecutionUpdate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            btnExecutionUpdate.FontStyle = System.Drawing.FontStyle.Bold;
            btnExecutionUpdate.HideableControl = tpnlExecutionUpdate;
            btnExecutionUpdate.Image = null;
            btnExecutionUpdate.ImageDisabled = null;
            btnExecutionUpdate.Location = new System.Drawing.Point(0, 76);
            btnExecutionUpdate.Name = "btnExecutionUpdate";
            btnExecutionUpdate.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            btnExecutionUpdate.ShowBorder = false;
            btnExecutionUpdate.Size = new System.Drawing.Size(330, 28);
            btnExecutionUpdate.Style = Theming.ThemeStyleOption.StyleOptionThree;
            btnExecutionUpdate.TabIndex = 6;
            btnExecutionUpdate.Text = "Execution Update";
            btnExecutionUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnExecutionUpdate.UseVisualStyleBackColor = true;
            // 
            // tpnlOrders
            // 
            tpnlOrders.AutoSize = true;
            tpnlOrders.ColumnCount = 2;
            tpnlOrders.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlOrders.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlOrders.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlOrders.Location = new System.Drawing.Point(0, 66);
            tpnlOrders.Name = "tpnlOrders";
            tpnlOrders.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
            tpnlOrders.RowCount = 2;
            tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlOrders.Size = new System.Drawing.Size(330, 10);
            tpnlOrders.TabIndex = 7;
            // 
            // btnOrders
            // 
            btnOrders.Dock = System.Windows.Forms.DockStyle.Top;
            btnOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnOrders.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            btnOrders.FontStyle = System.Drawing.FontStyle.Bold;
            btnOrders.HideableControl = tpnlOrders;
            btnOrders.Image = null;
            btnOrders.ImageDisabled = null;
            btnOrders.Location = new System.Drawing.Point(0, 38);
            btnOrders.Name = "btnOrders";
            btnOrders.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            btnOrders.ShowBorder = false;
            btnOrders.Size = new System.Drawing.Size(330, 28);
            btnOrders.Style = Theming.ThemeStyleOption.StyleOptionThree;
            btnOrders.TabIndex = 8;
            btnOrders.Text = "Orders";
            btnOrders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnOrders.UseVisualStyleBackColor = true;
            // 
            // tpnlProgress
            // 
            tpnlProgress.AutoSize = true;
            tpnlProgress.ColumnCount = 2;
            tpnlProgress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlProgress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlProgress.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlProgress.Location = new System.Drawing.Point(0, 142);
            tpnlProgress.Name = "tpnlProgress";
            tpnlProgress.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
            tpnlProgress.RowCount = 2;
            tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlProgress.Size = new System.Drawing.Size(330, 10);
            tpnlProgress.TabIndex = 9;
            // 
            // btnProgress
            // 
            btnProgress.Dock = System.Windows.Forms.DockStyle.Top;
            btnProgress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnProgress.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            btnProgress.FontStyle = System.Drawing.FontStyle.Bold;
            btnProgress.HideableControl = tpnlProgress;
            btnProgress.Image = null;
            btnProgress.ImageDisabled = null;
            btnProgress.Location = new System.Drawing.Point(0, 114);
            btnProgress.Name = "btnProgress";
            btnProgress.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            btnProgress.ShowBorder = false;
            btnProgress.Size = new System.Drawing.Size(330, 28);
            btnProgress.Style = Theming.ThemeStyleOption.StyleOptionThree;
            btnProgress.TabIndex = 10;
            btnProgress.Text = "Progress / Feedback";
            btnProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnProgress.UseVisualStyleBackColor = true;
            // 
            // ucAlgoDetailVisual1
            // 
            ucAlgoDetailVisual1.Dock = System.Windows.Forms.DockStyle.Top;
            ucAlgoDetailVisual1.Location = new System.Drawing.Point(0, 0);
            ucAlgoDetailVisual1.Name = "ucAlgoDetailVisual1";
            ucAlgoDetailVisual1.Padding = new System.Windows.Forms.Padding(20);
            ucAlgoDetailVisual1.Size = new System.Drawing.Size(330, 97);
            ucAlgoDetailVisual1.TabIndex = 11;
            // 
            // timerDuration
            // 
            timerDuration.Interval = 1000;
            timerDuration.Tick += timerDuration_Tick;
            // 
            // pnlMain
            // 
            pnlMain.AutoScroll = true;
            pnlMain.Controls.Add(lblHistoricalAlgo);
            pnlMain.Controls.Add(pnlLiveAlgo);
            pnlMain.Controls.Add(ucAlgoDetailVisual1);
            pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlMain.Location = new System.Drawing.Point(0, 45);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new System.Drawing.Size(330, 810);
            pnlMain.TabIndex = 12;
            // 
            // lblHistoricalAlgo
            // 
            lblHistoricalAlgo.Dock = System.Windows.Forms.DockStyle.Top;
            lblHistoricalAlgo.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblHistoricalAlgo.HideInPrivacyMode = false;
            lblHistoricalAlgo.LabelType = CustomControls.swLabel.Type.SubHeading;
            lblHistoricalAlgo.Location = new System.Drawing.Point(0, 249);
            lblHistoricalAlgo.Name = "lblHistoricalAlgo";
            lblHistoricalAlgo.Padding = new System.Windows.Forms.Padding(20, 0, 20, 20);
            lblHistoricalAlgo.PrivacyModeReplacementText = "***";
            lblHistoricalAlgo.Size = new System.Drawing.Size(330, 205);
            lblHistoricalAlgo.TabIndex = 13;
            lblHistoricalAlgo.Text = "It appears as though Sandwich closed while this algo was running.\r\n\r\nAlgos can only run while Sandwich is open.\r\n\r\nYou can still manage any open orders from this algo and view the algo logs.";
            lblHistoricalAlgo.Visible = false;
            lblHistoricalAlgo.WidgetLabelFontSize = 15F;
            // 
            // pnlLiveAlgo
            // 
            pnlLiveAlgo.AutoSize = true;
            pnlLiveAlgo.Controls.Add(tpnlProgress);
            pnlLiveAlgo.Controls.Add(btnProgress);
            pnlLiveAlgo.Controls.Add(tpnlExecutionUpdate);
            pnlLiveAlgo.Controls.Add(btnExecutionUpdate);
            pnlLiveAlgo.Controls.Add(tpnlOrders);
            pnlLiveAlgo.Controls.Add(btnOrders);
            pnlLiveAlgo.Controls.Add(tpnlParameters);
            pnlLiveAlgo.Controls.Add(btnParameters);
            pnlLiveAlgo.Dock = System.Windows.Forms.DockStyle.Top;
            pnlLiveAlgo.Location = new System.Drawing.Point(0, 97);
            pnlLiveAlgo.Name = "pnlLiveAlgo";
            pnlLiveAlgo.Size = new System.Drawing.Size(330, 152);
            pnlLiveAlgo.TabIndex = 12;
            // 
            // ucAlgoDetail
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.WhiteSmoke;
            Controls.Add(pnlMain);
            Controls.Add(pnlTitle);
            Name = "ucAlgoDetail";
            Size = new System.Drawing.Size(330, 855);
            pnlTitle.ResumeLayout(false);
            pnlMain.ResumeLayout(false);
            pnlMain.PerformLayout();
            pnlLiveAlgo.ResumeLayout(false);
            pnlLiveAlgo.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Button btnStopAlgo;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TableLayoutPanel tpnlParameters;
        private CustomControls.swGradientButton btnParameters;
        private System.Windows.Forms.TableLayoutPanel tpnlExecutionUpdate;
        private CustomControls.swGradientButton btnExecutionUpdate;
        private System.Windows.Forms.TableLayoutPanel tpnlOrders;
        private CustomControls.swGradientButton btnOrders;
        private System.Windows.Forms.TableLayoutPanel tpnlProgress;
        private CustomControls.swGradientButton btnProgress;
        private CustomControls.swButton btnClose;
        private ucAlgoDetailVisual ucAlgoDetailVisual1;
        private System.Windows.Forms.Timer timerDuration;
        private CustomControls.swButton btnPopOut;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlLiveAlgo;
        private CustomControls.swLabel lblHistoricalAlgo;
    }
}
