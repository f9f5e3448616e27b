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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.txtTime = new Sandwich.CustomControls.swTextBox();
            this.dtpDate = new Sandwich.CustomControls.swDateTimePicker();
            this.swLabel1 = new Sandwich.CustomControls.swLabel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.txtTime, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.dtpDate, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.swLabel1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(430, 37);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // txtTime
            // 
            this.txtTime.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.txtTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTime.Icon = "";
            this.txtTime.IsError = false;
            this.txtTime.Location = new System.Drawing.Point(0, 0);
            this.txtTime.Margin = new System.Windows.Forms.Padding(0);
            this.txtTime.MinimumSize = new System.Drawing.Size(0, 37);
            this.txtTime.MultiLine = false;
            this.txtTime.Name = "txtTime";
            this.txtTime.Padding = new System.Windows.Forms.Padding(7, 14, 1, 4);
            this.txtTime.PlaceHolderText = "HH:mm";
            this.txtTime.ReadOnly = false;
            this.txtTime.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtTime.ShowFocusColor = false;
            this.txtTime.ShowIcon = false;
            this.txtTime.ShowPlaceHolderText = true;
            this.txtTime.ShowTextAbove = false;
            this.txtTime.ShowTextWhenDisabled = true;
            this.txtTime.Size = new System.Drawing.Size(200, 37);
            this.txtTime.TabIndex = 110;
            this.txtTime.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtTime.UsePasswordChar = false;
            this.txtTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTime_KeyPress);
            this.txtTime.Leave += new System.EventHandler(this.txtTime_Leave);
            // 
            // dtpDate
            // 
            this.dtpDate.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.dtpDate.BorderTickness = 1;
            this.dtpDate.CalendarFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.dtpDate.CalendarMonthBackground = System.Drawing.Color.Red;
            this.dtpDate.CalendarTitleBackColor = System.Drawing.Color.Magenta;
            this.dtpDate.CalendarTitleForeColor = System.Drawing.Color.Yellow;
            this.dtpDate.CalendarTrailingForeColor = System.Drawing.Color.LimeGreen;
            this.dtpDate.CustomFormat = "dd MMM yyyy";
            this.dtpDate.Dock = System.Windows.Forms.DockStyle.Top;
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point(230, 0);
            this.dtpDate.Margin = new System.Windows.Forms.Padding(0);
            this.dtpDate.MinimumSize = new System.Drawing.Size(100, 37);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.ShowTextWhenDisabled = false;
            this.dtpDate.Size = new System.Drawing.Size(200, 37);
            this.dtpDate.TabIndex = 107;
            this.dtpDate.ValueChanged += new System.EventHandler(this.swDateTimePicker1_ValueChanged);
            // 
            // swLabel1
            // 
            this.swLabel1.AutoSize = true;
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(203, 0);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(24, 37);
            this.swLabel1.TabIndex = 109;
            this.swLabel1.Text = "on";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // ucDateTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucDateTime";
            this.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.Size = new System.Drawing.Size(430, 57);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Sandwich.CustomControls.swDateTimePicker dtpDate;
        private Sandwich.CustomControls.swLabel swLabel1;
        private Sandwich.CustomControls.swTextBox txtTime;
    }
}
