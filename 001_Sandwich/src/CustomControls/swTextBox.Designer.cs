namespace Sandwich.CustomControls
{
    partial class swTextBox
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            txtBox = new TextBox();
            SuspendLayout();
            // 
            // txtBox
            // 
            txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtBox.Dock = DockStyle.Fill;
            txtBox.Location = new Point(7, 19);
            txtBox.Name = "txtBox";
            txtBox.Size = new Size(236, 16);
            txtBox.TabIndex = 0;
            txtBox.Click += txtBox_Click;
            txtBox.TextChanged += txtBox_TextChanged;
            txtBox.Enter += txtBox_Enter;
            txtBox.KeyDown += txtBox_KeyDown;
            txtBox.KeyPress += txtBox_KeyPress;
            txtBox.Leave += txtBox_Leave;
            // 
            // swTextBox
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(txtBox);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(4, 3, 4, 3);
            Name = "swTextBox";
            Padding = new Padding(7, 19, 7, 3);
            Size = new Size(250, 40);
            SizeChanged += swTextBox_SizeChanged;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private TextBox txtBox;
    }
}
