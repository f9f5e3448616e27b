namespace Sandwich.PortfolioManager.Forms
{
    partial class frmCli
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
            swcliWindow1 = new swCLIWindow();
            SuspendLayout();
            // 
            // swcliWindow1
            // 
            swcliWindow1.CancelOpperationTriggered = false;
            swcliWindow1.CommandWaitingForUserInput = false;
            swcliWindow1.Dock = DockStyle.Fill;
            swcliWindow1.Location = new Point(0, 0);
            swcliWindow1.Name = "swcliWindow1";
            swcliWindow1.SelectedAccount = null;
            swcliWindow1.SelectedInstrument = null;
            swcliWindow1.Size = new Size(800, 450);
            swcliWindow1.TabIndex = 0;
            // 
            // frmCli
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(swcliWindow1);
            Name = "frmCli";
            Text = "Command Line";
            Load += frmCli_Load;
            ResumeLayout(false);
        }

        #endregion

        private swCLIWindow swcliWindow1;
    }
}
