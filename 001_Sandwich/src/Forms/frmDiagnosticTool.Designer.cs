namespace Sandwich.Forms
{
    partial class frmDiagnosticTool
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDiagnosticTool));
            textBox1 = new CustomControls.swTextBox();
            ucFooter = new CustomControls.swFormFooter();
            panel1 = new Panel();
            SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.Dock = DockStyle.Fill;
            textBox1.MultiLine = true;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.ShowTextAbove = false;
            textBox1.TabIndex = 1;
            // 
            // ucFooter
            // 
            ucFooter.AcceptButtonEnabled = false;
            ucFooter.AcceptButtonText = "Send Logs";
            ucFooter.Dock = DockStyle.Bottom;
            ucFooter.Name = "ucFooter";
            ucFooter.Size = new Size(480, 50);
            ucFooter.TabIndex = 2;
            ucFooter.Accept += btnSendLog_Click;
            ucFooter.Cancel += ucFooter_Cancel;
            // 
            // panel1
            // 
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(480, 1);
            panel1.TabIndex = 3;
            // 
            // frmDiagnosticTool
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(480, 647);
            Controls.Add(textBox1);
            Controls.Add(ucFooter);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 9F);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmDiagnosticTool";
            Text = "Sandwich";
            FormClosing += frmDiagnosticTool_FormClosing;
            Load += frmDiagnosticTool_Load;
            ResumeLayout(false);
        }

        #endregion

        private CustomControls.swTextBox textBox1;
        private CustomControls.swLabel ucCustomLabel1;
        private CustomControls.swFormFooter ucFooter;
        private Panel panel1;
    }
}
