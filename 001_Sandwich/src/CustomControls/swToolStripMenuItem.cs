/*
 * A menu item that, when checked and given right-hand text, can raise a separate event instead of
 * a normal click, depending on where the cursor is. It keeps its own enabled flag and padding (5
 * pixels above and below by default), and shows a separate image while disabled. Errors during
 * click handling are logged and not rethrown.
 */
using MITEVEX.Engine.Logging;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class swToolStripMenuItem : ToolStripMenuItem
    {
        Image _image;
        bool _enabled = true;
        Padding _padding = new Padding(0, 5, 0, 5);

        public swToolStripMenuItem()
        {
        }

        public swToolStripMenuItem(string Text) : base(Text)
        {
        }

        public string RightText { get; set; }

        public string RightTextSelected { get; set; }

        public event EventHandler RightTextClick;

        public override bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; base.Enabled = _enabled; }
        }

        public override Padding Padding
        {
            get { return _padding; }
            set { _padding = value; base.Padding = value; }
        }

        public bool CentreImage { get; set; }

        public Image ImageDisabled { get; set; }
        public override Image Image
        {
            // While disabled this returns ImageDisabled, which is null if never set; otherwise it
            // returns the image stored by the setter.
            get { if (!_enabled) { return ImageDisabled; } return _image; }
            set { _image = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            try
            {
                if (!Checked)
                {
                    base.OnClick(e);
                    return;
                }

                if (string.IsNullOrEmpty(RightText))
                {
                    base.OnClick(e);
                    return;
                }

                if (Owner == null)
                {
                    base.OnClick(e);
                    return;
                }

                // The cursor's X is taken in the owner's client coordinates: with Width 200, any X
                // above 170 raises RightTextClick and skips the normal click.
                if (Owner.PointToClient(Cursor.Position).X > this.Width - 30)
                {
                    RightTextClick?.Invoke(this, e);
                    return;
                }

                base.OnClick(e);
            }
            catch (Exception Ex)
            {
                // If no logger instance exists, the exception is silently dropped.
                Loggers.Instance?.LoggerSync?.Error_UI(Ex, nameof(OnClick));
            }
        }
    }
}
