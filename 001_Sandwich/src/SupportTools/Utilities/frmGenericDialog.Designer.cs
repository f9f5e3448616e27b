using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.SupportTools.Utilities
{
    public class frmGenericDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private swLabel lblTitle;
        private Panel pnlContent;
        private swFormFooter ucFormFooter1;
        private Panel pnlFooter;
        private swButton btnSave;
        private swButton btnCancel;

        public frmGenericDialog(bool showCancelButton = true)
        {
            this.InitializeComponent();

            this.ucFormFooter1.CancelButtonEnabled = showCancelButton;

            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await this.SetThemeColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        private async Task SetThemeColors()
        {
            try
            {
                this.BackColor = ThemeColors.FRM_BackColor;
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.SetThemeColors));
            }
        }

        public string Title
        {
            get
            {
                return this.lblTitle.Text;
            }

            set
            {
                this.lblTitle.Text = value;

                this.Text = "Sandwich - " + value;
            }
        }

        private void btnOkay_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void frmGenericDialog_ControlAdded(object sender, ControlEventArgs e)
        {
            e.Control.Parent = this.pnlContent;
        }

        public void EnableOkayButton()
        {
            this.ucFormFooter1.AcceptButtonEnabled = true;
        }

        public void DisableOkayButton()
        {
            this.ucFormFooter1.AcceptButtonEnabled = false;
        }

        private async void frmGenericDialog_Load(object sender, EventArgs e)
        {
            try
            {
                this.CenterToParent();

                await this.SetThemeColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.frmGenericDialog_Load));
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

            ThemeColors.ThemeChanged -= this.ThemeColors_ThemeChanged;

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmGenericDialog));
            this.pnlContent = new Panel();
            this.pnlFooter = new Panel();
            this.btnSave = new swButton();
            this.btnCancel = new swButton();
            this.lblTitle = new swLabel();
            this.ucFormFooter1 = new swFormFooter();
            this.pnlFooter.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlContent
            //
            this.pnlContent.AutoSize = true;
            this.pnlContent.Dock = DockStyle.Fill;
            this.pnlContent.Location = new Point(0, 51);
            this.pnlContent.Margin = new Padding(4, 3, 4, 3);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(522, 172);
            this.pnlContent.TabIndex = 25;
            //
            // pnlFooter
            //
            this.pnlFooter.Controls.Add(this.btnSave);
            this.pnlFooter.Controls.Add(this.btnCancel);
            this.pnlFooter.Dock = DockStyle.Bottom;
            this.pnlFooter.Location = new Point(0, 275);
            this.pnlFooter.Margin = new Padding(4, 3, 4, 3);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new Size(522, 35);
            this.pnlFooter.TabIndex = 0;
            this.pnlFooter.Visible = false;
            //
            // btnSave
            //
            this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSave.FlatAppearance.BorderColor = Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnSave.FlatStyle = FlatStyle.Flat;
            this.btnSave.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnSave.FontStyle = FontStyle.Regular;
            this.btnSave.Image = null;
            this.btnSave.ImageDisabled = null;
            this.btnSave.Location = new Point(310, 5);
            this.btnSave.Margin = new Padding(4, 3, 4, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.ShowBorder = true;
            this.btnSave.Size = new Size(88, 27);
            this.btnSave.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnSave.TabIndex = 17;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnCancel.FontStyle = FontStyle.Regular;
            this.btnCancel.Image = null;
            this.btnCancel.ImageDisabled = null;
            this.btnCancel.Location = new Point(420, 5);
            this.btnCancel.Margin = new Padding(4, 3, 4, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShowBorder = true;
            this.btnCancel.Size = new Size(88, 27);
            this.btnCancel.Style = ThemeStyleOption.StyleOptionOne;
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // lblTitle
            //
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblTitle.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.FontWeighting = swLabel.FontWeight.Default;
            this.lblTitle.LabelType = swLabel.Type.Heading;
            this.lblTitle.Location = new Point(0, 0);
            this.lblTitle.Margin = new Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(522, 51);
            this.lblTitle.TabIndex = 23;
            this.lblTitle.Text = "Title";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            //
            // ucFormFooter1
            //
            this.ucFormFooter1.AcceptButtonEnabled = true;
            this.ucFormFooter1.AcceptButtonText = "Okay";
            this.ucFormFooter1.BackColor = Color.White;
            this.ucFormFooter1.CancelButtonEnabled = true;
            this.ucFormFooter1.CancelButtonText = "Cancel";
            this.ucFormFooter1.Dock = DockStyle.Bottom;
            this.ucFormFooter1.Location = new Point(0, 223);
            this.ucFormFooter1.Margin = new Padding(5, 3, 5, 3);
            this.ucFormFooter1.Name = "ucFormFooter1";
            this.ucFormFooter1.Padding = new Padding(0, 1, 0, 0);
            this.ucFormFooter1.ShowSideBorders = false;
            this.ucFormFooter1.ShowTopBorder = true;
            this.ucFormFooter1.Size = new Size(522, 52);
            this.ucFormFooter1.TabIndex = 26;
            this.ucFormFooter1.Accept += this.btnOkay_Click;
            this.ucFormFooter1.Cancel += this.btnCancel_Click;
            //
            // frmGenericDialog
            //
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.ClientSize = new Size(522, 310);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.ucFormFooter1);
            this.Controls.Add(this.pnlFooter);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGenericDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Sandwich - ";
            this.Load += this.frmGenericDialog_Load;
            this.ControlAdded += this.frmGenericDialog_ControlAdded;
            this.pnlFooter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
