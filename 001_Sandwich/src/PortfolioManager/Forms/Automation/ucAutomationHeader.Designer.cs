using Sandwich.CustomControls;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class ucAutomationHeader
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlTitle;
        private swTextBox txtDescription;
        private swLabel swLabel5;
        private swTextBox txtName;
        private swLabel swLabel4;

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
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.txtDescription = new Sandwich.CustomControls.swTextBox();
            this.swLabel5 = new Sandwich.CustomControls.swLabel();
            this.txtName = new Sandwich.CustomControls.swTextBox();
            this.swLabel4 = new Sandwich.CustomControls.swLabel();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.txtDescription);
            this.pnlTitle.Controls.Add(this.swLabel5);
            this.pnlTitle.Controls.Add(this.txtName);
            this.pnlTitle.Controls.Add(this.swLabel4);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.pnlTitle.Size = new System.Drawing.Size(579, 42);
            this.pnlTitle.TabIndex = 4;
            // 
            // txtDescription
            // 
            this.txtDescription.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDescription.Icon = "📝";
            this.txtDescription.IsError = false;
            this.txtDescription.Location = new System.Drawing.Point(322, 5);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtDescription.MultiLine = false;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Padding = new System.Windows.Forms.Padding(7, 9, 7, 3);
            this.txtDescription.PlaceHolderText = "Description";
            this.txtDescription.ReadOnly = false;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtDescription.ShowFocusColor = true;
            this.txtDescription.ShowIcon = false;
            this.txtDescription.ShowPlaceHolderText = true;
            this.txtDescription.ShowTextAbove = false;
            this.txtDescription.ShowTextWhenDisabled = false;
            this.txtDescription.Size = new System.Drawing.Size(247, 28);
            this.txtDescription.TabIndex = 4;
            this.txtDescription.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtDescription.UsePasswordChar = false;
            this.txtDescription.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // swLabel5
            // 
            this.swLabel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.swLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel5.HideInPrivacyMode = false;
            this.swLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel5.Location = new System.Drawing.Point(223, 5);
            this.swLabel5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.swLabel5.Name = "swLabel5";
            this.swLabel5.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel5.PrivacyModeReplacementText = "***";
            this.swLabel5.Size = new System.Drawing.Size(99, 32);
            this.swLabel5.TabIndex = 3;
            this.swLabel5.Text = "DESCRIPTION";
            this.swLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel5.WidgetLabelFontSize = 15F;
            // 
            // txtName
            // 
            this.txtName.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.txtName.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtName.Icon = "📝";
            this.txtName.IsError = false;
            this.txtName.Location = new System.Drawing.Point(56, 5);
            this.txtName.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtName.MultiLine = false;
            this.txtName.Name = "txtName";
            this.txtName.Padding = new System.Windows.Forms.Padding(7, 9, 7, 3);
            this.txtName.PlaceHolderText = "Name";
            this.txtName.ReadOnly = false;
            this.txtName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtName.ShowFocusColor = true;
            this.txtName.ShowIcon = false;
            this.txtName.ShowPlaceHolderText = true;
            this.txtName.ShowTextAbove = false;
            this.txtName.ShowTextWhenDisabled = false;
            this.txtName.Size = new System.Drawing.Size(167, 28);
            this.txtName.TabIndex = 2;
            this.txtName.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtName.UsePasswordChar = false;
            this.txtName.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // swLabel4
            // 
            this.swLabel4.Dock = System.Windows.Forms.DockStyle.Left;
            this.swLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel4.HideInPrivacyMode = false;
            this.swLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel4.Location = new System.Drawing.Point(10, 5);
            this.swLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.swLabel4.Name = "swLabel4";
            this.swLabel4.PrivacyModeReplacementText = "***";
            this.swLabel4.Size = new System.Drawing.Size(46, 32);
            this.swLabel4.TabIndex = 1;
            this.swLabel4.Text = "NAME";
            this.swLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel4.WidgetLabelFontSize = 15F;
            // 
            // ucAutomationHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlTitle);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucAutomationHeader";
            this.Size = new System.Drawing.Size(579, 42);
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
