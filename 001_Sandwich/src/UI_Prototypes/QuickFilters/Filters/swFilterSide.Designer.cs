namespace UI_Prototypes.QuickFilters.Filters
{
    partial class swFilterSide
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
            this.rbLong = new Sandwich.CustomControls.swRadioButton();
            this.rbShort = new Sandwich.CustomControls.swRadioButton();
            this.SuspendLayout();
            // 
            // rbLong
            // 
            this.rbLong.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbLong.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbLong.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbLong.FontBold = false;
            this.rbLong.FontSize = 9F;
            this.rbLong.Location = new System.Drawing.Point(0, 0);
            this.rbLong.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbLong.Name = "rbLong";
            this.rbLong.OverrideTheme = false;
            this.rbLong.Size = new System.Drawing.Size(121, 24);
            this.rbLong.TabIndex = 0;
            this.rbLong.TabStop = true;
            this.rbLong.Text = "Long";
            this.rbLong.UseVisualStyleBackColor = true;
            this.rbLong.CheckedChanged += new System.EventHandler(this.swRadioButton_CheckedChanged);
            this.rbLong.Click += new System.EventHandler(this.swRadioButton_Click);
            // 
            // rbShort
            // 
            this.rbShort.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbShort.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbShort.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbShort.FontBold = false;
            this.rbShort.FontSize = 9F;
            this.rbShort.Location = new System.Drawing.Point(0, 24);
            this.rbShort.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbShort.Name = "rbShort";
            this.rbShort.OverrideTheme = false;
            this.rbShort.Size = new System.Drawing.Size(121, 25);
            this.rbShort.TabIndex = 1;
            this.rbShort.TabStop = true;
            this.rbShort.Text = "Short";
            this.rbShort.UseVisualStyleBackColor = true;
            this.rbShort.CheckedChanged += new System.EventHandler(this.swRadioButton_CheckedChanged);
            this.rbShort.Click += new System.EventHandler(this.swRadioButton_Click);
            // 
            // swFilterSide
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbShort);
            this.Controls.Add(this.rbLong);
            this.Name = "swFilterSide";
            this.Size = new System.Drawing.Size(121, 49);
            this.ResumeLayout(false);
        }

        private Sandwich.CustomControls.swRadioButton rbLong;
        private Sandwich.CustomControls.swRadioButton rbShort;
    }
}
