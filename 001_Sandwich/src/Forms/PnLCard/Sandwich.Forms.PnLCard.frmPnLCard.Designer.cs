using Sandwich.CustomControls;
using Sandwich.Properties;
using Sandwich.Theming;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.Forms.PnLCard
{
    public partial class frmPnLCard
    {        
        private IContainer components = null;
        private swButton btnCopy;
        private swButton btnSave;
        private Panel pnlPnLCard;
        private Panel pnlSelection;
        private swLabel swLabel1;
        private swToggle tglColor;
        private Panel pnlCardToPaint;
        private swButton btnDown;
        private swButton btnUp;
        private Panel panel3;
        private PictureBox pictureBox3;
        private Panel panel2;
        private PictureBox pictureBox2;
        private Panel panel1;
        private PictureBox pictureBox1;
        private ucPnlCard ucPnlCard1;
        private swRoundPictureBox pbxIcon;
        private swRoundPictureBox swRoundPictureBox1;
        private swToggle swToggle1;
        private swLabel swLabel3;
        private swLabel swLabel2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPnLCard));
            btnCopy = new swButton();
            btnSave = new swButton();
            pnlPnLCard = new Panel();
            swLabel3 = new swLabel();
            swLabel2 = new swLabel();
            swToggle1 = new swToggle();
            pnlCardToPaint = new Panel();
            ucPnlCard1 = new ucPnlCard();
            swRoundPictureBox1 = new swRoundPictureBox();
            pbxIcon = new swRoundPictureBox();
            pnlSelection = new Panel();
            btnDown = new swButton();
            panel3 = new Panel();
            pictureBox3 = new PictureBox();
            panel2 = new Panel();
            pictureBox2 = new PictureBox();
            panel1 = new Panel();
            pictureBox1 = new PictureBox();
            btnUp = new swButton();
            pnlPnLCard.SuspendLayout();
            pnlCardToPaint.SuspendLayout();
            ((ISupportInitialize)swRoundPictureBox1).BeginInit();
            ((ISupportInitialize)pbxIcon).BeginInit();
            pnlSelection.SuspendLayout();
            panel3.SuspendLayout();
            ((ISupportInitialize)pictureBox3).BeginInit();
            panel2.SuspendLayout();
            ((ISupportInitialize)pictureBox2).BeginInit();
            panel1.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // btnCopy
            // 
            btnCopy.FlatStyle = FlatStyle.Flat;
            btnCopy.Font = new System.Drawing.Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnCopy.FontStyle = FontStyle.Regular;
            btnCopy.Image = Resources.Copy_White;
            btnCopy.ImageDisabled = null;
            btnCopy.Location = new Point(218, 347);
            btnCopy.Name = "btnCopy";
            btnCopy.ShowBorder = true;
            btnCopy.Size = new Size(171, 32);
            btnCopy.Style = ThemeStyleOption.StyleOptionTwo;
            btnCopy.TabIndex = 0;
            btnCopy.Text = "Copy Image";
            btnCopy.UseVisualStyleBackColor = true;
            btnCopy.Click += btnCopy_Click;
            // 
            // btnSave
            // 
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new System.Drawing.Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnSave.FontStyle = FontStyle.Regular;
            btnSave.Image = (Image)resources.GetObject("btnSave.Image");
            btnSave.ImageDisabled = null;
            btnSave.Location = new Point(395, 347);
            btnSave.Name = "btnSave";
            btnSave.ShowBorder = true;
            btnSave.Size = new Size(171, 32);
            btnSave.Style = ThemeStyleOption.StyleOptionTwo;
            btnSave.TabIndex = 1;
            btnSave.Text = "Save";
            btnSave.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // pnlPnLCard
            // 
            pnlPnLCard.Controls.Add(swLabel3);
            pnlPnLCard.Controls.Add(swLabel2);
            pnlPnLCard.Controls.Add(swToggle1);
            pnlPnLCard.Controls.Add(pnlCardToPaint);
            pnlPnLCard.Controls.Add(btnSave);
            pnlPnLCard.Controls.Add(swRoundPictureBox1);
            pnlPnLCard.Controls.Add(btnCopy);
            pnlPnLCard.Controls.Add(pbxIcon);
            pnlPnLCard.Dock = DockStyle.Fill;
            pnlPnLCard.Location = new Point(0, 0);
            pnlPnLCard.Name = "pnlPnLCard";
            pnlPnLCard.Padding = new Padding(40);
            pnlPnLCard.Size = new Size(606, 399);
            pnlPnLCard.TabIndex = 2;
            pnlPnLCard.Paint += pnlPnLCard_Paint;
            // 
            // swLabel3
            // 
            swLabel3.FontWeighting = swLabel.FontWeight.Semibold;
            swLabel3.HideInPrivacyMode = false;
            swLabel3.LabelType = swLabel.Type.PlainText;
            swLabel3.Location = new Point(40, 303);
            swLabel3.Name = "swLabel3";
            swLabel3.PrivacyModeReplacementText = "***";
            swLabel3.Size = new Size(98, 32);
            swLabel3.TabIndex = 12;
            swLabel3.Text = "Show PnL";
            swLabel3.TextAlign = ContentAlignment.MiddleLeft;
            swLabel3.WidgetLabelFontSize = 15F;
            // 
            // swLabel2
            // 
            swLabel2.FontWeighting = swLabel.FontWeight.Semibold;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = swLabel.Type.PlainText;
            swLabel2.Location = new Point(40, 347);
            swLabel2.Name = "swLabel2";
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new Size(45, 32);
            swLabel2.TabIndex = 11;
            swLabel2.Text = "Share";
            swLabel2.TextAlign = ContentAlignment.MiddleLeft;
            swLabel2.WidgetLabelFontSize = 15F;
            // 
            // swToggle1
            // 
            swToggle1.Alignment = ContentAlignment.MiddleRight;
            swToggle1.Checked = false;
            swToggle1.Location = new Point(489, 303);
            swToggle1.Name = "swToggle1";
            swToggle1.Size = new Size(77, 32);
            swToggle1.TabIndex = 10;
            swToggle1.Text = null;
            swToggle1.CheckedChanged += swToggle1_CheckedChanged;
            // 
            // pnlCardToPaint
            // 
            pnlCardToPaint.Controls.Add(ucPnlCard1);
            pnlCardToPaint.Dock = DockStyle.Top;
            pnlCardToPaint.Location = new Point(40, 40);
            pnlCardToPaint.Name = "pnlCardToPaint";
            pnlCardToPaint.Size = new Size(526, 247);
            pnlCardToPaint.TabIndex = 0;
            // 
            // ucPnlCard1
            // 
            ucPnlCard1.BackColor = Color.FromArgb(11, 24, 26);
            ucPnlCard1.Dock = DockStyle.Top;
            ucPnlCard1.Image = null;
            ucPnlCard1.Location = new Point(0, 0);
            ucPnlCard1.Name = "ucPnlCard1";
            ucPnlCard1.ShowUPnL = false;
            ucPnlCard1.Size = new Size(526, 247);
            ucPnlCard1.TabIndex = 0;
            ucPnlCard1.Watermark = (Image)resources.GetObject("ucPnlCard1.Watermark");
            // 
            // swRoundPictureBox1
            // 
            swRoundPictureBox1.Image = Resources.telegram_32x32;
            swRoundPictureBox1.Location = new Point(106, 347);
            swRoundPictureBox1.Name = "swRoundPictureBox1";
            swRoundPictureBox1.Size = new Size(32, 32);
            swRoundPictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            swRoundPictureBox1.TabIndex = 9;
            swRoundPictureBox1.TabStop = false;
            swRoundPictureBox1.Click += swRoundPictureBox1_Click;
            // 
            // pbxIcon
            // 
            pbxIcon.Location = new Point(162, 347);
            pbxIcon.Name = "pbxIcon";
            pbxIcon.Size = new Size(32, 32);
            pbxIcon.SizeMode = PictureBoxSizeMode.Zoom;
            pbxIcon.TabIndex = 8;
            pbxIcon.TabStop = false;
            pbxIcon.Click += pbxIcon_Click;
            // 
            // pnlSelection
            // 
            pnlSelection.Controls.Add(btnDown);
            pnlSelection.Controls.Add(panel3);
            pnlSelection.Controls.Add(panel2);
            pnlSelection.Controls.Add(panel1);
            pnlSelection.Controls.Add(btnUp);
            pnlSelection.Dock = DockStyle.Right;
            pnlSelection.Location = new Point(606, 0);
            pnlSelection.Name = "pnlSelection";
            pnlSelection.Padding = new Padding(20);
            pnlSelection.Size = new Size(200, 399);
            pnlSelection.TabIndex = 3;
            // 
            // btnDown
            // 
            btnDown.Dock = DockStyle.Top;
            btnDown.FlatStyle = FlatStyle.Flat;
            btnDown.Font = new System.Drawing.Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnDown.FontStyle = FontStyle.Regular;
            btnDown.Image = null;
            btnDown.ImageDisabled = null;
            btnDown.Location = new Point(20, 347);
            btnDown.Margin = new Padding(10);
            btnDown.Name = "btnDown";
            btnDown.ShowBorder = false;
            btnDown.Size = new Size(160, 32);
            btnDown.Style = ThemeStyleOption.StyleOptionThree;
            btnDown.TabIndex = 1;
            btnDown.UseVisualStyleBackColor = true;
            btnDown.Paint += btnDown_Paint;
            btnDown.Click += btnDown_Click;
            // 
            // panel3
            // 
            panel3.Controls.Add(pictureBox3);
            panel3.Dock = DockStyle.Top;
            panel3.Location = new Point(20, 247);
            panel3.Margin = new Padding(10);
            panel3.Name = "panel3";
            panel3.Padding = new Padding(0, 5, 0, 10);
            panel3.Size = new Size(160, 100);
            panel3.TabIndex = 3;
            panel3.Tag = "3";
            // 
            // pictureBox3
            // 
            pictureBox3.Dock = DockStyle.Fill;
            pictureBox3.Image = Resources.pepe3;
            pictureBox3.Location = new Point(0, 5);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(160, 85);
            pictureBox3.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox3.TabIndex = 1;
            pictureBox3.TabStop = false;
            pictureBox3.Tag = "3";
            pictureBox3.Click += OnSelectionClick;
            pictureBox3.Paint += OnPaintForBorder;
            // 
            // panel2
            // 
            panel2.Controls.Add(pictureBox2);
            panel2.Dock = DockStyle.Top;
            panel2.Location = new Point(20, 152);
            panel2.Margin = new Padding(10);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(0, 5, 0, 5);
            panel2.Size = new Size(160, 95);
            panel2.TabIndex = 3;
            panel2.Tag = "2";
            // 
            // pictureBox2
            // 
            pictureBox2.Dock = DockStyle.Fill;
            pictureBox2.Image = Resources.pepe2;
            pictureBox2.Location = new Point(0, 5);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(160, 85);
            pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox2.TabIndex = 1;
            pictureBox2.TabStop = false;
            pictureBox2.Tag = "2";
            pictureBox2.Click += OnSelectionClick;
            pictureBox2.Paint += OnPaintForBorder;
            // 
            // panel1
            // 
            panel1.Controls.Add(pictureBox1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(20, 52);
            panel1.Margin = new Padding(10);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(0, 10, 0, 5);
            panel1.Size = new Size(160, 100);
            panel1.TabIndex = 2;
            panel1.Tag = "1";
            // 
            // pictureBox1
            // 
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.Image = Resources.pepe1;
            pictureBox1.Location = new Point(0, 10);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(160, 85);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            pictureBox1.Tag = "1";
            pictureBox1.Click += OnSelectionClick;
            pictureBox1.Paint += OnPaintForBorder;
            // 
            // btnUp
            // 
            btnUp.Dock = DockStyle.Top;
            btnUp.FlatStyle = FlatStyle.Flat;
            btnUp.Font = new System.Drawing.Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnUp.FontStyle = FontStyle.Regular;
            btnUp.Image = null;
            btnUp.ImageDisabled = null;
            btnUp.Location = new Point(20, 20);
            btnUp.Margin = new Padding(10);
            btnUp.Name = "btnUp";
            btnUp.ShowBorder = false;
            btnUp.Size = new Size(160, 32);
            btnUp.Style = ThemeStyleOption.StyleOptionThree;
            btnUp.TabIndex = 0;
            btnUp.UseVisualStyleBackColor = true;
            btnUp.Paint += btnUp_Paint;
            btnUp.Click += btnUp_Click;
            // 
            // frmPnLCard
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(806, 399);
            Controls.Add(pnlPnLCard);
            Controls.Add(pnlSelection);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmPnLCard";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Sandwich PnL Card";
            Load += frmPnLCard_Load;
            pnlPnLCard.ResumeLayout(false);
            pnlCardToPaint.ResumeLayout(false);
            ((ISupportInitialize)swRoundPictureBox1).EndInit();
            ((ISupportInitialize)pbxIcon).EndInit();
            pnlSelection.ResumeLayout(false);
            panel3.ResumeLayout(false);
            ((ISupportInitialize)pictureBox3).EndInit();
            panel2.ResumeLayout(false);
            ((ISupportInitialize)pictureBox2).EndInit();
            panel1.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
    }
}
