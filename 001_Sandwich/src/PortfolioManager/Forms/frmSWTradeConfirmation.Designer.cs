namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWTradeConfirmation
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSWTradeConfirmation));
            panel1 = new System.Windows.Forms.Panel();
            btnCancel = new System.Windows.Forms.Button();
            btnProceed = new System.Windows.Forms.Button();
            pnlInner = new System.Windows.Forms.Panel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            lblInstrument = new Sandwich.CustomControls.swLabel();
            lblInstrumentTitle = new Sandwich.CustomControls.swLabel();
            lblAccount = new Sandwich.CustomControls.swLabel();
            lblAccountTitle = new Sandwich.CustomControls.swLabel();
            lblFlags = new Sandwich.CustomControls.swLabel();
            lblFlagsTitle = new Sandwich.CustomControls.swLabel();
            lblQuantity = new Sandwich.CustomControls.swLabel();
            lblQuantityTitle = new Sandwich.CustomControls.swLabel();
            lblQuantityInfo = new Sandwich.CustomControls.swLabel();
            lblPriceTitle = new Sandwich.CustomControls.swLabel();
            lblPrice = new Sandwich.CustomControls.swLabel();
            lblSideTitle = new Sandwich.CustomControls.swLabel();
            lblSide = new Sandwich.CustomControls.swLabel();
            lblMessage = new System.Windows.Forms.Label();
            cbDontShowAgain = new Sandwich.CustomControls.swCheckBox();
            lblMainAction = new Sandwich.CustomControls.swLabel();
            pnlOuter = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            pnlInner.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            pnlOuter.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.Silver;
            panel1.Controls.Add(btnCancel);
            panel1.Controls.Add(btnProceed);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 498);
            panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(459, 46);
            panel1.TabIndex = 0;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCancel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold);
            btnCancel.ForeColor = System.Drawing.Color.FromArgb(44, 75, 133);
            btnCancel.Location = new System.Drawing.Point(229, 0);
            btnCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(230, 46);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            // 
            // btnProceed
            // 
            btnProceed.BackColor = System.Drawing.Color.FromArgb(44, 75, 133);
            btnProceed.Dock = System.Windows.Forms.DockStyle.Left;
            btnProceed.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(44, 75, 133);
            btnProceed.FlatAppearance.BorderSize = 0;
            btnProceed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnProceed.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold);
            btnProceed.ForeColor = System.Drawing.Color.White;
            btnProceed.Location = new System.Drawing.Point(0, 0);
            btnProceed.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnProceed.Name = "btnProceed";
            btnProceed.Size = new System.Drawing.Size(230, 46);
            btnProceed.TabIndex = 0;
            btnProceed.Text = "Confirm";
            btnProceed.UseVisualStyleBackColor = false;
            btnProceed.Click += btnProceed_Click;
            // 
            // pnlInner
            // 
            pnlInner.Controls.Add(tableLayoutPanel1);
            pnlInner.Controls.Add(lblMessage);
            pnlInner.Controls.Add(cbDontShowAgain);
            pnlInner.Controls.Add(lblMainAction);
            pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlInner.Location = new System.Drawing.Point(4, 4);
            pnlInner.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlInner.Name = "pnlInner";
            pnlInner.Size = new System.Drawing.Size(451, 490);
            pnlInner.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tableLayoutPanel1.Controls.Add(lblInstrument, 2, 1);
            tableLayoutPanel1.Controls.Add(lblInstrumentTitle, 1, 1);
            tableLayoutPanel1.Controls.Add(lblAccount, 2, 0);
            tableLayoutPanel1.Controls.Add(lblAccountTitle, 1, 0);
            tableLayoutPanel1.Controls.Add(lblFlags, 2, 2);
            tableLayoutPanel1.Controls.Add(lblFlagsTitle, 1, 2);
            tableLayoutPanel1.Controls.Add(lblQuantity, 2, 4);
            tableLayoutPanel1.Controls.Add(lblQuantityTitle, 1, 4);
            tableLayoutPanel1.Controls.Add(lblQuantityInfo, 0, 4);
            tableLayoutPanel1.Controls.Add(lblPriceTitle, 1, 5);
            tableLayoutPanel1.Controls.Add(lblPrice, 2, 5);
            tableLayoutPanel1.Controls.Add(lblSideTitle, 1, 3);
            tableLayoutPanel1.Controls.Add(lblSide, 2, 3);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 64);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666664F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.666664F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(451, 337);
            tableLayoutPanel1.TabIndex = 1;
            tableLayoutPanel1.CellPaint += tableLayoutPanel1_CellPaint;
            // 
            // lblInstrument
            // 
            lblInstrument.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInstrument.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblInstrument.HideInPrivacyMode = false;
            lblInstrument.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInstrument.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblInstrument.Location = new System.Drawing.Point(217, 56);
            lblInstrument.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            lblInstrument.Name = "lblInstrument";
            lblInstrument.PrivacyModeReplacementText = "***";
            lblInstrument.Size = new System.Drawing.Size(191, 55);
            lblInstrument.TabIndex = 5;
            lblInstrument.Text = "-";
            lblInstrument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInstrument.WidgetLabelFontSize = 15F;
            // 
            // lblInstrumentTitle
            // 
            lblInstrumentTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInstrumentTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblInstrumentTitle.HideInPrivacyMode = false;
            lblInstrumentTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblInstrumentTitle.Location = new System.Drawing.Point(90, 56);
            lblInstrumentTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            lblInstrumentTitle.Name = "lblInstrumentTitle";
            lblInstrumentTitle.PrivacyModeReplacementText = "***";
            lblInstrumentTitle.Size = new System.Drawing.Size(127, 54);
            lblInstrumentTitle.TabIndex = 4;
            lblInstrumentTitle.Text = "Instrument";
            lblInstrumentTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInstrumentTitle.WidgetLabelFontSize = 15F;
            // 
            // lblAccount
            // 
            lblAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            lblAccount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblAccount.HideInPrivacyMode = false;
            lblAccount.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblAccount.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblAccount.Location = new System.Drawing.Point(217, 0);
            lblAccount.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            lblAccount.Name = "lblAccount";
            lblAccount.PrivacyModeReplacementText = "***";
            lblAccount.Size = new System.Drawing.Size(191, 55);
            lblAccount.TabIndex = 3;
            lblAccount.Text = "-";
            lblAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblAccount.WidgetLabelFontSize = 15F;
            // 
            // lblAccountTitle
            // 
            lblAccountTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            lblAccountTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblAccountTitle.HideInPrivacyMode = false;
            lblAccountTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblAccountTitle.Location = new System.Drawing.Point(90, 0);
            lblAccountTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            lblAccountTitle.Name = "lblAccountTitle";
            lblAccountTitle.PrivacyModeReplacementText = "***";
            lblAccountTitle.Size = new System.Drawing.Size(127, 54);
            lblAccountTitle.TabIndex = 2;
            lblAccountTitle.Text = "Account";
            lblAccountTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblAccountTitle.WidgetLabelFontSize = 15F;
            // 
            // lblFlags
            // 
            lblFlags.Dock = System.Windows.Forms.DockStyle.Fill;
            lblFlags.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblFlags.HideInPrivacyMode = false;
            lblFlags.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblFlags.Location = new System.Drawing.Point(217, 112);
            lblFlags.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            lblFlags.Name = "lblFlags";
            lblFlags.PrivacyModeReplacementText = "***";
            lblFlags.Size = new System.Drawing.Size(191, 55);
            lblFlags.TabIndex = 13;
            lblFlags.Text = "-";
            lblFlags.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblFlags.WidgetLabelFontSize = 15F;
            // 
            // lblFlagsTitle
            // 
            lblFlagsTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            lblFlagsTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblFlagsTitle.HideInPrivacyMode = false;
            lblFlagsTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblFlagsTitle.Location = new System.Drawing.Point(90, 112);
            lblFlagsTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            lblFlagsTitle.Name = "lblFlagsTitle";
            lblFlagsTitle.PrivacyModeReplacementText = "***";
            lblFlagsTitle.Size = new System.Drawing.Size(127, 54);
            lblFlagsTitle.TabIndex = 10;
            lblFlagsTitle.Text = "Flags";
            lblFlagsTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblFlagsTitle.WidgetLabelFontSize = 15F;
            // 
            // lblQuantity
            // 
            lblQuantity.Dock = System.Windows.Forms.DockStyle.Fill;
            lblQuantity.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblQuantity.HideInPrivacyMode = false;
            lblQuantity.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            lblQuantity.Location = new System.Drawing.Point(217, 224);
            lblQuantity.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            lblQuantity.Name = "lblQuantity";
            lblQuantity.PrivacyModeReplacementText = "***";
            lblQuantity.Size = new System.Drawing.Size(191, 55);
            lblQuantity.TabIndex = 11;
            lblQuantity.Text = "-";
            lblQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblQuantity.WidgetLabelFontSize = 15F;
            // 
            // lblQuantityTitle
            // 
            lblQuantityTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            lblQuantityTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblQuantityTitle.HideInPrivacyMode = false;
            lblQuantityTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblQuantityTitle.Location = new System.Drawing.Point(90, 224);
            lblQuantityTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            lblQuantityTitle.Name = "lblQuantityTitle";
            lblQuantityTitle.PrivacyModeReplacementText = "***";
            lblQuantityTitle.Size = new System.Drawing.Size(127, 54);
            lblQuantityTitle.TabIndex = 12;
            lblQuantityTitle.Text = "Quantity";
            lblQuantityTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblQuantityTitle.WidgetLabelFontSize = 15F;
            // 
            // lblQuantityInfo
            // 
            lblQuantityInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            lblQuantityInfo.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblQuantityInfo.HideInPrivacyMode = false;
            lblQuantityInfo.Image = (System.Drawing.Image)resources.GetObject("lblQuantityInfo.Image");
            lblQuantityInfo.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblQuantityInfo.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblQuantityInfo.Location = new System.Drawing.Point(20, 224);
            lblQuantityInfo.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            lblQuantityInfo.Name = "lblQuantityInfo";
            lblQuantityInfo.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            lblQuantityInfo.PrivacyModeReplacementText = "***";
            lblQuantityInfo.Size = new System.Drawing.Size(70, 54);
            lblQuantityInfo.TabIndex = 18;
            lblQuantityInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblQuantityInfo.Visible = false;
            lblQuantityInfo.WidgetLabelFontSize = 15F;
            lblQuantityInfo.Click += lblQuantityInfo_Click;
            // 
            // lblPriceTitle
            // 
            lblPriceTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPriceTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblPriceTitle.HideInPrivacyMode = false;
            lblPriceTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblPriceTitle.Location = new System.Drawing.Point(90, 280);
            lblPriceTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            lblPriceTitle.Name = "lblPriceTitle";
            lblPriceTitle.PrivacyModeReplacementText = "***";
            lblPriceTitle.Size = new System.Drawing.Size(127, 55);
            lblPriceTitle.TabIndex = 8;
            lblPriceTitle.Text = "Price";
            lblPriceTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblPriceTitle.WidgetLabelFontSize = 15F;
            // 
            // lblPrice
            // 
            lblPrice.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPrice.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblPrice.HideInPrivacyMode = false;
            lblPrice.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            lblPrice.Location = new System.Drawing.Point(217, 280);
            lblPrice.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            lblPrice.Name = "lblPrice";
            lblPrice.PrivacyModeReplacementText = "***";
            lblPrice.Size = new System.Drawing.Size(191, 56);
            lblPrice.TabIndex = 9;
            lblPrice.Text = "-";
            lblPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblPrice.WidgetLabelFontSize = 15F;
            // 
            // lblSideTitle
            // 
            lblSideTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            lblSideTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblSideTitle.HideInPrivacyMode = false;
            lblSideTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblSideTitle.Location = new System.Drawing.Point(90, 168);
            lblSideTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            lblSideTitle.Name = "lblSideTitle";
            lblSideTitle.PrivacyModeReplacementText = "***";
            lblSideTitle.Size = new System.Drawing.Size(127, 54);
            lblSideTitle.TabIndex = 6;
            lblSideTitle.Text = "Side";
            lblSideTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblSideTitle.WidgetLabelFontSize = 15F;
            // 
            // lblSide
            // 
            lblSide.Dock = System.Windows.Forms.DockStyle.Fill;
            lblSide.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblSide.HideInPrivacyMode = false;
            lblSide.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            lblSide.Location = new System.Drawing.Point(217, 168);
            lblSide.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            lblSide.Name = "lblSide";
            lblSide.PrivacyModeReplacementText = "***";
            lblSide.Size = new System.Drawing.Size(191, 55);
            lblSide.TabIndex = 7;
            lblSide.Text = "-";
            lblSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblSide.WidgetLabelFontSize = 15F;
            // 
            // lblMessage
            // 
            lblMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblMessage.Location = new System.Drawing.Point(0, 401);
            lblMessage.Name = "lblMessage";
            lblMessage.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            lblMessage.Size = new System.Drawing.Size(451, 44);
            lblMessage.TabIndex = 3;
            lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMessage.Visible = false;
            // 
            // cbDontShowAgain
            // 
            cbDontShowAgain.Appearance = System.Windows.Forms.Appearance.Button;
            cbDontShowAgain.BoldFontOnCheck = false;
            cbDontShowAgain.CheckBoxText = "Don't Show Again";
            cbDontShowAgain.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            cbDontShowAgain.Dock = System.Windows.Forms.DockStyle.Bottom;
            cbDontShowAgain.FlatAppearance.BorderSize = 0;
            cbDontShowAgain.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            cbDontShowAgain.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            cbDontShowAgain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cbDontShowAgain.HalfChecked = false;
            cbDontShowAgain.LightColorFont = false;
            cbDontShowAgain.Location = new System.Drawing.Point(0, 445);
            cbDontShowAgain.Name = "cbDontShowAgain";
            cbDontShowAgain.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            cbDontShowAgain.Size = new System.Drawing.Size(451, 45);
            cbDontShowAgain.TabIndex = 2;
            cbDontShowAgain.UseVisualStyleBackColor = false;
            // 
            // lblMainAction
            // 
            lblMainAction.Dock = System.Windows.Forms.DockStyle.Top;
            lblMainAction.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblMainAction.HideInPrivacyMode = false;
            lblMainAction.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            lblMainAction.Location = new System.Drawing.Point(0, 0);
            lblMainAction.Name = "lblMainAction";
            lblMainAction.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            lblMainAction.PrivacyModeReplacementText = "***";
            lblMainAction.Size = new System.Drawing.Size(451, 64);
            lblMainAction.TabIndex = 0;
            lblMainAction.Text = "Confirm Order";
            lblMainAction.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblMainAction.WidgetLabelFontSize = 15F;
            // 
            // pnlOuter
            // 
            pnlOuter.Controls.Add(pnlInner);
            pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlOuter.Location = new System.Drawing.Point(0, 0);
            pnlOuter.Name = "pnlOuter";
            pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            pnlOuter.Size = new System.Drawing.Size(459, 498);
            pnlOuter.TabIndex = 2;
            // 
            // frmSWTradeConfirmation
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(459, 544);
            Controls.Add(pnlOuter);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSWTradeConfirmation";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Confirm Your Order";
            panel1.ResumeLayout(false);
            pnlInner.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            pnlOuter.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnProceed;
        private System.Windows.Forms.Panel pnlInner;
        private Sandwich.CustomControls.swLabel lblMainAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Sandwich.CustomControls.swLabel lblQuantityTitle;
        private Sandwich.CustomControls.swLabel lblQuantity;
        private Sandwich.CustomControls.swLabel lblFlagsTitle;
        private Sandwich.CustomControls.swLabel lblPrice;
        private Sandwich.CustomControls.swLabel lblPriceTitle;
        private Sandwich.CustomControls.swLabel lblSide;
        private Sandwich.CustomControls.swLabel lblSideTitle;
        private Sandwich.CustomControls.swLabel lblInstrument;
        private Sandwich.CustomControls.swLabel lblInstrumentTitle;
        private Sandwich.CustomControls.swLabel lblAccount;
        private Sandwich.CustomControls.swLabel lblAccountTitle;
        private Sandwich.CustomControls.swCheckBox cbDontShowAgain;
        private System.Windows.Forms.Label lblMessage;
        private Sandwich.CustomControls.swLabel lblFlags;
        private Sandwich.CustomControls.swLabel lblQuantityInfo;
        private System.Windows.Forms.Panel pnlOuter;
    }
}
