namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class frmAlgoConfirmation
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCreateAndStart = new System.Windows.Forms.Button();
            this.lblMainAction = new Sandwich.CustomControls.swLabel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSide = new Sandwich.CustomControls.swLabel();
            this.swLabel7 = new Sandwich.CustomControls.swLabel();
            this.lblInstrument = new Sandwich.CustomControls.swLabel();
            this.swLabel5 = new Sandwich.CustomControls.swLabel();
            this.lblAccount = new Sandwich.CustomControls.swLabel();
            this.swLabel3 = new Sandwich.CustomControls.swLabel();
            this.lblQuantity = new Sandwich.CustomControls.swLabel();
            this.swLabel13 = new Sandwich.CustomControls.swLabel();
            this.cbShowManager = new Sandwich.CustomControls.swCheckBox();
            this.lblWarningMessage = new Sandwich.CustomControls.swLabel();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.pnlOuter.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCreate, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCreateAndStart, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 415);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(494, 54);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnCancel.Location = new System.Drawing.Point(329, 0);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(165, 54);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnCreate
            // 
            this.btnCreate.DialogResult = System.Windows.Forms.DialogResult.Continue;
            this.btnCreate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCreate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCreate.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnCreate.Location = new System.Drawing.Point(165, 0);
            this.btnCreate.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(163, 54);
            this.btnCreate.TabIndex = 1;
            this.btnCreate.Text = "Create";
            this.btnCreate.UseVisualStyleBackColor = true;
            // 
            // btnCreateAndStart
            // 
            this.btnCreateAndStart.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnCreateAndStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCreateAndStart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCreateAndStart.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnCreateAndStart.Location = new System.Drawing.Point(0, 0);
            this.btnCreateAndStart.Margin = new System.Windows.Forms.Padding(0);
            this.btnCreateAndStart.Name = "btnCreateAndStart";
            this.btnCreateAndStart.Size = new System.Drawing.Size(164, 54);
            this.btnCreateAndStart.TabIndex = 0;
            this.btnCreateAndStart.Text = "Create && Start";
            this.btnCreateAndStart.UseVisualStyleBackColor = true;
            // 
            // lblMainAction
            // 
            this.lblMainAction.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMainAction.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMainAction.HideInPrivacyMode = false;
            this.lblMainAction.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            this.lblMainAction.Location = new System.Drawing.Point(0, 0);
            this.lblMainAction.Name = "lblMainAction";
            this.lblMainAction.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.lblMainAction.PrivacyModeReplacementText = "***";
            this.lblMainAction.Size = new System.Drawing.Size(486, 64);
            this.lblMainAction.TabIndex = 1;
            this.lblMainAction.Text = "Confirm Order";
            this.lblMainAction.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMainAction.WidgetLabelFontSize = 15F;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel2.Controls.Add(this.lblSide, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.swLabel7, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblInstrument, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.swLabel5, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblAccount, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.swLabel3, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblQuantity, 2, 3);
            this.tableLayoutPanel2.Controls.Add(this.swLabel13, 1, 3);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 64);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(486, 253);
            this.tableLayoutPanel2.TabIndex = 2;
            this.tableLayoutPanel2.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tableLayoutPanel2_CellPaint);
            // 
            // lblSide
            // 
            this.lblSide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSide.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblSide.HideInPrivacyMode = false;
            this.lblSide.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblSide.Location = new System.Drawing.Point(236, 126);
            this.lblSide.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblSide.Name = "lblSide";
            this.lblSide.PrivacyModeReplacementText = "***";
            this.lblSide.Size = new System.Drawing.Size(219, 62);
            this.lblSide.TabIndex = 7;
            this.lblSide.Text = "-";
            this.lblSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSide.WidgetLabelFontSize = 15F;
            // 
            // swLabel7
            // 
            this.swLabel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel7.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel7.HideInPrivacyMode = false;
            this.swLabel7.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel7.Location = new System.Drawing.Point(90, 126);
            this.swLabel7.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel7.Name = "swLabel7";
            this.swLabel7.PrivacyModeReplacementText = "***";
            this.swLabel7.Size = new System.Drawing.Size(146, 61);
            this.swLabel7.TabIndex = 6;
            this.swLabel7.Text = "Side";
            this.swLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel7.WidgetLabelFontSize = 15F;
            // 
            // lblInstrument
            // 
            this.lblInstrument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInstrument.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblInstrument.HideInPrivacyMode = false;
            this.lblInstrument.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInstrument.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInstrument.Location = new System.Drawing.Point(236, 63);
            this.lblInstrument.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblInstrument.Name = "lblInstrument";
            this.lblInstrument.PrivacyModeReplacementText = "***";
            this.lblInstrument.Size = new System.Drawing.Size(219, 62);
            this.lblInstrument.TabIndex = 5;
            this.lblInstrument.Text = "-";
            this.lblInstrument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInstrument.WidgetLabelFontSize = 15F;
            // 
            // swLabel5
            // 
            this.swLabel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel5.HideInPrivacyMode = false;
            this.swLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel5.Location = new System.Drawing.Point(90, 63);
            this.swLabel5.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel5.Name = "swLabel5";
            this.swLabel5.PrivacyModeReplacementText = "***";
            this.swLabel5.Size = new System.Drawing.Size(146, 61);
            this.swLabel5.TabIndex = 4;
            this.swLabel5.Text = "Instrument";
            this.swLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel5.WidgetLabelFontSize = 15F;
            // 
            // lblAccount
            // 
            this.lblAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAccount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblAccount.HideInPrivacyMode = false;
            this.lblAccount.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAccount.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblAccount.Location = new System.Drawing.Point(236, 0);
            this.lblAccount.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.PrivacyModeReplacementText = "***";
            this.lblAccount.Size = new System.Drawing.Size(219, 62);
            this.lblAccount.TabIndex = 3;
            this.lblAccount.Text = "-";
            this.lblAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAccount.WidgetLabelFontSize = 15F;
            // 
            // swLabel3
            // 
            this.swLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel3.HideInPrivacyMode = false;
            this.swLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel3.Location = new System.Drawing.Point(90, 0);
            this.swLabel3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel3.Name = "swLabel3";
            this.swLabel3.PrivacyModeReplacementText = "***";
            this.swLabel3.Size = new System.Drawing.Size(146, 61);
            this.swLabel3.TabIndex = 2;
            this.swLabel3.Text = "Account";
            this.swLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel3.WidgetLabelFontSize = 15F;
            // 
            // lblQuantity
            // 
            this.lblQuantity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuantity.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblQuantity.HideInPrivacyMode = false;
            this.lblQuantity.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblQuantity.Location = new System.Drawing.Point(236, 189);
            this.lblQuantity.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.PrivacyModeReplacementText = "***";
            this.lblQuantity.Size = new System.Drawing.Size(219, 63);
            this.lblQuantity.TabIndex = 11;
            this.lblQuantity.Text = "-";
            this.lblQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblQuantity.WidgetLabelFontSize = 15F;
            // 
            // swLabel13
            // 
            this.swLabel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel13.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel13.HideInPrivacyMode = false;
            this.swLabel13.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel13.Location = new System.Drawing.Point(90, 189);
            this.swLabel13.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel13.Name = "swLabel13";
            this.swLabel13.PrivacyModeReplacementText = "***";
            this.swLabel13.Size = new System.Drawing.Size(146, 62);
            this.swLabel13.TabIndex = 12;
            this.swLabel13.Text = "Order Volume";
            this.swLabel13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel13.WidgetLabelFontSize = 15F;
            // 
            // cbShowManager
            // 
            this.cbShowManager.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbShowManager.BoldFontOnCheck = false;
            this.cbShowManager.CheckBoxText = "Show Algo Manager on create (Accessible via: Trade -> Algo Manager)";
            this.cbShowManager.Checked = true;
            this.cbShowManager.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbShowManager.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            this.cbShowManager.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cbShowManager.FlatAppearance.BorderSize = 0;
            this.cbShowManager.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.cbShowManager.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.cbShowManager.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbShowManager.HalfChecked = false;
            this.cbShowManager.LightColorFont = false;
            this.cbShowManager.Location = new System.Drawing.Point(0, 362);
            this.cbShowManager.Name = "cbShowManager";
            this.cbShowManager.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.cbShowManager.Size = new System.Drawing.Size(486, 45);
            this.cbShowManager.TabIndex = 3;
            this.cbShowManager.UseVisualStyleBackColor = false;
            this.cbShowManager.CheckedChanged += new System.EventHandler(this.cbShowManager_CheckedChanged);
            // 
            // lblWarningMessage
            // 
            this.lblWarningMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblWarningMessage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblWarningMessage.HideInPrivacyMode = false;
            this.lblWarningMessage.LabelType = Sandwich.CustomControls.swLabel.Type.Error;
            this.lblWarningMessage.Location = new System.Drawing.Point(0, 317);
            this.lblWarningMessage.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblWarningMessage.Name = "lblWarningMessage";
            this.lblWarningMessage.Padding = new System.Windows.Forms.Padding(20, 10, 20, 0);
            this.lblWarningMessage.PrivacyModeReplacementText = "***";
            this.lblWarningMessage.Size = new System.Drawing.Size(486, 45);
            this.lblWarningMessage.TabIndex = 16;
            this.lblWarningMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWarningMessage.Visible = false;
            this.lblWarningMessage.WidgetLabelFontSize = 15F;
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            this.pnlOuter.Size = new System.Drawing.Size(494, 415);
            this.pnlOuter.TabIndex = 17;
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.tableLayoutPanel2);
            this.pnlInner.Controls.Add(this.lblMainAction);
            this.pnlInner.Controls.Add(this.lblWarningMessage);
            this.pnlInner.Controls.Add(this.cbShowManager);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(4, 4);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Size = new System.Drawing.Size(486, 407);
            this.pnlInner.TabIndex = 0;
            // 
            // frmAlgoConfirmation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 469);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAlgoConfirmation";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Confirm Algo Creation";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.pnlOuter.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnCreateAndStart;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnCreate;
        private CustomControls.swLabel lblMainAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private CustomControls.swLabel lblSide;
        private CustomControls.swLabel swLabel7;
        private CustomControls.swLabel lblInstrument;
        private CustomControls.swLabel swLabel5;
        private CustomControls.swLabel lblAccount;
        private CustomControls.swLabel swLabel3;
        private CustomControls.swLabel lblQuantity;
        private CustomControls.swLabel swLabel13;
        private CustomControls.swCheckBox cbShowManager;
        private CustomControls.swLabel lblWarningMessage;
        private System.Windows.Forms.Panel pnlOuter;
        private System.Windows.Forms.Panel pnlInner;
    }
}
