namespace Sandwich.Forms
{
    partial class frmSWLogDetail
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
            txtLogMessage = new TextBox();
            SuspendLayout();
            // 
            // txtLogMessage
            // 
            txtLogMessage.Dock = DockStyle.Fill;
            txtLogMessage.Font = new Font("Lucida Sans Typewriter", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtLogMessage.Location = new Point(0, 0);
            txtLogMessage.Multiline = true;
            txtLogMessage.Name = "txtLogMessage";
            txtLogMessage.ScrollBars = ScrollBars.Both;
            txtLogMessage.Size = new Size(695, 380);
            txtLogMessage.TabIndex = 0;
            txtLogMessage.WordWrap = false;
            // 
            // frmSWLogDetail
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(695, 380);
            Controls.Add(txtLogMessage);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSWLogDetail";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Log Detail";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private TextBox txtLogMessage;
    }
}
