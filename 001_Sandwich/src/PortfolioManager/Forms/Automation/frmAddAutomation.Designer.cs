using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAddAutomation
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ucAutomationDetail ucAutomation1;
        private swFormFooter swFormFooter1;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddAutomation));
            ucAutomation1 = new ucAutomationDetail();
            swFormFooter1 = new swFormFooter();
            SuspendLayout();
            // 
            // ucAutomation1
            // 
            ucAutomation1.AllowEdit = true;
            ucAutomation1.BackColor = Color.FromArgb(11, 24, 26);
            ucAutomation1.Dock = DockStyle.Fill;
            ucAutomation1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            ucAutomation1.Location = new Point(0, 0);
            ucAutomation1.Name = "ucAutomation1";
            ucAutomation1.Padding = new Padding(4);
            ucAutomation1.ShowChart = false;
            ucAutomation1.ShowInfo = false;
            ucAutomation1.ShowRunActionsButtons = false;
            ucAutomation1.Size = new Size(650, 739);
            ucAutomation1.TabIndex = 0;
            // 
            // swFormFooter1
            // 
            swFormFooter1.AcceptButtonEnabled = true;
            swFormFooter1.AcceptButtonText = "Add Automation";
            swFormFooter1.BackColor = Color.White;
            swFormFooter1.CancelButtonEnabled = true;
            swFormFooter1.CancelButtonText = "Cancel";
            swFormFooter1.Dock = DockStyle.Bottom;
            swFormFooter1.Location = new Point(0, 739);
            swFormFooter1.Margin = new Padding(2);
            swFormFooter1.Name = "swFormFooter1";
            swFormFooter1.ShowSideBorders = false;
            swFormFooter1.ShowTopBorder = false;
            swFormFooter1.Size = new Size(650, 50);
            swFormFooter1.TabIndex = 115;
            swFormFooter1.Accept += swFormFooter1_Accept;
            swFormFooter1.Cancel += swFormFooter1_Cancel;
            // 
            // frmAddAutomation
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(650, 789);
            Controls.Add(ucAutomation1);
            Controls.Add(swFormFooter1);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAddAutomation";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add Automation";
            ResumeLayout(false);
        }

        #endregion
    }
}
