/*
 * Provides a footer bar with an accept button and a cancel button side by side, raising Accept or
 * Cancel when the matching button is clicked. The designer code lays both buttons into a
 * two-column table docked to fill the control. Properties forward text and enabled state to the
 * buttons, and the border properties change the control's padding so the painted lines stay
 * visible around the table. OnPaint draws a one-pixel separator on the top row and, when side
 * borders are on, on the first and last columns. Each handler logs exceptions to the UI logger and
 * swallows any error raised by logging.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.ComponentModel;

namespace Sandwich.CustomControls
{
    public class swFormFooter : UserControl
    {
        private Color _foreColor = ThemeColors.FTR_BuyColor;
        private string _acceptButtonText = "Proceed";
        private string _cancelButtonText = "Cancel";
        private bool _acceptButtonEnabled = true;
        private bool _cancelButtonEnabled = true;
        private bool _showTopBorder = true;
        private bool _showSideBorders = false;

        private IContainer components = null;
        private swButton btnCancel;
        private TableLayoutPanel tableLayoutPanel1;
        private swButton btnProceed;

        public swFormFooter()
        {
            // Must run first because the buttons only exist after InitializeComponent. The
            // 12-point font then replaces the 9-point designer font while keeping its family.
            InitializeComponent();
            Font buttonFont = new Font(btnProceed.Font.FontFamily, 12);
            // Both buttons share one Font instance.
            btnProceed.Font = btnCancel.Font = buttonFont;
        }

        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
            }
        }
        /// <summary>
        /// Stores the text and pushes it to the accept button at once, so the button shows it
        /// without the footer being repainted.
        /// </summary>
        public string AcceptButtonText
        {
            get
            {
                return _acceptButtonText;
            }
            set
            {
                _acceptButtonText = value;
                btnProceed.Text = _acceptButtonText;
            }
        }
        public string CancelButtonText
        {
            get
            {
                return _cancelButtonText;
            }
            set
            {
                _cancelButtonText = value;
                btnCancel.Text = _cancelButtonText;
            }
        }
        /// <summary>
        /// The accept button is also invalidated so it repaints its enabled or disabled look right
        /// away.
        /// </summary>
        public bool AcceptButtonEnabled
        {
            get
            {
                return _acceptButtonEnabled;
            }
            set
            {
                _acceptButtonEnabled = value;
                btnProceed.Enabled = _acceptButtonEnabled;
                btnProceed.Invalidate();
            }
        }
        public bool CancelButtonEnabled
        {
            get
            {
                return _cancelButtonEnabled;
            }
            set
            {
                _cancelButtonEnabled = value;
                btnCancel.Enabled = _cancelButtonEnabled;
            }
        }
        public bool ShowTopBorder
        {
            get { return _showTopBorder; }
            set
            {
                _showTopBorder = value;

                // One pixel of top padding keeps the docked table off row 0, where OnPaint draws
                // the separator. Side borders add one pixel on the left and one on the right. Both
                // setters rebuild the padding from both flags, so setting one keeps the other; with
                // both on it is Padding(1, 1, 1, 0).
                Padding = new Padding(_showSideBorders ? 1 : 0, _showTopBorder ? 1 : 0, _showSideBorders ? 1 : 0, 0);
                Invalidate();
            }
        }

        public bool ShowSideBorders
        {
            get { return _showSideBorders; }
            set
            {
                _showSideBorders = value;

                Padding = new Padding(_showSideBorders ? 1 : 0, _showTopBorder ? 1 : 0, _showSideBorders ? 1 : 0, 0);
                Invalidate();
            }
        }

        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                Graphics g = e.Graphics;

                // The separator goes on row 0, which the one-pixel top padding leaves uncovered by
                // the docked table.
                g.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new Point(0, 0), new Point(this.Width, 0));

                if (_showSideBorders)
                {
                    g.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new Point(0, 0), new Point(0, Height));
                    // Drawn at Width - 1 because a line at Width would fall outside the client
                    // area; the right padding of 1 keeps the table off this column.
                    g.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new Point(Width - 1, 0), new Point(Width - 1, Height));
                }
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Raised with the clicked button as sender, not the footer.
        /// </summary>
        public event System.EventHandler Accept;
        public event System.EventHandler Cancel;

        private async void btnProceed_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Exceptions thrown by subscribers land in the catch below and are logged instead
                // of propagating.
                Accept?.Invoke(sender, e);
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        private async void btnCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cancel?.Invoke(sender, e);
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal runs whether or not components exist, for both disposing and finalizer
            // calls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout puts the accept button in column 0 and the cancel button in column 1,
        /// each taking 50 percent. The initial Padding(0, 1, 0, 0) matches the defaults of a top
        /// border with no side borders.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new swButton();
            tableLayoutPanel1 = new TableLayoutPanel();
            btnProceed = new swButton();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Dock = DockStyle.Fill;
            btnCancel.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnCancel.FontStyle = FontStyle.Regular;
            btnCancel.Image = null;
            btnCancel.ImageDisabled = null;
            btnCancel.Location = new Point(289, 0);
            btnCancel.Margin = new Padding(0);
            btnCancel.Name = "btnCancel";
            btnCancel.ShowBorder = false;
            btnCancel.Size = new Size(290, 120);
            btnCancel.Style = ThemeStyleOption.StyleOptionOne;
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 23F));
            tableLayoutPanel1.Controls.Add(btnProceed, 0, 0);
            tableLayoutPanel1.Controls.Add(btnCancel, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 1);
            tableLayoutPanel1.Margin = new Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(579, 120);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // btnProceed
            // 
            btnProceed.BackColor = Color.FromArgb(37, 86, 95);
            btnProceed.Dock = DockStyle.Fill;
            btnProceed.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btnProceed.FlatAppearance.BorderSize = 0;
            btnProceed.FlatStyle = FlatStyle.Flat;
            btnProceed.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnProceed.FontStyle = FontStyle.Regular;
            btnProceed.Image = null;
            btnProceed.ImageDisabled = null;
            btnProceed.Location = new Point(0, 0);
            btnProceed.Margin = new Padding(0);
            btnProceed.Name = "btnProceed";
            btnProceed.ShowBorder = false;
            btnProceed.Size = new Size(289, 120);
            btnProceed.Style = ThemeStyleOption.StyleOptionTwo;
            btnProceed.TabIndex = 0;
            btnProceed.Text = "Proceed";
            btnProceed.UseVisualStyleBackColor = false;
            btnProceed.Click += btnProceed_Click;
            // 
            // swFormFooter
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(tableLayoutPanel1);
            Margin = new Padding(4, 3, 4, 3);
            Name = "swFormFooter";
            Padding = new Padding(0, 1, 0, 0);
            Size = new Size(579, 121);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
