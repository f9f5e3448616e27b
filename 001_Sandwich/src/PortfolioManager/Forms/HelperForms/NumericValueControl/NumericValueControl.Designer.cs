namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl
{
    partial class NumericValueControl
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
            Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            MouseHook.MouseAction -= MouseHook_MouseAction;
            MouseHook.Stop(_mouseEventListeningId);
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
            lblValueWidget = new Sandwich.CustomControls.swLabel();
            lblAcceptValueButton = new System.Windows.Forms.Label();
            pnlValueInner = new System.Windows.Forms.Panel();
            pnlValueTextBoxHolder = new System.Windows.Forms.Panel();
            txtValue = new System.Windows.Forms.TextBox();
            ucCurrencyDropDown = new Sandwich.CustomControls.swDropDownMenu();
            pnlPlusMinus = new System.Windows.Forms.Panel();
            lblIncrement = new System.Windows.Forms.Label();
            lblDecrement = new System.Windows.Forms.Label();
            lblApproxomate = new Sandwich.CustomControls.swLabel();
            pnlValueInner.SuspendLayout();
            pnlValueTextBoxHolder.SuspendLayout();
            pnlPlusMinus.SuspendLayout();
            SuspendLayout();
            // 
            // lblValueWidget
            // 
            lblValueWidget.Dock = System.Windows.Forms.DockStyle.Right;
            lblValueWidget.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblValueWidget.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblValueWidget.HideInPrivacyMode = false;
            lblValueWidget.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblValueWidget.Location = new System.Drawing.Point(294, 0);
            lblValueWidget.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblValueWidget.Name = "lblValueWidget";
            lblValueWidget.PrivacyModeReplacementText = "***";
            lblValueWidget.Size = new System.Drawing.Size(15, 37);
            lblValueWidget.TabIndex = 5;
            lblValueWidget.Text = "☰";
            lblValueWidget.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblValueWidget.WidgetLabelFontSize = 15F;
            lblValueWidget.MouseClick += lblValueWidget_MouseClick;
            lblValueWidget.MouseHover += lblValueWidget_MouseHover;
            // 
            // lblAcceptValueButton
            // 
            lblAcceptValueButton.BackColor = System.Drawing.Color.Transparent;
            lblAcceptValueButton.Dock = System.Windows.Forms.DockStyle.Left;
            lblAcceptValueButton.Font = new System.Drawing.Font("Segoe UI Symbol", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblAcceptValueButton.Location = new System.Drawing.Point(4, 0);
            lblAcceptValueButton.Margin = new System.Windows.Forms.Padding(0);
            lblAcceptValueButton.Name = "lblAcceptValueButton";
            lblAcceptValueButton.Size = new System.Drawing.Size(15, 37);
            lblAcceptValueButton.TabIndex = 6;
            lblAcceptValueButton.Tag = "\uE10B";
            lblAcceptValueButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblAcceptValueButton.Click += lblAcceptValueButton_Click;
            lblAcceptValueButton.Paint += lbl_Paint;
            // 
            // pnlValueInner
            // 
            pnlValueInner.BackColor = System.Drawing.Color.Transparent;
            pnlValueInner.Controls.Add(pnlValueTextBoxHolder);
            pnlValueInner.Controls.Add(ucCurrencyDropDown);
            pnlValueInner.Controls.Add(pnlPlusMinus);
            pnlValueInner.Controls.Add(lblValueWidget);
            pnlValueInner.Controls.Add(lblApproxomate);
            pnlValueInner.Controls.Add(lblAcceptValueButton);
            pnlValueInner.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlValueInner.Location = new System.Drawing.Point(0, 0);
            pnlValueInner.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlValueInner.Name = "pnlValueInner";
            pnlValueInner.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            pnlValueInner.Size = new System.Drawing.Size(309, 37);
            pnlValueInner.TabIndex = 15;
            // 
            // pnlValueTextBoxHolder
            // 
            pnlValueTextBoxHolder.BackColor = System.Drawing.Color.Transparent;
            pnlValueTextBoxHolder.Controls.Add(txtValue);
            pnlValueTextBoxHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlValueTextBoxHolder.Location = new System.Drawing.Point(34, 0);
            pnlValueTextBoxHolder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlValueTextBoxHolder.Name = "pnlValueTextBoxHolder";
            pnlValueTextBoxHolder.Size = new System.Drawing.Size(193, 37);
            pnlValueTextBoxHolder.TabIndex = 16;
            pnlValueTextBoxHolder.Paint += pnlValueTextBoxHolder_Paint;
            pnlValueTextBoxHolder.Resize += pnlValueTextBoxHolder_Resize;
            // 
            // txtValue
            // 
            txtValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            txtValue.ForeColor = System.Drawing.Color.Black;
            txtValue.Location = new System.Drawing.Point(0, 7);
            txtValue.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txtValue.Name = "txtValue";
            txtValue.Size = new System.Drawing.Size(195, 16);
            txtValue.TabIndex = 6;
            txtValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtValue.TextChanged += txtValue_TextChanged;
            txtValue.Enter += txtValue_Enter;
            txtValue.KeyDown += txtValue_KeyDown;
            txtValue.KeyPress += txtValue_KeyPress;
            txtValue.Leave += txtValue_Leave;
            // 
            // ucCurrencyDropDown
            // 
            ucCurrencyDropDown.AllowEmptyDropDownOpen = false;
            ucCurrencyDropDown.AllowSingleItemDrop = false;
            ucCurrencyDropDown.BorderStyle = CustomControls.swBorderStyle.None;
            ucCurrencyDropDown.DisplayMember = null;
            ucCurrencyDropDown.Dock = System.Windows.Forms.DockStyle.Right;
            ucCurrencyDropDown.DropDownOpen = false;
            ucCurrencyDropDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCurrencyDropDown.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            ucCurrencyDropDown.HasSubItems = false;
            ucCurrencyDropDown.HighlightSelectedItem = true;
            ucCurrencyDropDown.IsError = false;
            ucCurrencyDropDown.IsSelected = false;
            ucCurrencyDropDown.Location = new System.Drawing.Point(227, 0);
            ucCurrencyDropDown.Margin = new System.Windows.Forms.Padding(0);
            ucCurrencyDropDown.Name = "ucCurrencyDropDown";
            ucCurrencyDropDown.Renderer = null;
            ucCurrencyDropDown.SelectedItem = null;
            ucCurrencyDropDown.Size = new System.Drawing.Size(47, 37);
            ucCurrencyDropDown.StyleOption = Theming.ThemeStyleOption.StyleOptionFour;
            ucCurrencyDropDown.TabIndex = 17;
            ucCurrencyDropDown.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCurrencyDropDown.UseVisualStyleBackColor = false;
            ucCurrencyDropDown.SelectedItemChanged += ucCurrencyDropDown_SelectedItemChanged;
            // 
            // pnlPlusMinus
            // 
            pnlPlusMinus.Controls.Add(lblIncrement);
            pnlPlusMinus.Controls.Add(lblDecrement);
            pnlPlusMinus.Dock = System.Windows.Forms.DockStyle.Right;
            pnlPlusMinus.Location = new System.Drawing.Point(274, 0);
            pnlPlusMinus.Margin = new System.Windows.Forms.Padding(0);
            pnlPlusMinus.Name = "pnlPlusMinus";
            pnlPlusMinus.Padding = new System.Windows.Forms.Padding(1);
            pnlPlusMinus.Size = new System.Drawing.Size(20, 37);
            pnlPlusMinus.TabIndex = 15;
            pnlPlusMinus.SizeChanged += pnlPlusMinus_SizeChanged;
            // 
            // lblIncrement
            // 
            lblIncrement.BackColor = System.Drawing.Color.Transparent;
            lblIncrement.Dock = System.Windows.Forms.DockStyle.Top;
            lblIncrement.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblIncrement.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            lblIncrement.Location = new System.Drawing.Point(1, 1);
            lblIncrement.Margin = new System.Windows.Forms.Padding(0);
            lblIncrement.Name = "lblIncrement";
            lblIncrement.Size = new System.Drawing.Size(18, 18);
            lblIncrement.TabIndex = 14;
            lblIncrement.Tag = "+";
            lblIncrement.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblIncrement.Paint += lblIncrementDecrement_Paint;
            lblIncrement.MouseDown += lblIncrement_MouseDown;
            lblIncrement.MouseLeave += lblIncrementDecrement_MouseLeave;
            lblIncrement.MouseMove += lblIncrementDecrement_MouseMove;
            // 
            // lblDecrement
            // 
            lblDecrement.BackColor = System.Drawing.Color.Transparent;
            lblDecrement.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblDecrement.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblDecrement.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            lblDecrement.Location = new System.Drawing.Point(1, 18);
            lblDecrement.Margin = new System.Windows.Forms.Padding(0);
            lblDecrement.Name = "lblDecrement";
            lblDecrement.Size = new System.Drawing.Size(18, 18);
            lblDecrement.TabIndex = 15;
            lblDecrement.Tag = "−";
            lblDecrement.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            lblDecrement.Paint += lblIncrementDecrement_Paint;
            lblDecrement.MouseDown += lblDecrement_MouseDown;
            lblDecrement.MouseLeave += lblIncrementDecrement_MouseLeave;
            lblDecrement.MouseMove += lblIncrementDecrement_MouseMove;
            // 
            // lblApproxomate
            // 
            lblApproxomate.Dock = System.Windows.Forms.DockStyle.Left;
            lblApproxomate.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblApproxomate.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblApproxomate.HideInPrivacyMode = false;
            lblApproxomate.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblApproxomate.Location = new System.Drawing.Point(19, 0);
            lblApproxomate.Margin = new System.Windows.Forms.Padding(0);
            lblApproxomate.Name = "lblApproxomate";
            lblApproxomate.PrivacyModeReplacementText = "***";
            lblApproxomate.Size = new System.Drawing.Size(15, 37);
            lblApproxomate.TabIndex = 14;
            lblApproxomate.Tag = "≈";
            lblApproxomate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblApproxomate.WidgetLabelFontSize = 15F;
            lblApproxomate.Paint += lbl_Paint;
            // 
            // NumericValueControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(pnlValueInner);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "NumericValueControl";
            Size = new System.Drawing.Size(309, 37);
            Load += NumericValueControl_Load;
            Paint += NumericValueControl_Paint;
            Resize += NumericValueControl_Resize;
            pnlValueInner.ResumeLayout(false);
            pnlValueTextBoxHolder.ResumeLayout(false);
            pnlValueTextBoxHolder.PerformLayout();
            pnlPlusMinus.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private CustomControls.swLabel lblValueWidget;
        private System.Windows.Forms.Label lblAcceptValueButton;
        private System.Windows.Forms.Panel pnlValueInner;
        private System.Windows.Forms.TextBox txtValue;
        private CustomControls.swLabel lblApproxomate;
        private System.Windows.Forms.Panel pnlValueTextBoxHolder;
        private System.Windows.Forms.Panel pnlPlusMinus;
        private System.Windows.Forms.Label lblIncrement;
        private System.Windows.Forms.Label lblDecrement;
        private CustomControls.swDropDownMenu ucCurrencyDropDown;
    }
}
