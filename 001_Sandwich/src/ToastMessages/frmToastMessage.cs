/*
 * Shows a single toast as a borderless, topmost tool window. It paints a tinted panel with an
 * icon, a title built from the toast type, the wrapped message, and close and settings glyphs. One
 * timer runs a three-phase state machine: Show slides the window sideways while fading it in, Wait
 * holds for a delay that depends on the type, and Close fades and slides it out before closing the
 * form. The wait repeats while the shared ToastManager hover flag is set. Because StartPosition is
 * Manual, callers set the location and then call ShowToast.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.UserInterface;
using Sandwich.Forms;
using Sandwich.Forms.ToastNotifications;
using Sandwich.PortfolioManager.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Theming = Sandwich.Theming;
using Properties = Sandwich.Properties;
using Credentials = MITEVEX.Engine.Credentials;
using ToastNotifications = Sandwich.Forms.ToastNotifications;

namespace ToastMessages
{
    public class frmToastMessage : Form
    {
        /// <summary>
        /// Current phase, read by timer1_Tick. Only ShowToast, WaitForToast and CloseToast set it.
        /// </summary>
        private ToastAction _toastAction;
        /// <summary>
        /// Stays false during the fade-in and fade-out, so clicks during animation do nothing. It
        /// becomes true only once WaitForToast runs.
        /// </summary>
        private bool _allowClick = false;
        private string _message;
        private string _title;
        private Image _image;
        /// <summary>
        /// This toast's own hover state, so that closing clears the shared flag only if this toast
        /// set it.
        /// </summary>
        private bool _mouseEnter;
        /// <summary>
        /// Set only by the constructor that takes an action. While it is null, clicks on the toast
        /// body are ignored.
        /// </summary>
        private System.Action _manageAction;
        /// <summary>
        /// Assigned when the settings glyph is clicked. TryCloseToast keeps waiting whenever it is
        /// non-null.
        /// </summary>
        private frmUserSettings _frmUserSettings;

        private Image _settingsImage = Theming.ThemeIcons.ChangeColor(Properties.Resources.Gear_Black_14, Color.Gray);
        private Image _closeImage = Theming.ThemeIcons.ChangeColor(Properties.Resources.Cancel_Green_12, Color.Gray);

        private Rectangle _titleRect;
        private Rectangle _messageRect;
        private Rectangle _closeRect;
        private Rectangle _closeImageRect;
        private Rectangle _imageRect;
        private Rectangle _manageRect;
        private Rectangle _settingsRect;
        private Rectangle _settingsImageRect;

        /// <summary>
        /// Height of the title strip, which is also the width of the square close button.
        /// SetRectangles derives the whole layout from it.
        /// </summary>
        private int _titleHeight = 35;
        private Color _backColor = Color.White;
        /// <summary>
        /// Wait time in milliseconds for the Wait phase. SetToastType overwrites it for each type.
        /// </summary>
        private int _destructTime = 2000;

        public ToastType Type { get; private set; }
        public string Message { get { return _message; } }

        private const int WS_EX_TOPMOST = 0x00000008;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x80;  // Turn on WS_EX_TOOLWINDOW style bit
                // Combined with ShowWithoutActivation, this keeps the toast above other windows
                // without taking focus away from them.
                cp.ExStyle |= WS_EX_TOPMOST;
                return cp;
            }
        }

        protected override bool ShowWithoutActivation { get { return true; } }
        public int DisplayIndex { get; set; } = 1;

        /// <summary>
        /// Opacity starts at 0 so that the first Show is invisible until the fade-in.
        /// SetToastType(Info) runs before SetRectangles so that _image is set when the layout reads
        /// its size. The form size comes from InitializeComponent.
        /// </summary>
        public frmToastMessage(string message)
        {
            InitializeComponent();

            DoubleBuffered = true;
            Opacity = 0;
            SetToastType(ToastType.Info);
            StartPosition = FormStartPosition.Manual;
            base.ShowInTaskbar = false;

            _message = message;
            SetRectangles();
        }

        /// <summary>
        /// Runs after the base constructor, so the colour, icon, delay and title it sets replace
        /// the Info defaults.
        /// </summary>
        public frmToastMessage(string message, ToastType type) : this(message)
        {
            SetToastType(type);
        }

        public frmToastMessage(string message, ToastType type, int destructTime) : this(message, type)
        {
            // Assigned after the constructor chain, so it overrides the delay that SetToastType
            // chose for the type.
            _destructTime = destructTime;
        }

        public frmToastMessage(string message, ToastType type, System.Action manageAction) : this(message, type)
        {
            _manageAction = manageAction;
        }

        /// <summary>
        /// Type values not listed in the switch keep the previous tint, icon and delay. The form's
        /// own BackColor is always the same dark colour; the type colour only tints the gradient
        /// drawn in Toast_Paint.
        /// </summary>
        private void SetToastType(ToastType type)
        {
            switch (type)
            {
                case ToastType.Success:
                    _backColor = Color.FromArgb(37, 86, 95);
                    _image = Properties.Resources.ToastSuccess;
                    _destructTime = 2000;
                    break;

                case ToastType.Error:
                    _backColor = Color.Red;
                    _image = Properties.Resources.ToastError;
                    _destructTime = 5000;
                    break;

                case ToastType.Info:
                    _backColor = Color.Gray;
                    _image = Properties.Resources.ToastInfo;
                    _destructTime = 2000;
                    break;

                case ToastType.Warning:
                    _backColor = Color.DarkOrange;
                    _image = Properties.Resources.ToastWarning;
                    _destructTime = 5000;
                    break;

                case ToastType.Simple:
                    _backColor = Color.Gray;
                    _image = Properties.Resources.ToastInfo;
                    _destructTime = 1000;
                    break;

                case ToastType.Update:
                    _backColor = Color.Magenta;
                    _image = Properties.Resources.ToastSuccess;
                    _destructTime = 5000;
                    break;
            }

            BackColor = Color.FromArgb(25, 27, 39);
            _title = "[:] " + Utils.SeparateStringOnCapitalLetters(type.ToString());
            Type = type;
        }

        /// <summary>
        /// With the 360x80 size, the close area spans x 325 to 360 and the settings area spans x
        /// 305 to 325. The icon sits at x 10, centred vertically. The message area starts at y 35
        /// and is 80 - 36 = 44 pixels high.
        /// </summary>
        private void SetRectangles()
        {
            _closeRect = new Rectangle(Width - _titleHeight, 0, _titleHeight, _titleHeight);
            _closeImageRect = new Rectangle(_closeRect.Left + (_closeRect.Width - _closeImage.Width) / 2,
                (_closeRect.Height - _closeImage.Height) / 2, _closeImage.Width, _closeImage.Height);

            _settingsRect = new Rectangle(_closeRect.Left - 20, 0, 20, _titleHeight);
            _settingsImageRect = new Rectangle(_settingsRect.Left + (_settingsRect.Width - _settingsImage.Width) / 2,
                (_settingsRect.Height - _settingsImage.Height) / 2, _settingsImage.Width, _settingsImage.Height);


            _imageRect = new Rectangle(10, (Height - _image.Height) / 2, _image.Width, _image.Height);

            _titleRect = new Rectangle(_imageRect.Right + 10, 0, Width - (_image.Width + _closeRect.Width + _settingsRect.Width + 21), _titleHeight);
            _messageRect = new Rectangle(_imageRect.Right + 10, _titleHeight, Width - _image.Width - 21, Height - (_titleHeight + 1));
            _manageRect = new Rectangle(_messageRect.Right - 120, _messageRect.Top, 120, _messageRect.Height);
        }

        /// <summary>
        /// Show runs before the timer starts. Each 16 ms tick adds 0.2 opacity, so the fade-in
        /// needs at least five ticks.
        /// </summary>
        public void ShowToast()
        {
            Show();
            _allowClick = false;
            _toastAction = ToastAction.Show;
            timer1.Interval = 16;
            timer1.Start();
        }

        /// <summary>
        /// Does not start the timer; it relies on the timer already running from ShowToast.
        /// Resetting the interval to 16 cuts any long wait short, so the fade-out begins on the
        /// next tick.
        /// </summary>
        public void CloseToast()
        {
            _allowClick = false;
            _toastAction = ToastAction.Close;
            timer1.Interval = 16;
        }

        /// <summary>
        /// In right corners the toast moves 3 px left per tick until its right edge plus a 10 px
        /// margin fits inside the screen and the opacity has reached 1. For example, with a screen
        /// at X 0 and a working width of 1920, it stops once Location.X is 1550 or less. Left
        /// corners mirror this. Any other position goes straight to Wait without moving or fading.
        /// </summary>
        private void HandleShowTimer()
        {
            var screen = Screen.FromControl(this);

            if (UserSettings.Instance.ToastPosition == ToastNotifications.ToastPosition.BottomRight || 
                UserSettings.Instance.ToastPosition == ToastNotifications.ToastPosition.TopRight)
            {
                // Right corners
                if (Location.X + Width + 10 > screen.Bounds.X + screen.WorkingArea.Width || Opacity < 1)
                {
                    Left = Left - 3;
                    Opacity += 0.2;
                }
                else
                {
                    WaitForToast();
                }
            }
            else if (UserSettings.Instance.ToastPosition == ToastNotifications.ToastPosition.BottomLeft ||
                UserSettings.Instance.ToastPosition == ToastNotifications.ToastPosition.TopLeft)
            {
                // Left corners
                if (Location.X - 10 < screen.Bounds.X || Opacity < 1)
                {
                    Left = Left + 3;
                    Opacity += 0.2;
                }
                else
                {
                    WaitForToast();
                }
            }
            else
            {
                WaitForToast();
            }
        }

        /// <summary>
        /// The next tick arrives after _destructTime, and that tick calls TryCloseToast.
        /// </summary>
        private void WaitForToast()
        {
            _allowClick = true;
            _toastAction = ToastAction.Wait;
            timer1.Interval = _destructTime;
        }

        /// <summary>
        /// While the pointer is over any toast, or a settings form has been assigned, the wait
        /// restarts for another full delay instead of closing.
        /// </summary>
        private void TryCloseToast()
        {
            if (ToastManager.Instance.MouseEnter)
            {
                WaitForToast();
                return;
            }

            if (_frmUserSettings != null)
            {
                WaitForToast();
                return;
            }

            CloseToast();
        }

        /// <summary>
        /// Removes 0.2 opacity per tick, about five ticks in all, while sliding 3 px left in right
        /// corners and right otherwise. Close runs once opacity reaches 0.
        /// </summary>
        private void HandleCloseTimer()
        {
            if (Opacity > 0)
            {
                Opacity -= 0.2;

                if (UserSettings.Instance.ToastPosition == ToastNotifications.ToastPosition.BottomRight ||
                    UserSettings.Instance.ToastPosition == ToastNotifications.ToastPosition.TopRight)
                    Left -= 3;
                else
                    Left += 3;
            }
            else
            {
                // A toast closed under the mouse gets no leave event, so the shared flag is cleared here.
                if (_mouseEnter)
                {
                    _mouseEnter = false;
                    ToastManager.Instance.MouseEnter = false;
                }
                Close();
            }
        }

        /// <summary>
        /// Exceptions are logged here instead of being thrown out of the timer callback.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                switch (_toastAction)
                {
                    case ToastAction.Show:
                        HandleShowTimer();
                        break;

                    case ToastAction.Wait:
                        TryCloseToast();
                        break;

                    case ToastAction.Close:
                        HandleCloseTimer();
                        break;
                }
            }
            catch(Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(timer1_Tick));
            }
        }

        /// <summary>
        /// Hit tests use the cursor position at click time, converted to client coordinates. The
        /// close glyph wins over the settings glyph. Clicks elsewhere run the manage action, if
        /// any, and then close the toast.
        /// </summary>
        private void Toast_Click(object sender, EventArgs e)
        {
            try
            {
                if (!_allowClick)
                    return;

                if (_closeRect.Contains(PointToClient(Cursor.Position)))
                {
                    CloseToast();
                    return;
                }
                else if (_settingsRect.Contains(PointToClient(Cursor.Position)))
                {
                    using (_frmUserSettings = new frmUserSettings(Credentials.CredentialsManager.Instance.SignedInUser, UserSettingsView.ToastNotifications))
                    {
                        // The settings dialog is modal. Any result except Abort closes the toast
                        // once the dialog returns.
                        if (_frmUserSettings.ShowDialog() != DialogResult.Abort)
                        {
                            CloseToast();
                        }
                    }
                    return;
                }

                if (_manageAction == null)
                    return;

                _manageAction.Invoke();
                CloseToast();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Toast_Click));
            }
        }

        /// <summary>
        /// Fills the left two-thirds of the form (240 of 360 pixels) with a horizontal gradient. It
        /// runs from the type colour at alpha 50 to the form's dark back colour.
        /// </summary>
        private void Toast_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;

                Color c = Color.FromArgb(50, _backColor);
                Rectangle _leftRect = new Rectangle(0, 0, Width / 3 * 2, Height);

                LinearGradientBrush backGroundColorBrush = new LinearGradientBrush(_leftRect, c, this.BackColor, 0f);

                g.FillRectangle(backGroundColorBrush, _leftRect);
                g.DrawImage(_image, _imageRect);


                TextRenderer.DrawText(g, _title, new Font("Segoe UI Semibold", 9.5f),
                            _titleRect, Color.White, TextFormatFlags.VerticalCenter);



                // Long messages wrap and end with an ellipsis once the 44 pixel high message area
                // is full.
                TextRenderer.DrawText(g, _message, new Font("Segoe UI", 9.5f, FontStyle.Regular), 
                    _messageRect, Color.Gainsboro, TextFormatFlags.EndEllipsis | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);

                g.DrawImage(_closeImage, _closeImageRect);
                g.DrawImage(_settingsImage, _settingsImageRect);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Toast_Paint));
            }
        }

        /// <summary>
        /// Sets the shared flag so that hovering any toast holds every toast that is waiting in
        /// TryCloseToast.
        /// </summary>
        private void Toast_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                _mouseEnter = true;
                ToastManager.Instance.MouseEnter = true;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Toast_MouseEnter));
            }
        }

        /// <summary>
        /// Clears both flags. HandleCloseTimer repeats this step for a toast that closes while
        /// under the pointer.
        /// </summary>
        private void Toast_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                _mouseEnter = false;
                ToastManager.Instance.MouseEnter = false;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Toast_MouseLeave));
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// components owns timer1, so disposing it also stops and disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The timer is created inside components so that Dispose cleans it up. The Click, Paint
        /// and mouse handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            timer1 = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // timer1
            // 
            timer1.Interval = 16;
            timer1.Tick += timer1_Tick;
            // 
            // frmToastMessage
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(360, 80);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmToastMessage";
            Text = "frmToastMessage";
            Click += Toast_Click;
            Paint += Toast_Paint;
            MouseEnter += Toast_MouseEnter;
            MouseLeave += Toast_MouseLeave;
            ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timer1;
    }
}
