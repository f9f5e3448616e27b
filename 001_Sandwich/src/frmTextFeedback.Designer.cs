namespace Sandwich
{
    partial class frmTextFeedback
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTextFeedback));
            this.ucFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.ucTxtFeedback = new Sandwich.CustomControls.swTextBox();
            this.btnShowPassword = new Sandwich.CustomControls.swButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucFormFooter1
            // 
            this.ucFormFooter1.AcceptButtonEnabled = true;
            this.ucFormFooter1.AcceptButtonText = "OK";
            this.ucFormFooter1.BackColor = System.Drawing.Color.White;
            this.ucFormFooter1.CancelButtonEnabled = true;
            this.ucFormFooter1.CancelButtonText = "Cancel";
            this.ucFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFormFooter1.Location = new System.Drawing.Point(0, 100);
            this.ucFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucFormFooter1.Name = "ucFormFooter1";
            this.ucFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.ucFormFooter1.ShowSideBorders = false;
            this.ucFormFooter1.ShowTopBorder = true;
            this.ucFormFooter1.Size = new System.Drawing.Size(364, 40);
            this.ucFormFooter1.TabIndex = 0;
            this.ucFormFooter1.Accept += new System.EventHandler(this.btnSet_Click);
            this.ucFormFooter1.Cancel += new System.EventHandler(this.btnCancel_Click);
            // 
            // ucTxtFeedback
            // 
            this.ucTxtFeedback.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.ucTxtFeedback.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucTxtFeedback.Icon = "🔒";
            this.ucTxtFeedback.IsError = false;
            this.ucTxtFeedback.Location = new System.Drawing.Point(0, 0);
            this.ucTxtFeedback.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucTxtFeedback.MultiLine = false;
            this.ucTxtFeedback.Name = "ucTxtFeedback";
            this.ucTxtFeedback.Padding = new System.Windows.Forms.Padding(31, 19, 7, 3);
            this.ucTxtFeedback.PlaceHolderText = "Placeholder";
            this.ucTxtFeedback.ReadOnly = false;
            this.ucTxtFeedback.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucTxtFeedback.ShowIcon = true;
            this.ucTxtFeedback.ShowPlaceHolderText = true;
            this.ucTxtFeedback.ShowTextAbove = true;
            this.ucTxtFeedback.ShowTextWhenDisabled = false;
            this.ucTxtFeedback.Size = new System.Drawing.Size(285, 38);
            this.ucTxtFeedback.TabIndex = 1;
            this.ucTxtFeedback.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucTxtFeedback.UsePasswordChar = true;
            this.ucTxtFeedback.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxFeedback_KeyPress);
            // 
            // btnShowPassword
            // 
            this.btnShowPassword.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnShowPassword.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
            this.btnShowPassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowPassword.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnShowPassword.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnShowPassword.Image = ((System.Drawing.Image)(resources.GetObject("btnShowPassword.Image")));
            this.btnShowPassword.ImageDisabled = null;
            this.btnShowPassword.Location = new System.Drawing.Point(285, 0);
            this.btnShowPassword.Name = "btnShowPassword";
            this.btnShowPassword.ShowBorder = false;
            this.btnShowPassword.Size = new System.Drawing.Size(25, 38);
            this.btnShowPassword.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnShowPassword.TabIndex = 2;
            this.btnShowPassword.UseVisualStyleBackColor = true;
            this.btnShowPassword.Click += new System.EventHandler(this.btnShowPassword_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ucTxtFeedback);
            this.panel1.Controls.Add(this.btnShowPassword);
            this.panel1.Location = new System.Drawing.Point(28, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(310, 38);
            this.panel1.TabIndex = 3;
            // 
            // frmTextFeedback
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(364, 140);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ucFormFooter1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTextFeedback";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "API Keys Password";
            this.Shown += new System.EventHandler(this.frmTextFeedback_Shown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Sandwich.CustomControls.swFormFooter ucFormFooter1;
        private Sandwich.CustomControls.swTextBox ucTxtFeedback;
        private Sandwich.CustomControls.swButton btnShowPassword;
        private System.Windows.Forms.Panel panel1;
    }
}
