namespace Sandwich.SupportTools.Emails.Forms
{
    partial class frmFeatureRequest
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFeatureRequest));
            ucText = new CustomControls.swTextBox();
            ucCustomLabel3 = new CustomControls.swLabel();
            ucCustomLabel2 = new CustomControls.swLabel();
            ucDropRequestType = new CustomControls.swDropDownMenu();
            ucFooter = new CustomControls.swFormFooter();
            ucCustomLabel1 = new CustomControls.swLabel();
            SuspendLayout();
            // 
            // ucText
            // 
            ucText.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucText.Icon = "💎";
            ucText.IsError = false;
            ucText.BorderStyle = CustomControls.swBorderStyle.Line;
            ucText.Location = new System.Drawing.Point(76, 230);
            ucText.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucText.MultiLine = true;
            ucText.Name = "ucText";
            ucText.Padding = new System.Windows.Forms.Padding(8, 8, 1, 1);
            ucText.PlaceHolderText = "Placeholder";
            ucText.ReadOnly = false;
            ucText.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucText.ShowIcon = false;
            ucText.ShowPlaceHolderText = false;
            ucText.ShowTextAbove = true;
            ucText.ShowTextWhenDisabled = false;
            ucText.Size = new System.Drawing.Size(220, 123);
            ucText.TabIndex = 20;
            ucText.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucText.UsePasswordChar = false;
            // 
            // ucCustomLabel3
            // 
            ucCustomLabel3.AutoSize = true;
            ucCustomLabel3.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel3.LabelType = CustomControls.swLabel.Type.PlainText;
            ucCustomLabel3.Location = new System.Drawing.Point(72, 209);
            ucCustomLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel3.Name = "ucCustomLabel3";
            ucCustomLabel3.Size = new System.Drawing.Size(92, 15);
            ucCustomLabel3.TabIndex = 19;
            ucCustomLabel3.Text = "Add Description";
            // 
            // ucCustomLabel2
            // 
            ucCustomLabel2.AutoSize = true;
            ucCustomLabel2.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel2.LabelType = CustomControls.swLabel.Type.PlainText;
            ucCustomLabel2.Location = new System.Drawing.Point(69, 99);
            ucCustomLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel2.Name = "ucCustomLabel2";
            ucCustomLabel2.Size = new System.Drawing.Size(76, 15);
            ucCustomLabel2.TabIndex = 18;
            ucCustomLabel2.Text = "Request Type";
            // 
            // ucDropRequestType
            // 
            ucDropRequestType.AllowEmptyDropDownOpen = false;
            ucDropRequestType.AllowSingleItemDrop = false;
            ucDropRequestType.DisplayMember = null;
            ucDropRequestType.HasSubItems = false;
            ucDropRequestType.HighlightSelectedItem = true;
            ucDropRequestType.IsError = false;
            ucDropRequestType.Location = new System.Drawing.Point(72, 127);
            ucDropRequestType.Margin = new System.Windows.Forms.Padding(0);
            ucDropRequestType.Name = "ucDropRequestType";
            ucDropRequestType.Renderer = null;
            ucDropRequestType.SelectedItem = null;
            ucDropRequestType.Size = new System.Drawing.Size(224, 44);
            ucDropRequestType.TabIndex = 17;
            // 
            // ucFooter
            // 
            ucFooter.AcceptButtonEnabled = true;
            ucFooter.AcceptButtonText = "Send to Developers";
            ucFooter.BackColor = System.Drawing.Color.White;
            ucFooter.CancelButtonEnabled = true;
            ucFooter.CancelButtonText = "Cancel";
            ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            ucFooter.Location = new System.Drawing.Point(0, 402);
            ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucFooter.Name = "ucFooter";
            ucFooter.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            ucFooter.ShowSideBorders = false;
            ucFooter.ShowTopBorder = true;
            ucFooter.Size = new System.Drawing.Size(374, 58);
            ucFooter.TabIndex = 13;
            ucFooter.Accept += btnSend_Click;
            ucFooter.Cancel += btnCancel_Click;
            // 
            // ucCustomLabel1
            // 
            ucCustomLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomLabel1.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel1.LabelType = CustomControls.swLabel.Type.Title;
            ucCustomLabel1.Location = new System.Drawing.Point(0, 0);
            ucCustomLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel1.Name = "ucCustomLabel1";
            ucCustomLabel1.Size = new System.Drawing.Size(374, 65);
            ucCustomLabel1.TabIndex = 12;
            ucCustomLabel1.Text = "Feature Request";
            ucCustomLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmFeatureRequest
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(374, 460);
            Controls.Add(ucText);
            Controls.Add(ucCustomLabel3);
            Controls.Add(ucCustomLabel2);
            Controls.Add(ucDropRequestType);
            Controls.Add(ucFooter);
            Controls.Add(ucCustomLabel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmFeatureRequest";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Sandwich";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private CustomControls.swTextBox ucText;
        private CustomControls.swLabel ucCustomLabel3;
        private CustomControls.swLabel ucCustomLabel2;
        private CustomControls.swDropDownMenu ucDropRequestType;
        private CustomControls.swFormFooter ucFooter;
        private CustomControls.swLabel ucCustomLabel1;
    }
}
