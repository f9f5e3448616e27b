namespace Sandwich.CustomControls
{
    partial class frmTelegramBotAuthUserForm
    {
        private System.ComponentModel.IContainer components = null;

        private swFormFooter swFormFooter1;
        private swLabel lblInstructions;
        private swCheckListBox clbUsers;
        private System.Windows.Forms.Panel panel1;
        private swLabel swLabel1;
        private System.Windows.Forms.Panel panel2;
        private swLabel swLabel2;
        private System.Windows.Forms.Panel panel3;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTelegramBotAuthUserForm));
            this.swFormFooter1 = new swFormFooter();
            this.lblInstructions = new swLabel();
            this.clbUsers = new swCheckListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.swLabel2 = new swLabel();
            this.swLabel1 = new swLabel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Proceed";
            this.swFormFooter1.BackColor = System.Drawing.Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Cancel";
            this.swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.swFormFooter1.Location = new System.Drawing.Point(0, 231);
            this.swFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = true;
            this.swFormFooter1.Size = new System.Drawing.Size(481, 40);
            this.swFormFooter1.TabIndex = 0;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // lblInstructions
            // 
            this.lblInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInstructions.FontWeighting = swLabel.FontWeight.Default;
            this.lblInstructions.HideInPrivacyMode = false;
            this.lblInstructions.LabelType = swLabel.Type.PlainText;
            this.lblInstructions.Location = new System.Drawing.Point(0, 0);
            this.lblInstructions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.lblInstructions.PrivacyModeReplacementText = "***";
            this.lblInstructions.Size = new System.Drawing.Size(481, 74);
            this.lblInstructions.TabIndex = 2;
            this.lblInstructions.Text = "Send the word \"hello\" to your Telegram bot to auto discover your Telegram account.\r\n" +
                "\r\nOnce your account appears in the box below, check it and click proceed";
            this.lblInstructions.WidgetLabelFontSize = 15F;
            // 
            // clbUsers
            // 
            this.clbUsers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.clbUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbUsers.FormattingEnabled = true;
            this.clbUsers.IntegralHeight = false;
            this.clbUsers.Location = new System.Drawing.Point(1, 1);
            this.clbUsers.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.clbUsers.Name = "clbUsers";
            this.clbUsers.ShowBorder = false;
            this.clbUsers.Size = new System.Drawing.Size(459, 116);
            this.clbUsers.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 74);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 20);
            this.panel1.Size = new System.Drawing.Size(481, 157);
            this.panel1.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Red;
            this.panel2.Controls.Add(this.clbUsers);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(10, 19);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(1);
            this.panel2.Size = new System.Drawing.Size(461, 118);
            this.panel2.TabIndex = 4;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.swLabel2);
            this.panel3.Controls.Add(this.swLabel1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(10, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(461, 19);
            this.panel3.TabIndex = 7;
            // 
            // swLabel2
            // 
            this.swLabel2.AutoSize = true;
            this.swLabel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.swLabel2.FontWeighting = swLabel.FontWeight.Default;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = swLabel.Type.PlainText;
            this.swLabel2.Location = new System.Drawing.Point(127, 0);
            this.swLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new System.Drawing.Size(69, 15);
            this.swLabel2.TabIndex = 6;
            this.swLabel2.Text = "(listening...)";
            this.swLabel2.WidgetLabelFontSize = 15F;
            // 
            // swLabel1
            // 
            this.swLabel1.AutoSize = true;
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.swLabel1.FontWeighting = swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(0, 0);
            this.swLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(127, 15);
            this.swLabel1.TabIndex = 5;
            this.swLabel1.Text = "Accounts Discovered ";
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // frmTelegramBotAuthUserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(481, 271);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.swFormFooter1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTelegramBotAuthUserForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TG Bot Account Authorization";
            this.Load += new System.EventHandler(this.frmTelegramBotAuthUserForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
