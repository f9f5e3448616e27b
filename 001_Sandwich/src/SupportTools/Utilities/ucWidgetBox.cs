using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.SupportTools.Utilities
{
    /// <summary>
    /// A panel of a ucWidgetContainer: a header with its title and a close cross, a border and a
    /// grip in the bottom right corner. Dragging the header (or MoveControl) moves the box,
    /// dragging the grip resizes it; the container snaps it to its grid.
    /// </summary>
    public class ucWidgetBox : UserControl
    {
        private const int GripSize = 14;
        private bool _displayed = true;
        private bool _closeHover;
        private Point? _moveStart;
        private Size? _resizeStart;
        private Point _resizeMouseStart;
        private Control _moveControl;
        private string _headerText = "";

        public event EventHandler<EventArgs> CloseClicked;
        public event EventHandler DisplayChanged;

        public ucWidgetBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public bool Displayed
        {
            get => _displayed;
            set
            {
                if (_displayed == value) { return; }
                _displayed = value;
                Visible = value;
                DisplayChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string HeaderText
        {
            get => _headerText;
            set
            {
                _headerText = value ?? "";
                Invalidate();
            }
        }

        public int HeaderHeight { get; set; } = 25;
        public Font HeaderFont { get; set; } = new Font("Segoe UI Semibold", 9F);
        public bool HeaderLineVisible { get; set; }
        public Color HeaderBackColour { get; set; } = Color.Transparent;
        public Color HeaderForeColour { get; set; } = Color.Black;
        public Color HeaderLineColour { get; set; } = Color.LightSteelBlue;
        public bool BorderVisible { get; set; } = true;
        public Color BorderColour { get; set; } = Color.LightGray;
        public bool CloseAllowed { get; set; } = true;
        public Color CloseForeColour { get; set; } = Color.Black;
        public Color CloseHoverColour { get; set; } = Color.Gainsboro;
        public bool GripVisible { get; set; } = true;
        public Color GripBackColour { get; set; } = Color.White;
        public Color GripForeColour { get; set; } = Color.Gray;

        /// <summary>
        /// The header's check box and gear, which the dashboard's boxes set (and leave hidden).
        /// </summary>
        public bool ShowCheckBox { get; set; }
        public bool CheckBoxChecked { get; set; }
        public string CheckBoxText { get; set; } = "";
        public Font CheckBoxFont { get; set; } = new Font("Segoe UI", 9F);
        public bool ShowGear { get; set; }

        /// <summary>
        /// A locked box can be neither moved nor resized.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Puts a control (a button, say) in the header: it moves and hides with the box. It keeps
        /// to the left or right edge, and with showOnHover it shows only while the mouse is over
        /// the box.
        /// </summary>
        public void AddControl(Control control, bool alignLeft, bool showOnHover)
        {
            if (!Controls.Contains(control))
            {
                Controls.Add(control);
            }

            control.Anchor = AnchorStyles.Top | (alignLeft ? AnchorStyles.Left : AnchorStyles.Right);
            control.BringToFront();
            if (showOnHover)
            {
                control.Visible = false;
                MouseEnter += (s, e) => control.Visible = true;
                MouseLeave += (s, e) => control.Visible = ClientRectangle.Contains(PointToClient(Cursor.Position));
            }
        }

        /// <summary>
        /// A control inside the box whose drag moves the box, as the header's does.
        /// </summary>
        public Control MoveControl
        {
            get => _moveControl;
            set
            {
                if (_moveControl != null)
                {
                    _moveControl.MouseDown -= MoveControl_MouseDown;
                    _moveControl.MouseMove -= MoveControl_MouseMove;
                    _moveControl.MouseUp -= MoveControl_MouseUp;
                }

                _moveControl = value;
                if (_moveControl != null)
                {
                    _moveControl.MouseDown += MoveControl_MouseDown;
                    _moveControl.MouseMove += MoveControl_MouseMove;
                    _moveControl.MouseUp += MoveControl_MouseUp;
                }
            }
        }

        private Rectangle CloseRectangle => new Rectangle(Width - HeaderHeight, 0, HeaderHeight, HeaderHeight);

        private Rectangle GripRectangle => new Rectangle(Width - GripSize, Height - GripSize, GripSize, GripSize);

        private MouseEventArgs ToBox(Control source, MouseEventArgs e)
        {
            var p = PointToClient(source.PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        private void MoveControl_MouseDown(object sender, MouseEventArgs e) => OnMouseDown(ToBox((Control)sender, e));

        private void MoveControl_MouseMove(object sender, MouseEventArgs e) => OnMouseMove(ToBox((Control)sender, e));

        private void MoveControl_MouseUp(object sender, MouseEventArgs e) => OnMouseUp(ToBox((Control)sender, e));

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !Locked && !(CloseAllowed && CloseRectangle.Contains(e.Location)))
            {
                if (GripVisible && GripRectangle.Contains(e.Location))
                {
                    _resizeStart = Size;
                    _resizeMouseStart = PointToScreen(e.Location);
                }
                else
                {
                    _moveStart = e.Location;
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_moveStart is Point start)
            {
                Location = new Point(Left + e.X - start.X, Top + e.Y - start.Y);
                return;
            }

            if (_resizeStart is Size size)
            {
                var p = PointToScreen(e.Location);
                Size = new Size(Math.Max(HeaderHeight * 2, size.Width + p.X - _resizeMouseStart.X), Math.Max(HeaderHeight * 2, size.Height + p.Y - _resizeMouseStart.Y));
                return;
            }

            bool hover = CloseAllowed && CloseRectangle.Contains(e.Location);
            if (hover != _closeHover)
            {
                _closeHover = hover;
                Invalidate(CloseRectangle);
            }

            Cursor = GripVisible && GripRectangle.Contains(e.Location) ? Cursors.SizeNWSE : (e.Y < HeaderHeight && !hover ? Cursors.SizeAll : Cursors.Default);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _moveStart = null;
            _resizeStart = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_closeHover)
            {
                _closeHover = false;
                Invalidate(CloseRectangle);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && CloseAllowed && CloseRectangle.Contains(e.Location))
            {
                CloseClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var header = new Rectangle(0, 0, Width, HeaderHeight);
            if (HeaderBackColour != Color.Transparent)
            {
                using var headerBrush = new SolidBrush(HeaderBackColour);
                e.Graphics.FillRectangle(headerBrush, header);
            }

            TextRenderer.DrawText(e.Graphics, HeaderText, HeaderFont, new Rectangle(4, 0, Width - HeaderHeight - 4, HeaderHeight), HeaderForeColour,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

            if (HeaderLineVisible)
            {
                using var linePen = new Pen(HeaderLineColour);
                e.Graphics.DrawLine(linePen, 0, HeaderHeight - 1, Width, HeaderHeight - 1);
            }

            if (CloseAllowed)
            {
                if (_closeHover)
                {
                    using var hoverBrush = new SolidBrush(CloseHoverColour);
                    e.Graphics.FillRectangle(hoverBrush, CloseRectangle);
                }

                TextRenderer.DrawText(e.Graphics, "×", HeaderFont, CloseRectangle, CloseForeColour, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            if (GripVisible)
            {
                using var gripBack = new SolidBrush(GripBackColour);
                using var gripFore = new SolidBrush(GripForeColour);
                e.Graphics.FillRectangle(gripBack, GripRectangle);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j <= i; j++)
                    {
                        e.Graphics.FillRectangle(gripFore, Width - 4 - (i - j) * 4, Height - 12 + i * 4, 2, 2);
                    }
                }
            }

            if (BorderVisible)
            {
                using var borderPen = new Pen(BorderColour);
                e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
