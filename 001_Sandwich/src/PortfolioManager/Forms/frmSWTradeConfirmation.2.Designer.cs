namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWTradeConfirmation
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSWTradeConfirmation));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnProceed = new System.Windows.Forms.Button();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblInstrument = new Sandwich.CustomControls.swLabel();
            this.swLabel5 = new Sandwich.CustomControls.swLabel();
            this.lblAccount = new Sandwich.CustomControls.swLabel();
            this.swLabel3 = new Sandwich.CustomControls.swLabel();
            this.lblFlags = new Sandwich.CustomControls.swLabel();
            this.swLabel11 = new Sandwich.CustomControls.swLabel();
            this.lblQuantity = new Sandwich.CustomControls.swLabel();
            this.swLabel13 = new Sandwich.CustomControls.swLabel();
            this.lblQuantityInfo = new Sandwich.CustomControls.swLabel();
            this.swLabel9 = new Sandwich.CustomControls.swLabel();
            this.lblPrice = new Sandwich.CustomControls.swLabel();
            this.swLabel7 = new Sandwich.CustomControls.swLabel();
            this.lblSide = new Sandwich.CustomControls.swLabel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.cbDontShowAgain = new Sandwich.CustomControls.swCheckBox();
            this.lblMainAction = new Sandwich.CustomControls.swLabel();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlOuter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Silver;
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnProceed);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 498);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(459, 46);
            this.panel1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(75)))), ((int)(((byte)(133)))));
            this.btnCancel.Location = new System.Drawing.Point(229, 0);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(230, 46);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // btnProceed
            // 
            this.btnProceed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(75)))), ((int)(((byte)(133)))));
            this.btnProceed.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnProceed.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(75)))), ((int)(((byte)(133)))));
            this.btnProceed.FlatAppearance.BorderSize = 0;
            this.btnProceed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProceed.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnProceed.ForeColor = System.Drawing.Color.White;
            this.btnProceed.Location = new System.Drawing.Point(0, 0);
            this.btnProceed.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnProceed.Name = "btnProceed";
            this.btnProceed.Size = new System.Drawing.Size(230, 46);
            this.btnProceed.TabIndex = 0;
            this.btnProceed.Text = "Confirm";
            this.btnProceed.UseVisualStyleBackColor = false;
            this.btnProceed.Click += new System.EventHandler(this.btnProceed_Click);
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.tableLayoutPanel1);
            this.pnlInner.Controls.Add(this.lblMessage);
            this.pnlInner.Controls.Add(this.cbDontShowAgain);
            this.pnlInner.Controls.Add(this.lblMainAction);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(4, 4);
            this.pnlInner.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Size = new System.Drawing.Size(451, 490);
            this.pnlInner.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.Controls.Add(this.lblInstrument, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.swLabel5, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblAccount, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.swLabel3, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblFlags, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.swLabel11, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblQuantity, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.swLabel13, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblQuantityInfo, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.swLabel9, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblPrice, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.swLabel7, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblSide, 2, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 64);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666664F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66668F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66668F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66668F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66668F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666664F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(451, 337);
            this.tableLayoutPanel1.TabIndex = 1;
            this.tableLayoutPanel1.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tableLayoutPanel1_CellPaint);
            // 
            // lblInstrument
            // 
            this.lblInstrument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInstrument.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblInstrument.HideInPrivacyMode = false;
            this.lblInstrument.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInstrument.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInstrument.Location = new System.Drawing.Point(217, 56);
            this.lblInstrument.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblInstrument.Name = "lblInstrument";
            this.lblInstrument.PrivacyModeReplacementText = "***";
            this.lblInstrument.Size = new System.Drawing.Size(191, 55);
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
            this.swLabel5.Location = new System.Drawing.Point(90, 56);
            this.swLabel5.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel5.Name = "swLabel5";
            this.swLabel5.PrivacyModeReplacementText = "***";
            this.swLabel5.Size = new System.Drawing.Size(127, 54);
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
            this.lblAccount.Location = new System.Drawing.Point(217, 0);
            this.lblAccount.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.PrivacyModeReplacementText = "***";
            this.lblAccount.Size = new System.Drawing.Size(191, 55);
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
            this.swLabel3.Size = new System.Drawing.Size(127, 54);
            this.swLabel3.TabIndex = 2;
            this.swLabel3.Text = "Account";
            this.swLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel3.WidgetLabelFontSize = 15F;
            // 
            // lblFlags
            // 
            this.lblFlags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFlags.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblFlags.HideInPrivacyMode = false;
            this.lblFlags.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblFlags.Location = new System.Drawing.Point(217, 112);
            this.lblFlags.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblFlags.Name = "lblFlags";
            this.lblFlags.PrivacyModeReplacementText = "***";
            this.lblFlags.Size = new System.Drawing.Size(191, 55);
            this.lblFlags.TabIndex = 13;
            this.lblFlags.Text = "-";
            this.lblFlags.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFlags.WidgetLabelFontSize = 15F;
            // 
            // swLabel11
            // 
            this.swLabel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel11.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel11.HideInPrivacyMode = false;
            this.swLabel11.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel11.Location = new System.Drawing.Point(90, 112);
            this.swLabel11.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel11.Name = "swLabel11";
            this.swLabel11.PrivacyModeReplacementText = "***";
            this.swLabel11.Size = new System.Drawing.Size(127, 54);
            this.swLabel11.TabIndex = 10;
            this.swLabel11.Text = "Flags";
            this.swLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel11.WidgetLabelFontSize = 15F;
            // 
            // lblQuantity
            // 
            this.lblQuantity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuantity.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblQuantity.HideInPrivacyMode = false;
            this.lblQuantity.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblQuantity.Location = new System.Drawing.Point(217, 224);
            this.lblQuantity.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.PrivacyModeReplacementText = "***";
            this.lblQuantity.Size = new System.Drawing.Size(191, 55);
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
            this.swLabel13.Location = new System.Drawing.Point(90, 224);
            this.swLabel13.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel13.Name = "swLabel13";
            this.swLabel13.PrivacyModeReplacementText = "***";
            this.swLabel13.Size = new System.Drawing.Size(127, 54);
            this.swLabel13.TabIndex = 12;
            this.swLabel13.Text = "Quantity";
            this.swLabel13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel13.WidgetLabelFontSize = 15F;
            // 
            // lblQuantityInfo
            // 
            this.lblQuantityInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuantityInfo.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblQuantityInfo.HideInPrivacyMode = false;
            this.lblQuantityInfo.Image = ((System.Drawing.Image)(resources.GetObject("lblQuantityInfo.Image")));
            this.lblQuantityInfo.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblQuantityInfo.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblQuantityInfo.Location = new System.Drawing.Point(20, 224);
            this.lblQuantityInfo.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.lblQuantityInfo.Name = "lblQuantityInfo";
            this.lblQuantityInfo.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblQuantityInfo.PrivacyModeReplacementText = "***";
            this.lblQuantityInfo.Size = new System.Drawing.Size(70, 54);
            this.lblQuantityInfo.TabIndex = 18;
            this.lblQuantityInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblQuantityInfo.Visible = false;
            this.lblQuantityInfo.WidgetLabelFontSize = 15F;
            this.lblQuantityInfo.Click += new System.EventHandler(this.lblQuantityInfo_Click);
            // 
            // swLabel9
            // 
            this.swLabel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel9.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel9.HideInPrivacyMode = false;
            this.swLabel9.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel9.Location = new System.Drawing.Point(90, 280);
            this.swLabel9.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel9.Name = "swLabel9";
            this.swLabel9.PrivacyModeReplacementText = "***";
            this.swLabel9.Size = new System.Drawing.Size(127, 55);
            this.swLabel9.TabIndex = 8;
            this.swLabel9.Text = "Price";
            this.swLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel9.WidgetLabelFontSize = 15F;
            // 
            // lblPrice
            // 
            this.lblPrice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPrice.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblPrice.HideInPrivacyMode = false;
            this.lblPrice.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblPrice.Location = new System.Drawing.Point(217, 280);
            this.lblPrice.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.PrivacyModeReplacementText = "***";
            this.lblPrice.Size = new System.Drawing.Size(191, 56);
            this.lblPrice.TabIndex = 9;
            this.lblPrice.Text = "-";
            this.lblPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPrice.WidgetLabelFontSize = 15F;
            // 
            // swLabel7
            // 
            this.swLabel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel7.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel7.HideInPrivacyMode = false;
            this.swLabel7.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel7.Location = new System.Drawing.Point(90, 168);
            this.swLabel7.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.swLabel7.Name = "swLabel7";
            this.swLabel7.PrivacyModeReplacementText = "***";
            this.swLabel7.Size = new System.Drawing.Size(127, 54);
            this.swLabel7.TabIndex = 6;
            this.swLabel7.Text = "Side";
            this.swLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel7.WidgetLabelFontSize = 15F;
            // 
            // lblSide
            // 
            this.lblSide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSide.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblSide.HideInPrivacyMode = false;
            this.lblSide.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblSide.Location = new System.Drawing.Point(217, 168);
            this.lblSide.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblSide.Name = "lblSide";
            this.lblSide.PrivacyModeReplacementText = "***";
            this.lblSide.Size = new System.Drawing.Size(191, 55);
            this.lblSide.TabIndex = 7;
            this.lblSide.Text = "-";
            this.lblSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSide.WidgetLabelFontSize = 15F;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMessage.Location = new System.Drawing.Point(0, 401);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.lblMessage.Size = new System.Drawing.Size(451, 44);
            this.lblMessage.TabIndex = 3;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMessage.Visible = false;
            // 
            // cbDontShowAgain
            // 
            this.cbDontShowAgain.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbDontShowAgain.BoldFontOnCheck = false;
            this.cbDontShowAgain.CheckBoxText = "Don\'t Show Again";
            this.cbDontShowAgain.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            this.cbDontShowAgain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cbDontShowAgain.FlatAppearance.BorderSize = 0;
            this.cbDontShowAgain.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this.cbDontShowAgain.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.cbDontShowAgain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbDontShowAgain.HalfChecked = false;
            this.cbDontShowAgain.LightColorFont = false;
            this.cbDontShowAgain.Location = new System.Drawing.Point(0, 445);
            this.cbDontShowAgain.Name = "cbDontShowAgain";
            this.cbDontShowAgain.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.cbDontShowAgain.Size = new System.Drawing.Size(451, 45);
            this.cbDontShowAgain.TabIndex = 2;
            this.cbDontShowAgain.UseVisualStyleBackColor = false;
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
            this.lblMainAction.Size = new System.Drawing.Size(451, 64);
            this.lblMainAction.TabIndex = 0;
            this.lblMainAction.Text = "Confirm Order";
            this.lblMainAction.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMainAction.WidgetLabelFontSize = 15F;
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            this.pnlOuter.Size = new System.Drawing.Size(459, 498);
            this.pnlOuter.TabIndex = 2;
            // 
            // frmSWTradeConfirmation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(459, 544);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSWTradeConfirmation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Confirm Your Order";
            this.panel1.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlOuter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnProceed;
        private System.Windows.Forms.Panel pnlInner;
        private CustomControls.swLabel lblMainAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CustomControls.swLabel swLabel13;
        private CustomControls.swLabel lblQuantity;
        private CustomControls.swLabel swLabel11;
        private CustomControls.swLabel lblPrice;
        private CustomControls.swLabel swLabel9;
        private CustomControls.swLabel lblSide;
        private CustomControls.swLabel swLabel7;
        private CustomControls.swLabel lblInstrument;
        private CustomControls.swLabel swLabel5;
        private CustomControls.swLabel lblAccount;
        private CustomControls.swLabel swLabel3;
        private Sandwich.CustomControls.swCheckBox cbDontShowAgain;
        private System.Windows.Forms.Label lblMessage;
        private CustomControls.swLabel lblFlags;
        private Sandwich.CustomControls.swLabel lblQuantityInfo;
        private System.Windows.Forms.Panel pnlOuter;
    }
}
