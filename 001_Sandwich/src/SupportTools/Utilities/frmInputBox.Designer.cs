using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.SupportTools.Utilities
{
    public class frmInputBox : Form
    {
        private IContainer components = null;
        private swLabel lblTitle;
        private swTextBox ucTxtInputValue;
        private swFormFooter ucFormFooter1;

        public string Title
        {
            get
            {
                return this.lblTitle.Text;
            }

            set
            {
                this.lblTitle.Text = value;
            }
        }

        public string TextBoxIcon
        {
            get
            {
                return this.ucTxtInputValue.Icon;
            }

            set
            {
                this.ucTxtInputValue.Icon = value;
            }
        }

        public bool ShowTextBoxIcon
        {
            get
            {
                return this.ucTxtInputValue.ShowIcon;
            }

            set
            {
                this.ucTxtInputValue.ShowIcon = value;
            }
        }

        public string PlaceHolderText
        {
            get
            {
                return this.ucTxtInputValue.PlaceHolderText;
            }

            set
            {
                this.ucTxtInputValue.PlaceHolderText = value;
            }
        }

        public string AcceptButtonText
        {
            get
            {
                return this.ucFormFooter1.AcceptButtonText;
            }

            set
            {
                this.ucFormFooter1.AcceptButtonText = value;
            }
        }

        public string CancelButtonText
        {
            get
            {
                return this.ucFormFooter1.CancelButtonText;
            }

            set
            {
                this.ucFormFooter1.CancelButtonText = value;
            }
        }

        public string Value
        {
            get
            {
                return this.ucTxtInputValue.Text;
            }

            set
            {
                this.ucTxtInputValue.Text = value;
            }
        }

        public frmInputBox()
        {
            this.InitializeComponent();

            this.SetThemeColors();
        }

        private void SetThemeColors()
        {
            this.BackColor = ThemeColors.FRM_BackColor;
        }

        private async void btnProceed_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetInputValue();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(this.btnProceed_Click));
                }
                catch (Exception) { }
            }
        }

        private async void frmInputBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == (char)Keys.Enter)
                {
                    this.SetInputValue();
                }

                if (e.KeyChar == (char)Keys.Escape)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(this.frmInputBox_KeyPress));
                }
                catch (Exception) { }
            }
        }

        private void SetInputValue()
        {
            if (string.IsNullOrEmpty(this.ucTxtInputValue.Text))
            {
                this.ucTxtInputValue.IsError = true;
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        private async void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(this.btnClose_Click));
                }
                catch (Exception) { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmInputBox));
            this.ucFormFooter1 = new swFormFooter();
            this.ucTxtInputValue = new swTextBox();
            this.lblTitle = new swLabel();
            this.SuspendLayout();
            //
            // ucFormFooter1
            //
            this.ucFormFooter1.AcceptButtonEnabled = true;
            this.ucFormFooter1.AcceptButtonText = "Accept";
            this.ucFormFooter1.BackColor = Color.White;
            this.ucFormFooter1.CancelButtonEnabled = true;
            this.ucFormFooter1.CancelButtonText = "Cancel";
            this.ucFormFooter1.Dock = DockStyle.Bottom;
            this.ucFormFooter1.Location = new Point(0, 125);
            this.ucFormFooter1.Name = "ucFormFooter1";
            this.ucFormFooter1.Padding = new Padding(0, 1, 0, 0);
            this.ucFormFooter1.ShowSideBorders = false;
            this.ucFormFooter1.ShowTopBorder = true;
            this.ucFormFooter1.Size = new Size(313, 45);
            this.ucFormFooter1.TabIndex = 2;
            this.ucFormFooter1.Accept += this.btnProceed_Click;
            this.ucFormFooter1.Cancel += this.btnClose_Click;
            //
            // ucTxtInputValue
            //
            this.ucTxtInputValue.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ucTxtInputValue.Icon = "🏷";
            this.ucTxtInputValue.IsError = false;
            this.ucTxtInputValue.BorderStyle = swBorderStyle.UnderLine;
            this.ucTxtInputValue.Location = new Point(32, 53);
            this.ucTxtInputValue.Margin = new Padding(4, 3, 4, 3);
            this.ucTxtInputValue.MultiLine = false;
            this.ucTxtInputValue.Name = "ucTxtInputValue";
            this.ucTxtInputValue.Padding = new Padding(31, 19, 7, 3);
            this.ucTxtInputValue.PlaceHolderText = "Placeholder Text";
            this.ucTxtInputValue.ShowIcon = true;
            this.ucTxtInputValue.ShowPlaceHolderText = true;
            this.ucTxtInputValue.ShowTextAbove = true;
            this.ucTxtInputValue.ShowTextWhenDisabled = false;
            this.ucTxtInputValue.Size = new Size(250, 38);
            this.ucTxtInputValue.TabIndex = 1;
            this.ucTxtInputValue.TextAlignment = HorizontalAlignment.Left;
            this.ucTxtInputValue.UsePasswordChar = false;
            this.ucTxtInputValue.KeyPress += this.frmInputBox_KeyPress;
            //
            // lblTitle
            //
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.FontWeighting = swLabel.FontWeight.Default;
            this.lblTitle.LabelType = swLabel.Type.Heading;
            this.lblTitle.Location = new Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(313, 35);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Title";
            this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            //
            // frmInputBox
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(313, 170);
            this.Controls.Add(this.ucFormFooter1);
            this.Controls.Add(this.ucTxtInputValue);
            this.Controls.Add(this.lblTitle);
            this.ForeColor = Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(75)))), ((int)(((byte)(133)))));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInputBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Sandwich";
            this.KeyPress += this.frmInputBox_KeyPress;
            this.ResumeLayout(false);
        }
    }
}
