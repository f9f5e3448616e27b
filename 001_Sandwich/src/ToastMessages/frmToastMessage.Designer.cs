using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.UserInterface;
using MITEVEX.WebService.Models.Enums;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToastMessages
{
    public class frmToastMessage : Form
    {
        private Image _settingsImage = ThemeIcons.ChangeColor(Sandwich.Properties.Resources.Gear_Black_14, Color.Gray);
        private Image _closeImage = ThemeIcons.ChangeColor(Sandwich.Properties.Resources.Cancel_Green_12, Color.Gray);
        private ToastAction _toastAction;
        private bool _allowClick;

        private int _titleHeight = 35;

        private Color _backColor = Color.White;

        private string _message;
        private string _title;
        private Image _image;

        private bool _mouseEnter;
        private readonly Action _manageAction;

        private int _destructTime = 2000;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;

        public ToastType Type { get; private set; }

        public int DisplayIndex { get; set; } = 1;
        public string Message => _message;

        private Sandwich.PortfolioManager.Forms.frmUserSettings _frmUserSettings;

        private Rectangle _titleRect,
            _messageRect,
            _closeRect,
            _closeImageRect,
            _imageRect,
            _manageRect,
            _settingsRect,
            _settingsImageRect;


        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x80;
                cp.ExStyle |= 0x8; // Make window TOPMOST so it can be placed in the specified position.
                return cp;
            }
        }

        protected override bool ShowWithoutActivation => true; //to not release the focus from the previous app
        private const int WS_EX_TOPMOST = 0x00000008;





        public frmToastMessage(string message)
        {
            InitializeComponent();
            DoubleBuffered = true;

            Opacity = 0;

            SetToastType(ToastType.Logging);

            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;

            _message = message;

            SetRectangles();
        }

        public frmToastMessage(string message, ToastType type) : this(message)
        {
            SetToastType(type);
        }

        public frmToastMessage(string message, ToastType type, int destructTime) : this(message, type)
        {
            _destructTime = destructTime;
        }

        public frmToastMessage(string message, ToastType type, Action manageAction) : this(message, type)
        {
            _manageAction = manageAction;
        }

        private void SetToastType(ToastType type)
        {
            switch (type)
            {
                case ToastType.Success:
                    _backColor = Color.FromArgb(37, 86, 95);
                    _image = Sandwich.Properties.Resources.ToastSuccess;
                    _destructTime = 2000;
                    break;
                case ToastType.Fatal:
                    _backColor = Color.Red;
                    _image = Sandwich.Properties.Resources.ToastError;
                    _destructTime = 5000;
                    break;
                case ToastType.Logging:
                    _backColor = Color.Gray;
                    _image = Sandwich.Properties.Resources.ToastInfo;
                    _destructTime = 2000;
                    break;
                case ToastType.Warning:
                    _backColor = Color.DarkOrange;
                    _image = Sandwich.Properties.Resources.ToastWarning;
                    _destructTime = 5000;
                    break;
                case ToastType.Message:
                    _backColor = Color.Gray;
                    _image = Sandwich.Properties.Resources.ToastInfo;
                    _destructTime = 1000;
                    break;
                case ToastType.AddAlert:
                    _backColor = Color.Magenta;
                    _image = Sandwich.Properties.Resources.ToastSuccess;
                    _destructTime = 5000;
                    break;
            }

            BackColor = Color.FromArgb(25, 27, 39);

            _title = $"[:] {StringUtils.SeparateOnCapitalLetters(type)}";
            Type = type;
        }

        private void SetRectangles()
        {
            _closeRect = new Rectangle(Width - _titleHeight, 0, _titleHeight, _titleHeight);
            _closeImageRect = new Rectangle(_closeRect.Left + (_closeRect.Width - _closeImage.Width) / 2,
                (_closeRect.Height - _closeImage.Height) / 2,
                _closeImage.Width, _closeImage.Height);

            _settingsRect = new Rectangle(_closeRect.Left - 20, 0, 20,
                _titleHeight);
            _settingsImageRect = new Rectangle(_settingsRect.Left + (_settingsRect.Width - _settingsImage.Width) / 2,
                (_settingsRect.Height - _settingsImage.Height) / 2,
                _settingsImage.Width, _settingsImage.Height);

            _imageRect = new Rectangle(10, (Height - _image.Height) / 2, _image.Width, _image.Height);
            _titleRect = new Rectangle(_imageRect.Right + 10, 0,
                Width - (_image.Width + _closeRect.Width + _settingsRect.Width + 21), _titleHeight);
            _messageRect = new Rectangle(_imageRect.Right + 10, _titleHeight, Width - _image.Width - 21,
                Height - (_titleHeight + 1));

            _manageRect = new Rectangle(_messageRect.Right - 120, _messageRect.Top, 120, _messageRect.Height);
        }

        public void ShowToast()
        {
            Show();

            _allowClick = false;
            _toastAction = ToastAction.Show;
            timer1.Interval = 16;
            timer1.Start();
        }

        public void CloseToast()
        {
            _allowClick = false;
            _toastAction = ToastAction.Close;
            timer1.Interval = 16; //Close immediately
        }

        private void HandleShowTimer()
        {
            var screen = Screen.FromControl(this);


            if (UserSettings.Instance.ToastPosition == ToastPosition.BottomRight ||
                UserSettings.Instance.ToastPosition == ToastPosition.TopRight)
            {
                if (Location.X + Width + 10 > (screen.Bounds.X + screen.WorkingArea.Width) || Opacity < 1)
                {
                    Left -= 3;
                    Opacity += 0.2;
                }
                else
                {
                    WaitForToast();
                }
            }
            else if (UserSettings.Instance.ToastPosition == ToastPosition.BottomLeft ||
                     UserSettings.Instance.ToastPosition == ToastPosition.TopLeft)
            {
                if (Location.X - 10 < screen.Bounds.X || Opacity < 1)
                {
                    Left += 3;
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

        private void WaitForToast()
        {
            _allowClick = true;
            _toastAction = ToastAction.Wait;
            timer1.Interval = _destructTime;
        }

        private void TryCloseToast()
        {
            if (Sandwich.Forms.ToastNotifications.ToastManager.Instance.MouseEnter)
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

        private void HandleCloseTimer()
        {
            if (Opacity > 0)
            {
                Opacity -= 0.2;

                if (UserSettings.Instance.ToastPosition == ToastPosition.BottomRight ||
                    UserSettings.Instance.ToastPosition == ToastPosition.TopRight)
                {
                    Left -= 3;
                }
                else
                {
                    Left += 3;
                }
            }
            else
            {
                // A toast closed under the mouse gets no leave event, so the shared flag is cleared here.
                if (_mouseEnter)
                {
                    _mouseEnter = false;
                    Sandwich.Forms.ToastNotifications.ToastManager.Instance.MouseEnter = false;
                }
                Close();
            }
        }

        private async void timer1_Tick(object sender, EventArgs e)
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
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, "timer1_Tick");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private async void Toast_Click(object sender, EventArgs e)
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

                if (_settingsRect.Contains(PointToClient(Cursor.Position)))
                {
                    using (_frmUserSettings = new Sandwich.PortfolioManager.Forms.frmUserSettings(
                               Sandwich.ServiceProviders.WinFormsServiceProvider.CredentialsManager.SignedInUser,
                               Sandwich.PortfolioManager.Forms.UserSettingsView.ToastNotifications))
                    {
                        if (_frmUserSettings.ShowDialog() != DialogResult.Abort)
                        {
                            CloseToast();
                        }
                    }

                    return;
                }

                if (_manageAction == null)
                    return;
                _manageAction();
                CloseToast();
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, "Toast_Click");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private async void Toast_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var g = e.Graphics;
                var color = Color.FromArgb(50, _backColor);
                var rect = new Rectangle(0, 0, Width / 3 * 2, Height);
                var brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, color, BackColor, 0f);

                g.FillRectangle(brush, rect);
                g.DrawImage(_image, _imageRect);
                TextRenderer.DrawText(g, $"{_title}", new Font("Segoe UI Semibold", 9.5f), _titleRect, Color.White,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                TextRenderer.DrawText(g, _message, new Font("Segoe UI", 9.5f), _messageRect, Color.Gainsboro,
                    TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl |
                    TextFormatFlags.EndEllipsis);
                g.DrawImage(_closeImage, _closeImageRect);
                g.DrawImage(_settingsImage, _settingsImageRect);
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, "Toast_Paint");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private async void Toast_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                _mouseEnter = true;
                Sandwich.Forms.ToastNotifications.ToastManager.Instance.MouseEnter = true;
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, "Toast_MouseEnter");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private async void Toast_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                _mouseEnter = false;
                Sandwich.Forms.ToastNotifications.ToastManager.Instance.MouseEnter = false;
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, "Toast_MouseLeave");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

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
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 16;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmToastMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 80);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmToastMessage";
            this.Text = "frmToastMessage";
            this.Click += new System.EventHandler(this.Toast_Click);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Toast_Paint);
            this.MouseEnter += new System.EventHandler(this.Toast_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.Toast_MouseLeave);
            this.ResumeLayout(false);
        }
    }
}
