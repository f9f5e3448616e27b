namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class ucDateTime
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
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            txtTime = new CustomControls.swTextBox();
            dtpDate = new CustomControls.swDateTimePicker();
            swLabel1 = new CustomControls.swLabel();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(txtTime, 0, 0);
            tableLayoutPanel1.Controls.Add(dtpDate, 2, 0);
            tableLayoutPanel1.Controls.Add(swLabel1, 1, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 2);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(430, 37);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // txtTime
            // 
            txtTime.BorderStyle = CustomControls.swBorderStyle.Gradient;
            txtTime.Dock = System.Windows.Forms.DockStyle.Fill;
            txtTime.Icon = "";
            txtTime.IsError = false;
            txtTime.Location = new System.Drawing.Point(0, 0);
            txtTime.Margin = new System.Windows.Forms.Padding(0);
            txtTime.MinimumSize = new System.Drawing.Size(0, 37);
            txtTime.MultiLine = false;
            txtTime.Name = "txtTime";
            txtTime.Padding = new System.Windows.Forms.Padding(7, 14, 1, 4);
            txtTime.PlaceHolderText = "HH:mm";
            txtTime.ReadOnly = false;
            txtTime.ScrollBars = System.Windows.Forms.ScrollBars.None;
            txtTime.ShowFocusColor = false;
            txtTime.ShowIcon = false;
            txtTime.ShowPlaceHolderText = true;
            txtTime.ShowTextAbove = false;
            txtTime.ShowTextWhenDisabled = true;
            txtTime.Size = new System.Drawing.Size(200, 37);
            txtTime.TabIndex = 110;
            txtTime.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            txtTime.UsePasswordChar = false;
            txtTime.KeyPress += txtTime_KeyPress;
            txtTime.Leave += txtTime_Leave;
            // 
            // dtpDate
            // 
            dtpDate.BorderStyle = CustomControls.swBorderStyle.Gradient;
            dtpDate.BorderTickness = 1;
            dtpDate.CalendarFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            dtpDate.CalendarMonthBackground = Color.Red;
            dtpDate.CalendarTitleBackColor = Color.Magenta;
            dtpDate.CalendarTitleForeColor = Color.Yellow;
            dtpDate.CalendarTrailingForeColor = Color.LimeGreen;
            dtpDate.CustomFormat = "dd MMM yyyy";
            dtpDate.Dock = System.Windows.Forms.DockStyle.Top;
            dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            dtpDate.Location = new System.Drawing.Point(230, 0);
            dtpDate.Margin = new System.Windows.Forms.Padding(0);
            dtpDate.MinimumSize = new System.Drawing.Size(100, 37);
            dtpDate.Name = "dtpDate";
            dtpDate.ShowTextWhenDisabled = false;
            dtpDate.Size = new System.Drawing.Size(200, 37);
            dtpDate.TabIndex = 107;
            dtpDate.ValueChanged += swDateTimePicker1_ValueChanged;
            // 
            // swLabel1
            // 
            swLabel1.AutoSize = true;
            swLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            swLabel1.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel1.Location = new System.Drawing.Point(204, 0);
            swLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new System.Drawing.Size(22, 37);
            swLabel1.TabIndex = 109;
            swLabel1.Text = "on";
            swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // ucDateTime
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "ucDateTime";
            Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            Size = new System.Drawing.Size(430, 57);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private TableLayoutPanel tableLayoutPanel1;
        private CustomControls.swDateTimePicker dtpDate;
        private CustomControls.swLabel swLabel1;
        private CustomControls.swTextBox txtTime;
    }
}
