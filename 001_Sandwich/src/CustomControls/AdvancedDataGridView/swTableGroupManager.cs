/*
 * Implements a grouping bar for a table grid. The user drags column headers or existing group
 * buttons onto the bar, or picks a column from the plus button's menu, and each grouped column
 * appears as a Group button between thin GSpacer drop targets. Dock.Left lays children out from
 * the highest index in Controls, so the index order in Controls decides the left-to-right order on
 * screen. During a drag, DragOver sets _spacerHover to the spacer under the pointer; DropCol then
 * inserts a group beside it, and UpdateSpacers tidies the spacers and writes each column's
 * GroupByIndex back to the table. Setup must run before the plus menu or a drop is used, because
 * both read _table, and UpdateGroupedColumns rebuilds the bar from the columns' stored
 * GroupByIndex.
 */
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Panel hosting the whole grouping row. Drops are handled on the bar itself, while the spacer
    /// that shows the drop position is tracked among its children.
    /// </summary>
    public class swTableGroupManager : Panel
    {
        #region Properties        

        //spacers
        public Color SpacerConnector { get; set; } = ThemeColors.White;
        /// <summary>
        /// AddSpacer copies the connector and hover colors into each new spacer. A later theme
        /// change overwrites them with the theme's own spacer colors through
        /// GSpacer.SetThemeColors.
        /// </summary>
        public Color SpacerHoverColor { get; set; } = ThemeColors.White;
        /// <summary>
        /// DragEnter fills this with the two spacers on either side of a group that is being
        /// dragged, so DragOver never marks them as a target. DropCol and DragLeave clear it.
        /// </summary>
        private List<GSpacer> _spacersToExclude = new List<GSpacer>();
        /// <summary>
        /// Width in pixels of every spacer. The empty-bar hint in GroupingControl_Paint also uses
        /// it to start its text just after the first spacer and the plus button.
        /// </summary>
        private int _spacerWidth = 7;

        //button
        private Color _btnBorderColor = ThemeColors.Empty;
        /// <summary>
        /// Setting the border color also pushes it to the clear and plus buttons, and the null
        /// checks skip a button that does not exist yet. Groups take this value only when AddGroup
        /// creates them.
        /// </summary>
        public Color ButtonBorderColor
        {
            get
            {
                return _btnBorderColor;
            }
            set
            {
                _btnBorderColor = value;
                if (_clearButton != null)
                {
                    _clearButton.ButtonBorderColor = _btnBorderColor;
                }
                if (_plusButton != null)
                {
                    _plusButton.ButtonBorderColor = _btnBorderColor;
                }
            }
        }
        /// <summary>
        /// AddGroup copies this and the other button and close colors below into each new Group.
        /// They are not pushed to groups that already exist, and a theme change replaces the
        /// groups' copies with theme colors.
        /// </summary>
        public Color ButtonBackColor { get; set; } = ThemeColors.White;

        public Color ButtonOverColor { get; set; } = ThemeColors.HoverLightGold;

        public Color ButtonDownColor { get; set; } = ThemeColors.SWGold;

        public Color ButtonForeColor { get; set; } = ThemeColors.Black;

        //close button
        public Color CloseBorderColor { get; set; } = ThemeColors.Empty;

        public Color CloseForeColor { get; set; } = ThemeColors.Black;

        public Color CloseOverColor { get; set; } = ThemeColors.White;

        public Color CloseDownColor { get; set; } = ThemeColors.SWGold;


        //scope
        private IswTable _table;
        #endregion

        /// <summary>
        /// Thin strip placed between groups that acts as a drop target. It can draw a horizontal
        /// connector line across its middle and, while hovered during a drag, an upward arrow near
        /// its bottom. It subscribes to the static theme event when constructed.
        /// </summary>
        class GSpacer : Panel
        {
            public GSpacer()
            {
                ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            }
            /// <summary>
            /// Exceptions from reading theme colors are logged here rather than escaping the event
            /// invocation, so they do not stop later subscribers from running.
            /// </summary>
            private void ThemeColors_ThemeChanged(object sender, EventArgs e)
            {
                try
                {
                    SetThemeColors();
                }

                catch (Exception ex)
                {
                    Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
            }

            /// <summary>
            /// Only stores the colors and does not invalidate, so the new colors appear on the next
            /// repaint.
            /// </summary>
            public void SetThemeColors()
            {
                ConnectorColor = ThemeColors.TGM_SpacerConnector;
                HoverColor = ThemeColors.TGM_SpacerHover;
            }

            public Color ConnectorColor { get; set; }
            bool _showConnector;
            /// <summary>
            /// Every assignment invalidates the spacer, even when the value does not change.
            /// </summary>
            public bool ShowConnector
            {
                get
                {
                    return _showConnector;
                }
                set
                {
                    _showConnector = value;
                    Invalidate();
                }
            }
            bool _hover;
            public bool Hover
            {
                get
                {
                    return _hover;
                }
                set
                {
                    _hover = value;
                    Invalidate();
                }
            }
            public Color HoverColor { get; set; }


            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // The connector is a one-pixel line at half height across the full width, visually
                // linking the groups on either side. UpdateSpacers decides when it is shown.
                if (ShowConnector)
                {
                    e.Graphics.DrawLine(new Pen(ConnectorColor), 0, Height / 2, Width, Height / 2);
                }
                if (Hover)
                {
                    int x;
                    int y;
                    var points = new List<Point>();

                    // Traces an upward arrow whose tip sits 8 pixels above the bottom edge. For a
                    // 7 by 30 spacer the points are (3,22), (8,27), (5,27), (5,31), (2,31),
                    // (2,27), (-1,27) and back to (3,22). That gives a triangle head 9 pixels wide
                    // over a 3-pixel stem reaching to Height + 1.
                    x = Width / 2;
                    y = Height - 8;
                    points.Add(new Point(x, y));
                    x += 5;
                    y += 5;
                    points.Add(new Point(x, y));
                    x -= 3;
                    points.Add(new Point(x, y));
                    y += 4;
                    points.Add(new Point(x, y));
                    x -= 3;
                    points.Add(new Point(x, y));
                    y -= 4;
                    points.Add(new Point(x, y));
                    x -= 3;
                    points.Add(new Point(x, y));

                    x = Width / 2;
                    y = Height - 8;
                    points.Add(new Point(x, y));

                    e.Graphics.FillPolygon(new SolidBrush(HoverColor), points.ToArray());
                }
            }
        }

        /// <summary>
        /// Shows one grouped column as a button holding its header text, with a close box marked X
        /// at the right end. It tracks hover and press state for each region and raises
        /// OnButtonClick or OnCloseClick on a left release. When the pointer moves after a press
        /// outside the close box, it starts a drag that carries its column and itself, which the
        /// manager uses to reorder groups.
        /// </summary>
        class Group : Panel
        {
            private bool _mouseOverButton;
            private bool _mouseOverClose;
            private bool _mouseDownClose;
            private bool _mouseDownButton;
            /// <summary>
            /// The column this group stands for. The manager matches groups to columns by reference
            /// through it, and UpdateSpacers writes its GroupByIndex. When the constructor gets no
            /// column it stays null and no text is drawn.
            /// </summary>
            public DisplayColumn DisplayColumnReference;

            /// <summary>
            /// Vertical margin that centers the 18-pixel box in the control's height; for a height
            /// of 30 it is 6.
            /// </summary>
            private int _padding
            {
                get
                {
                    return (Height - _boxHeight) / 2;
                }
            }

            private int _boxHeight = 18;

            public Color ButtonBorderColor { get; set; }
            public Color ButtonBackColor { get; set; }
            public Color ButtonOverColor { get; set; }
            public Color ButtonDownColor { get; set; }
            public Color ButtonForeColor { get; set; }
            public Color CloseBorderColor { get; set; }
            public Color CloseForeColor { get; set; }
            public Color CloseOverColor { get; set; }
            public Color CloseDownColor { get; set; }
            /// <summary>
            /// The box spans the whole width and the height between the margins. It is one pixel
            /// short on the right and bottom because DrawRectangle outlines width plus one pixels.
            /// For a control 30 high it is (0, 6, Width-1, 17).
            /// </summary>
            private Rectangle _buttonRect
            {
                get
                {
                    return new Rectangle(0, _padding, Width - 1, Height - 1 - _padding * 2);
                }
            }
            private int _closeBoxFromEdge = 1;
            private int _distanceBetweenCloseboxAdnText = 5;
            private int _textPaddingFromEdge = 5;
            /// <summary>
            /// A square inset two pixels from the top, bottom and right of the button box. With the
            /// 30-high example the box is 17 high, so the square is 13 by 13 at (Width-16, 8).
            /// </summary>
            private Rectangle _closeBoxRect
            {
                get
                {
                    var padding = _closeBoxFromEdge + 1;
                    var rect = new Rectangle();
                    rect.Height = _buttonRect.Height - padding * 2;
                    rect.Width = rect.Height;
                    rect.X = _buttonRect.Right - rect.Height - padding;
                    rect.Y = _buttonRect.Y + padding;
                    return rect;
                }
            }
            /// <summary>
            /// Starts 5 pixels in and runs almost to the right edge, over the close box. The
            /// constructor sizes the control so the text itself ends before the close box.
            /// </summary>
            private Rectangle _textRect
            {
                get
                {
                    return new Rectangle(_textPaddingFromEdge, _buttonRect.Y, _buttonRect.Width - _closeBoxFromEdge, _buttonRect.Height);
                }
            }
            private bool _highlight;
            /// <summary>
            /// Set while this group is itself being dragged over the bar, so that it paints in the
            /// down color. ClearFlags and DragLeave reset it.
            /// </summary>
            public bool Highlight
            {
                get
                {
                    return _highlight;
                }
                set
                {
                    _highlight = value;
                    Invalidate();
                }
            }

            public event EventHandler OnButtonClick;
            public event EventHandler OnCloseClick;
            /// <summary>
            /// Small square around the last press made outside the close box. While it is set, a
            /// mouse move that lands inside it starts a drag; Rectangle.Empty means no drag is
            /// armed.
            /// </summary>
            private Rectangle _moveBox = Rectangle.Empty;


            /// <summary>
            /// Width is the text width plus fixed parts: 5 pixels before the text, then 1 + 5 + 18
            /// for the gap and the close box. A header measuring 60 pixels gives 89. With no
            /// column, the 100 by 100 starting size is kept and the width is 129. Theme colors are
            /// loaded first, and AddGroup then overwrites them with the manager's colors.
            /// </summary>
            public Group(DisplayColumn col = null)
            {
                SetThemeColors();

                DoubleBuffered = true;
                var size = new Size(100, 100);
                if (col != null)
                {
                    DisplayColumnReference = col;
                    // Measures with NoPadding, the same flag DrawText uses in OnPaint, so the
                    // measured width matches the drawn text.
                    size = TextRenderer.MeasureText(col.ColumnHeader, this.Font, size, TextFormatFlags.NoPadding);
                }

                Width = _textPaddingFromEdge + size.Width + _closeBoxFromEdge + _distanceBetweenCloseboxAdnText + _boxHeight;

                ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            }
            private void ThemeColors_ThemeChanged(object sender, EventArgs e)
            {
                try
                {
                    SetThemeColors();
                }
                catch (Exception ex)
                {
                    Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
            }

            public void SetThemeColors()
            {
                //button
                ButtonBorderColor = ThemeColors.TGM_ButtonBorder;
                ButtonBackColor = ThemeColors.TGM_ButtonBackColor;
                ButtonOverColor = ThemeColors.TGM_ButtonOverColor;
                ButtonDownColor = ThemeColors.TGM_ButtonDownColor;
                ButtonForeColor = ThemeColors.TGM_ButtonForeColor;
                //close               
                CloseBorderColor = ThemeColors.TGM_CloseBorderColor;
                CloseForeColor = ThemeColors.TGM_CloseForeColor;
                CloseOverColor = ThemeColors.TGM_CloseOverColor;
                CloseDownColor = ThemeColors.TGM_CloseDownColor;
            }

            /// <summary>
            /// Resets every hover, press, drag and highlight state at once. It writes _highlight
            /// directly so only one repaint is queued. It runs when a drag started from this group
            /// ends, and for every group after each drop.
            /// </summary>
            public void ClearFlags()
            {
                _mouseOverButton = false;
                _mouseOverClose = false;
                _mouseDownClose = false;
                _mouseDownButton = false;
                _moveBox = Rectangle.Empty;
                _highlight = false;

                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Control.MouseButtons reads the live button state. If a release was never
                // delivered to this control, the pressed look is dropped on the next paint.
                if (MouseButtons == MouseButtons.None)
                {
                    _mouseDownButton = false;
                    _mouseDownClose = false;
                }

                //button


                var bColor = Color.Empty;

                // Pressing the body or being highlighted gives the down color, and pressing only
                // the close box gives the body the over color. Otherwise the color is the hover
                // color or the plain back color.
                if (_mouseDownButton || _mouseDownClose || Highlight)
                {
                    bColor = (_mouseDownButton || Highlight) ? ButtonDownColor : ButtonOverColor;
                }
                else if (_mouseOverButton)
                {
                    bColor = ButtonOverColor;
                }
                else
                {
                    bColor = ButtonBackColor;
                }


                var buttonRect = _buttonRect;
                // The fill is one pixel larger than the outline box, so it also covers the pixels
                // used by DrawRectangle's right and bottom edges.
                buttonRect.Width = buttonRect.Width + 1;
                buttonRect.Height = buttonRect.Height + 1;

                e.Graphics.FillRectangle(new SolidBrush(bColor), buttonRect);
                e.Graphics.DrawRectangle(new Pen(ButtonBorderColor), _buttonRect);

                //close
                if (_mouseOverClose || _mouseDownClose)
                {
                    if (!_mouseDownButton)
                    {
                        bColor = _mouseDownClose ? CloseDownColor : CloseOverColor;
                        e.Graphics.FillRectangle(new SolidBrush(bColor), _closeBoxRect);
                        e.Graphics.DrawRectangle(new Pen(CloseBorderColor), _closeBoxRect);
                    }
                }

                if (DisplayColumnReference != null)
                {
                    TextRenderer.DrawText(e.Graphics, DisplayColumnReference.ColumnHeader, this.Font, _textRect, ButtonForeColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                }

                // The X is drawn on every paint, inset 3 pixels from each corner of the close
                // square.
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                var pen = new Pen(CloseForeColor);
                e.Graphics.DrawLine(pen, _closeBoxRect.X + 3, _closeBoxRect.Y + 3, _closeBoxRect.Right - 3, _closeBoxRect.Bottom - 3);
                e.Graphics.DrawLine(pen, _closeBoxRect.X + 3, _closeBoxRect.Bottom - 3, _closeBoxRect.Right - 3, _closeBoxRect.Y + 3);
            }



            /// <summary>
            /// Recomputes both hover flags from the pointer position and repaints only if either of
            /// them changed.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);

                bool flagsOld;
                bool flagsNew;

                flagsOld = _mouseOverButton;
                _mouseOverButton = _buttonRect.Contains(e.Location);
                bool needUpdate = (flagsOld != _mouseOverButton);

                flagsOld = _mouseOverClose;
                _mouseOverClose = _closeBoxRect.Contains(e.Location);
                flagsNew = _mouseOverClose;

                if (needUpdate || flagsOld != flagsNew)
                {
                    Invalidate();
                }

                // A drag starts only when the pointer moves while still inside the 7 by 7 square
                // set by OnMouseDown. The box is cleared first so the same press cannot start a
                // second drag. The data carries the column, plus this group as Source, which
                // DragEnter checks. DoDragDrop returns only when the drag is over.
                if (!_moveBox.IsEmpty && _moveBox.Contains(e.Location))
                {
                    _moveBox = Rectangle.Empty;
                    DataObject data = new DataObject();
                    data.SetData("DisplayColumn", DisplayColumnReference);
                    data.SetData("Source", this);
                    base.DoDragDrop(data, DragDropEffects.Move);
                }
            }

            /// <summary>
            /// While a press is held, the hover flags are kept so the pressed look stays when the
            /// pointer wanders off. Leaving always disarms the drag box.
            /// </summary>
            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);

                if (!(_mouseDownClose || _mouseDownButton))
                {
                    _mouseOverButton = false;
                    _mouseOverClose = false;
                    Invalidate();
                }
                _moveBox = Rectangle.Empty;
            }

            /// <summary>
            /// Only a left press marks the close box or the body as pressed, and the close box is
            /// tested first because it lies inside the body. Any button arms the drag box when the
            /// press is outside the close box. Inflate by 3 turns the 1 by 1 rectangle at the press
            /// point into a 7 by 7 square centered on it.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);

                if (e.Button == MouseButtons.Left)
                {
                    if (_closeBoxRect.Contains(e.Location))
                    {
                        _mouseDownClose = true;
                    }
                    else if (_buttonRect.Contains(e.Location))
                    {
                        _mouseDownButton = true;
                    }
                    Invalidate();
                }

                if (!_closeBoxRect.Contains(e.Location))
                {
                    _moveBox = new Rectangle(e.Location, new Size(1, 1));
                    _moveBox.Inflate(new Size(3, 3));
                }
            }

            /// <summary>
            /// The event raised depends only on where the left button is released, not where the
            /// press began. Inside the close box raises OnCloseClick; elsewhere in the body raises
            /// OnButtonClick.
            /// </summary>
            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);

                if (e.Button == MouseButtons.Left)
                {
                    _mouseDownClose = false;
                    _mouseDownButton = false;
                    Invalidate();
                    if (_closeBoxRect.Contains(e.Location))
                    {
                        OnCloseClick?.Invoke(this, EventArgs.Empty);
                    }
                    else if (_buttonRect.Contains(e.Location))
                    {
                        OnButtonClick?.Invoke(this, EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Called repeatedly during a drag this group started. Once the action becomes a drop
            /// or a cancel, every state flag is cleared so the group does not stay pressed or
            /// highlighted.
            /// </summary>
            protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
            {
                base.OnQueryContinueDrag(qcdevent);

                if (qcdevent.Action != DragAction.Continue)
                {
                    ClearFlags();
                }
            }
        }

        /// <summary>
        /// Square button at the right of the bar that draws an X and raises ClearClicked on a left
        /// release inside it. The manager sets its border and fore colors in its constructor, and
        /// its back, over and down colors whenever the bar's back color changes.
        /// </summary>
        class CloseButton : Panel
        {
            private bool _mouseOverButton;
            private bool _mouseDownButton;

            private int _padding
            {
                get
                {
                    return (Height - _boxHeight) / 2;
                }
            }

            private int _boxHeight = 18;

            private Rectangle _buttonRect
            {
                get
                {
                    return new Rectangle(0, _padding, Width - 1, Height - 1 - _padding * 2);
                }
            }

            public Color ButtonBorderColor { get; set; } = Color.White;
            public Color ButtonBackColor { get; set; } = Color.LightPink;
            public Color ButtonOverColor { get; set; } = Color.LightGreen;
            public Color ButtonDownColor { get; set; } = Color.Green;
            public Color ButtonForeColor { get; set; } = Color.DarkMagenta;

            public CloseButton()
            {
                DoubleBuffered = true;

                // Width equals the 18-pixel box height, so the docked button is 18 pixels wide and
                // as tall as the bar.
                Width = _boxHeight;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Uses the live mouse state so that a release this control never saw does not
                // leave it drawn as pressed.
                if (MouseButtons == MouseButtons.None)
                {
                    _mouseDownButton = false;
                }

                //button
                var bColor = Color.Empty;

                if (_mouseDownButton)
                {
                    bColor = ButtonDownColor;
                }
                else if (_mouseOverButton)
                {
                    bColor = ButtonOverColor;
                }
                else
                {
                    bColor = ButtonBackColor;
                }
                var buttonRect = _buttonRect;
                buttonRect.Width = buttonRect.Width + 1;
                buttonRect.Height = buttonRect.Height + 1;

                e.Graphics.FillRectangle(new SolidBrush(bColor), buttonRect);
                e.Graphics.DrawRectangle(new Pen(ButtonBorderColor), _buttonRect);


                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                var pen = new Pen(ButtonForeColor);
                e.Graphics.DrawLine(pen, _buttonRect.X + 3, _buttonRect.Y + 3, _buttonRect.Right - 3, _buttonRect.Bottom - 3);
                e.Graphics.DrawLine(pen, _buttonRect.X + 3, _buttonRect.Bottom - 3, _buttonRect.Right - 3, _buttonRect.Y + 3);
            }



            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);

                bool flagsOld = _mouseOverButton;

                _mouseOverButton = _buttonRect.Contains(e.Location);
                if (flagsOld != _mouseOverButton)
                {
                    Invalidate();
                }
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);

                if (!_mouseDownButton)
                {
                    _mouseOverButton = false;
                    Invalidate();
                }

            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);

                // A press counts only for the left button inside the box; any other press clears
                // the pressed state.
                _mouseDownButton = (e.Button == MouseButtons.Left && _buttonRect.Contains(e.Location));

                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);

                if (e.Button == MouseButtons.Left)
                {
                    _mouseDownButton = false;
                    Invalidate();
                    if (_buttonRect.Contains(e.Location))
                    {
                        ClearClicked?.Invoke(this, EventArgs.Empty);
                    }
                }

            }

            public event EventHandler ClearClicked;
        }

        /// <summary>
        /// Same square button as CloseButton, but it draws a plus sign and raises OnPlusClick,
        /// which the manager uses to open the column menu.
        /// </summary>
        class PlusButton : Panel
        {
            private bool _mouseOverButton;
            private bool _mouseDownButton;

            private int _padding
            {
                get
                {
                    return (Height - _boxHeight) / 2;
                }
            }

            private int _boxHeight = 18;

            private Rectangle _buttonRect
            {
                get
                {
                    return new Rectangle(0, _padding, Width - 1, Height - 1 - _padding * 2);
                }
            }

            public Color ButtonBorderColor { get; set; } = Color.White;
            public Color ButtonBackColor { get; set; } = Color.LightPink;
            public Color ButtonOverColor { get; set; } = Color.LightGreen;
            public Color ButtonDownColor { get; set; } = Color.Green;
            public Color ButtonForeColor { get; set; } = Color.DarkMagenta;

            public PlusButton()
            {
                DoubleBuffered = true;

                Width = _boxHeight;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                if (MouseButtons == MouseButtons.None)
                {
                    _mouseDownButton = false;
                }
                //button

                var bColor = Color.Empty;

                if (_mouseDownButton)
                {
                    bColor = ButtonDownColor;
                }
                else if (_mouseOverButton)
                {
                    bColor = ButtonOverColor;
                }
                else
                {
                    bColor = ButtonBackColor;
                }
                var buttonRect = _buttonRect;
                buttonRect.Width = buttonRect.Width + 1;
                buttonRect.Height = buttonRect.Height + 1;

                e.Graphics.FillRectangle(new SolidBrush(bColor), buttonRect);
                e.Graphics.DrawRectangle(new Pen(ButtonBorderColor), _buttonRect);

                // Each arm of the plus starts 3 pixels inside the box and spans twice the
                // half-size minus padding. For a 17 by 17 box at y 6, width and height are 8 - 3 =
                // 5. The horizontal arm then runs from x 3 to x 13 at y 14, and the vertical arm
                // from y 9 to y 19 at x 8.
                var pad = 3;
                var width = _buttonRect.Width / 2 - pad;
                var height = _buttonRect.Height / 2 - pad;

                var pen = new Pen(ButtonForeColor);
                e.Graphics.DrawLine(pen, _buttonRect.X + pad, _buttonRect.Y + pad + height, _buttonRect.X + pad + width * 2, _buttonRect.Y + pad + height);
                e.Graphics.DrawLine(pen, _buttonRect.X + pad + width, _buttonRect.Y + pad, _buttonRect.X + pad + width, _buttonRect.Y + pad + height * 2);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);

                bool flagsOld = _mouseOverButton;

                _mouseOverButton = _buttonRect.Contains(e.Location);
                if (flagsOld != _mouseOverButton)
                {
                    Invalidate();
                }
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);

                if (!_mouseDownButton)
                {
                    _mouseOverButton = false;
                    Invalidate();
                }
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);

                _mouseDownButton = (e.Button == MouseButtons.Left && _buttonRect.Contains(e.Location));
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);

                if (e.Button == MouseButtons.Left)
                {
                    _mouseDownButton = false;
                    Invalidate();
                    if (_buttonRect.Contains(e.Location))
                    {
                        OnPlusClick?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            public event EventHandler OnPlusClick;
        }

        private CloseButton _clearButton;
        private PlusButton _plusButton;

        /// <summary>
        /// The spacer chosen as the drop position. DragOver sets it during a drag, and
        /// MenuItem_Click and UpdateGroupedColumns set it to the last spacer before calling
        /// DropCol. DropCol adds a group only while it is set, and then clears it.
        /// </summary>
        private GSpacer _spacerHover;

        /// <summary>
        /// HideAll shows this across the whole bar when a dragged column does not allow grouping.
        /// It is parented to the bar only while shown.
        /// </summary>
        private LabelNoDrop _lblNoDrop;

        /// <summary>
        /// Label whose first 20 pixels of left padding are kept free for a symbol that OnPaint
        /// draws centered in that strip, in front of the message text.
        /// </summary>
        class LabelNoDrop : Label
        {
            public LabelNoDrop()
            {

                Padding = new Padding(_padding, 0, 0, 0);
                AutoSize = false;
                Dock = DockStyle.Fill;
                TextAlign = ContentAlignment.MiddleLeft;
                Font = new Font("Segoe UI", 9.0F, FontStyle.Italic, GraphicsUnit.Point);
            }
            int _padding = 20;
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var noDropFont = new Font("Segoe UI Symbol", 9.0F, FontStyle.Bold);
                var noDropRect = new Rectangle(0, 0, _padding, Height);
                TextRenderer.DrawText(e.Graphics, "⛔", noDropFont, noDropRect, ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);

            }
        }

        #region Constructors

        /// <summary>
        /// Wires the drag events, adds the first spacer and creates the clear and plus buttons.
        /// Setting Parent appends each button to Controls, and BringToFront moves the plus button
        /// to index 0. Later spacers and groups also go to index 0, which pushes this first spacer
        /// to the highest index, the far left.
        /// </summary>
        public swTableGroupManager()
        {
            Font = new Font("Segoe UI Semibold", 9.0F, FontStyle.Regular, GraphicsUnit.Point);

            DragEnter += GroupingControl_DragEnter;
            DragLeave += GroupingControl_DragLeave;
            DragDrop += GroupingControl_DragDrop;
            DragOver += GroupingControl_DragOver;

            Paint += GroupingControl_Paint;

            AllowDrop = true;

            BackColorChanged += GroupingControl_BackColorChanged;

            AddSpacer();

            // Right padding keeps 5 pixels between the clear button and the edge. HideAll sets it
            // to 0 while the warning label is shown and restores it afterwards.
            Padding = new Padding(0, 0, 5, 0);

            _clearButton = new CloseButton();
            _clearButton.Parent = this;
            _clearButton.Dock = DockStyle.Right;
            // Only the border and fore colors are set here; the back, over and down colors come
            // from GroupingControl_BackColorChanged.
            _clearButton.ButtonBorderColor = ButtonBorderColor;
            _clearButton.ButtonForeColor = ThemeColors.White;
            _clearButton.ClearClicked += ClearButton_OnCloseClick;

            _plusButton = new PlusButton();
            _plusButton.Parent = this;
            _plusButton.Dock = DockStyle.Left;
            _plusButton.ButtonBorderColor = ButtonBorderColor;
            _plusButton.ButtonForeColor = ThemeColors.White;
            _plusButton.OnPlusClick += PlusButton_OnPlusClick;
            _plusButton.BringToFront();

            // The warning label is created unparented and hidden; HideAll attaches it when needed.
            _lblNoDrop = new LabelNoDrop();
            _lblNoDrop.ForeColor = ThemeColors.White;
            _lblNoDrop.BackColor = ThemeColors.TL_GroupingNotAllowedColor;
            _lblNoDrop.Visible = false;

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Refreshes the bar's own children, then every current group and spacer. Groups take theme
        /// colors here, which replaces the manager colors AddGroup copied into them.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                if (_plusButton != null)
                {
                    _plusButton.ButtonForeColor = ThemeColors.White;
                }
                if (_clearButton != null)
                {
                    _clearButton.ButtonForeColor = ThemeColors.White;
                }
                if (_lblNoDrop != null)
                {
                    _lblNoDrop.ForeColor = ThemeColors.White;
                    _lblNoDrop.BackColor = ThemeColors.TL_GroupingNotAllowedColor;
                }

                foreach (var group in GetAllGroups())
                {
                    group.SetThemeColors();
                }

                foreach (var spacer in GetAllSpacers())
                {
                    spacer.SetThemeColors();
                }
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }


        /// <summary>
        /// Builds a fresh context menu listing every column that allows grouping and has no group
        /// yet, with each item tagged with its column for MenuItem_Click. When nothing is left to
        /// add, the menu is empty. MousePosition is in screen coordinates, which this Show overload
        /// expects.
        /// </summary>
        private void PlusButton_OnPlusClick(object sender, EventArgs e)
        {
            IEnumerable<DisplayColumn> available_groupings = _table.DisplayColumns.Where(x => x.AllowGroupBy);
            var menu = new ContextMenuStrip();
            foreach (var group_opt in available_groupings)
            {
                if (group_opt.AllowGroupBy && !ColExist(group_opt))
                {
                    var newMenuItem = new ToolStripMenuItem(group_opt.ColumnHeader);
                    newMenuItem.Tag = group_opt;
                    newMenuItem.Click += new EventHandler(MenuItem_Click);
                    menu.Items.Add(newMenuItem);
                }
            }

            ThemeCMS.ApplyToolstripTheme(menu, ThemeStyleOption.StyleOptionOne);
            menu.Show(MousePosition);
        }
        private void ClearButton_OnCloseClick(object sender, EventArgs e)
        {
            ClearAllGroups();
        }

        /// <summary>
        /// Detaches and disposes every group, then lets UpdateSpacers merge the spacers that are
        /// left side by side. When resetGroupByIndex is false the columns keep their GroupByIndex,
        /// which UpdateGroupedColumns reads right after clearing.
        /// </summary>
        private void ClearAllGroups(bool resetGroupByIndex = true)
        {
            foreach (var group in GetAllGroups())
            {
                group.Parent = null;
                group.Dispose();
            }
            UpdateSpacers(resetGroupByIndex);
        }

        /// <summary>
        /// A menu pick always appends: the drop target is set to the last spacer, the rightmost
        /// one, before DropCol adds the group.
        /// </summary>
        private void MenuItem_Click(object sender, EventArgs e)
        {
            var mi = sender as ToolStripMenuItem;
            if (mi != null)
            {
                var tmi = mi.Tag as DisplayColumn;
                if (tmi != null)
                {
                    _spacerHover = FindLastSpacer();
                    DropCol(tmi);
                }
            }
        }

        /// <summary>
        /// Returns groups in Controls index order, which with left docking runs right to left on
        /// screen.
        /// </summary>
        private List<Group> GetAllGroups()
        {
            var groups = new List<Group>();
            foreach (var c in Controls)
            {
                var g = c as Group;
                if (g != null)
                {
                    groups.Add(g);
                }
            }
            return groups;
        }
        /// <summary>
        /// Brings the bar back to a consistent state after any change. It shows every child, drops
        /// one spacer of each pair that became adjacent, refreshes the connectors, rewrites the
        /// columns' grouping levels and resizes the bar.
        /// </summary>
        private void UpdateSpacers(bool resetGroupByIndex = true)
        {
            foreach (var c in Controls)
            {
                var ctrl = c as Control;
                if (ctrl != null)
                {
                    ctrl.Visible = true;
                }
            }
            // Walking down from the end removes the higher-indexed spacer of each adjacent pair
            // without skipping any entry. Example: removing g2 from [clear, plus, s2, g2, s1, g1,
            // s0] leaves [clear, plus, s2, s1, g1, s0], and then s1 is removed, giving [clear,
            // plus, s2, g1, s0].
            for (var i = Controls.Count - 1; i >= 1; i--)
            {
                if (Controls[i] is GSpacer && Controls[i - 1] is GSpacer)
                {
                    Controls.RemoveAt(i);
                }
            }
            for (var i = 0; i < Controls.Count; i++)
            {
                var gs = Controls[i] as GSpacer;
                if (gs != null)
                {
                    gs.ShowConnector = false;
                    gs.Hover = false;
                    gs.BackColor = BackColor;
                    // Only spacers from index 2 up to the second-to-last index are checked, and a
                    // connector appears only when a group sits directly on each side. In [clear,
                    // plus, s2, g2, s1, g1, s0], s1 at index 4 lies between g2 and g1 and gets
                    // one, while s2 and s0 do not.
                    if (i > 1 && i < (Controls.Count - 1))
                    {
                        if (Controls[i - 1] is Group && Controls[i + 1] is Group)
                        {
                            gs.ShowConnector = true;
                        }
                        else
                        {
                            gs.ShowConnector = false;
                        }
                        gs.Invalidate();
                    }
                }
            }
            var groups = GetAllGroups();

            // Levels are assigned in Controls order from Count-1 down to 0, so the group at the
            // highest index, the leftmost, gets level 0. With [clear, plus, s2, g2, s1, g1, s0],
            // g2 gets 1 and g1 gets 0. Columns without a group get -1. List change events are held
            // off during the writes, and one ResetBindings is raised at the end.
            if (resetGroupByIndex)
            {
                var lvl = groups.Count - 1;
                if (_table?.DisplayColumns != null)
                {
                    _table.DisplayColumns.RaiseListChangedEvents = false;

                    foreach (var column in _table.DisplayColumns)
                    {
                        column.GroupByIndex = -1;
                    }

                    foreach (var group in groups)
                    {
                        group.DisplayColumnReference.GroupByIndex = lvl;
                        lvl--;
                    }
                    _table.DisplayColumns.RaiseListChangedEvents = true;
                    _table.DisplayColumns.ResetBindings();
                }
            }

            _clearButton.Visible = (groups.Count > 0);

            Invalidate();

            var ctrls = new List<Control>();
            foreach (var ctrl in Controls)
            {
                ctrls.Add(ctrl as Control);
            }
            // Width is the sum of every child's width, hidden ones included, plus the right
            // padding and 20 pixels, with a floor of 300. An empty bar sums 18 + 7 + 18 + 5 + 20 =
            // 68 and so gets 300.
            var buttonsWidth = ctrls.Sum(x => x.Width) + Padding.Right + 20;
            Width = Math.Max(buttonsWidth, 300);
        }

        #endregion


        #region Methods
        /// <summary>
        /// Calls ClearFlags on each group so that none stays pressed or highlighted after a drop.
        /// </summary>
        private void ClearButtonHighlights()
        {
            foreach (var c in Controls)
            {
                var group = c as Group;
                if (group != null)
                {
                    group.ClearFlags();
                }
            }
        }
        /// <summary>
        /// A new spacer takes the bar's spacer colors and back color, and BringToFront puts it at
        /// index 0, the right end of the left-docked row, until AddGroup moves it. It is kept
        /// hidden while it is added.
        /// </summary>
        private GSpacer AddSpacer()
        {
            var spacer = new GSpacer();
            spacer.ConnectorColor = SpacerConnector;
            spacer.HoverColor = SpacerHoverColor;

            spacer.Width = _spacerWidth;
            spacer.Dock = DockStyle.Left;
            spacer.BackColor = BackColor;
            spacer.Visible = false;

            Controls.Add(spacer);
            spacer.BringToFront();
            spacer.Visible = true;
            return spacer;
        }
        /// <summary>
        /// Returns the spacer with the lowest index, which is the rightmost one on screen, or null
        /// if there are no spacers.
        /// </summary>
        private GSpacer FindLastSpacer()
        {
            var spacers = GetAllSpacers();
            if (spacers.Count > 0)
            {
                return spacers[0];
            }
            return null;
        }
        private List<GSpacer> GetAllSpacers()
        {
            var spacers = new List<GSpacer>();
            foreach (var c in Controls)
            {
                var g = c as GSpacer;
                if (g != null)
                {
                    spacers.Add(g);
                }
            }
            return spacers;
        }

        /// <summary>
        /// Columns are compared by reference.
        /// </summary>
        private bool ColExist(DisplayColumn col)
        {
            return GetAllGroups().Exists(x => x.DisplayColumnReference == col);
        }
        /// <summary>
        /// Keeps scanning after a match, so if two groups share a column the one at the higher
        /// index is returned. Returns null when no group matches.
        /// </summary>
        private Group GetGroup(DisplayColumn col)
        {
            Group selectedGroup = null;
            foreach (var c in Controls)
            {
                var group = c as Group;
                if (group != null && group.DisplayColumnReference == col)
                {
                    selectedGroup = group;
                }
            }
            return selectedGroup;
        }
        /// <summary>
        /// If the column already has a group, as when a group is dragged to a new spot, the old
        /// group is first removed through the same path as its close box, with list change events
        /// paused around that call. The new group takes the bar's current colors, is docked left
        /// and is then placed beside the hovered spacer.
        /// </summary>
        private void AddGroup(DisplayColumn col)
        {
            var nextGroup = GetGroup(col);
            if (nextGroup != null && _spacerHover != null)
            {
                _table.DisplayColumns.RaiseListChangedEvents = false;
                Group_OnCloseClick(nextGroup, EventArgs.Empty);
                _table.DisplayColumns.RaiseListChangedEvents = true;
            }

            nextGroup = new Group(col);

            nextGroup.ButtonBorderColor = ButtonBorderColor;
            nextGroup.ButtonBackColor = ButtonBackColor;
            nextGroup.ButtonOverColor = ButtonOverColor;
            nextGroup.ButtonDownColor = ButtonDownColor;
            nextGroup.ButtonForeColor = ButtonForeColor;
            nextGroup.CloseBorderColor = CloseBorderColor;
            nextGroup.CloseForeColor = CloseForeColor;
            nextGroup.CloseOverColor = CloseOverColor;
            nextGroup.CloseDownColor = CloseDownColor;

            nextGroup.Dock = DockStyle.Left;


            nextGroup.Visible = false;
            nextGroup.OnCloseClick += Group_OnCloseClick;
            Controls.Add(nextGroup);
            nextGroup.BringToFront();
            nextGroup.Visible = true;

            GSpacer spacer = AddSpacer();


            // After the two BringToFront calls, the new group and spacer sit at indexes 1 and 0,
            // and the hovered spacer's index already counts them. Placing the group at
            // hoveredSpacerIndex-1 and the spacer at hoveredSpacerIndex-2 puts them just right of
            // the hovered spacer, keeping the spacer, group, spacer alternation.
            if (_spacerHover != null)
            {
                var hoveredSpacerIndex = Controls.IndexOf(_spacerHover);
                Controls.SetChildIndex(nextGroup, hoveredSpacerIndex - 1);
                Controls.SetChildIndex(spacer, hoveredSpacerIndex - 2);
            }

            _clearButton.BringToFront();
        }
        /// <summary>
        /// Shared last step of a drop, a menu pick and a rebuild. It adds a group only if a target
        /// spacer is set. It then always runs UpdateSpacers, which also rewrites GroupByIndex, and
        /// resets the hover, the exclusions and the group highlights.
        /// </summary>
        private void DropCol(DisplayColumn col)
        {
            if (_spacerHover != null)
            {
                AddGroup(col);
            }
            UpdateSpacers();
            _spacerHover = null;
            _spacersToExclude.Clear();
            ClearButtonHighlights();

        }

        /// <summary>
        /// When hide is true, hides every child and fills the bar with the warning label. When hide
        /// is false, removes the label and shows everything again through UpdateSpacers, which also
        /// rewrites the columns' GroupByIndex. col is read only when hiding.
        /// </summary>
        private void HideAll(bool hide, DisplayColumn col)
        {

            // The message depends on the column's bound property type. A type in this set gets the
            // generic number message, and any other type gets a message naming the column. A
            // nullable numeric type is a different Type, so it gets the column-name message.
            var numericTypes = new HashSet<Type>
            {
                typeof(int),
                typeof(decimal),
                typeof(double),
                typeof(long),
                typeof(float),
                typeof(byte),
                typeof(sbyte),
                typeof(short),
                typeof(ushort),
                typeof(Int16),
                typeof(Int32),
                typeof(Int64),
                typeof(Double),
                typeof(Decimal),
            };

            if (hide)
            {
                foreach (var c in Controls)
                {
                    var ctrl = c as Control;
                    if (ctrl != null)
                    {
                        ctrl.Visible = false;
                    }


                    _lblNoDrop.Parent = this;
                    if (numericTypes.Contains(col.DataBoundProperty.PropertyType))
                    {
                        _lblNoDrop.Text = $"Grouping on number columns not allowed.";
                    }
                    else
                    {
                        _lblNoDrop.Text = $"Grouping on {col.ColumnHeader} not allowed.";
                    }
                    _lblNoDrop.Visible = true;
                    // Zero padding lets the fill-docked label cover the full width of the bar.
                    Padding = new Padding(0);
                }
            }
            else
            {
                _lblNoDrop.Visible = false;
                _lblNoDrop.Parent = null;
                Padding = new Padding(0, 0, 5, 0);
                UpdateSpacers();
            }
        }

        private void Group_OnCloseClick(object sender, EventArgs e)
        {
            var group = sender as Group;
            if (group != null)
            {
                RemoveGroup(group);
            }
        }
        /// <summary>
        /// Detaching before disposing takes the group out of Controls. UpdateSpacers then merges
        /// the two spacers that met and renumbers the remaining levels.
        /// </summary>
        private void RemoveGroup(Group group)
        {
            group.Parent = null;
            group.Dispose();
            UpdateSpacers();
        }

        #endregion

        /// <summary>
        /// When there are no groups, draws the hint text just to the right of the first spacer and
        /// the plus button, vertically centered.
        /// </summary>
        private void GroupingControl_Paint(object sender, PaintEventArgs e)
        {
            if (GetAllGroups().Count == 0)
            {
                var rect = new Rectangle(_spacerWidth + 1 + _plusButton.Width, 0, Width - _spacerWidth - _plusButton.Width - 1, Height);
                var emptyFont = new Font("Segoe UI", 9.0F, FontStyle.Italic, GraphicsUnit.Point);

                TextRenderer.DrawText(e.Graphics, "Drag column headers here to group", emptyFont, rect, ThemeColors.White, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
            }

        }

        /// <summary>
        /// Spacers copy the bar's back color in UpdateSpacers, so that runs first. The two buttons
        /// then get an empty idle fill, plus hover and press colors brightened 20 and 40 percent
        /// from the back color.
        /// </summary>
        private void GroupingControl_BackColorChanged(object sender, EventArgs e)
        {
            UpdateSpacers();
            // Scales each channel by 1 + percMove/100 and truncates, capping at 255 when the
            // percentage is positive. For R 100, G 150, B 230 at 20 percent the results are 120,
            // 180, and 276 capped to 255. FromArgb with three values gives an opaque color, so the
            // source alpha is dropped.
            Func<Color, int, Color> func = (baseColor, percMove) =>
            {
                var perc = percMove / 100.0 + 1;
                int newRed;
                int newGreen;
                int newBlue;
                if (percMove >= 1)
                {
                    newRed = (int)Math.Min(baseColor.R * perc, 255);
                    newGreen = (int)Math.Min(baseColor.G * perc, 255);
                    newBlue = (int)Math.Min(baseColor.B * perc, 255);

                }
                else
                {
                    newRed = (int)(baseColor.R * perc);
                    newGreen = (int)(baseColor.G * perc);
                    newBlue = (int)(baseColor.B * perc);

                }
                return Color.FromArgb(newRed, newGreen, newBlue);
            };

            // Color.Empty has zero alpha, so the idle fill draws nothing and the bar's back color
            // shows through.
            _clearButton.ButtonBackColor = Color.Empty;
            _clearButton.ButtonOverColor = func(BackColor, 20);
            _clearButton.ButtonDownColor = func(BackColor, 40);

            _plusButton.ButtonBackColor = Color.Empty;
            _plusButton.ButtonOverColor = func(BackColor, 20);
            _plusButton.ButtonDownColor = func(BackColor, 40);
        }

        /// <summary>
        /// The drop lands at _spacerHover as DragOver left it. If no spacer is hovered, DropCol
        /// adds nothing but still resets the bar.
        /// </summary>
        private void GroupingControl_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("DisplayColumn"))
            {
                var col = e.Data.GetData("DisplayColumn") as DisplayColumn;
                if (col != null)
                {
                    DropCol(col);
                }
            }
        }



        /// <summary>
        /// Accepts only a payload carrying a column plus a Source equal to that column's existing
        /// group (a reorder) or to the table's DataGrid. For a column that does not allow grouping,
        /// HideAll shows the warning and the method returns without setting the effect. When the
        /// dragged column already has a group, that group is highlighted and the spacers on both of
        /// its sides are excluded as targets.
        /// </summary>
        private void GroupingControl_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("DisplayColumn"))
            {
                var col = e.Data.GetData("DisplayColumn") as DisplayColumn;
                if (col != null)
                {
                    if (!e.Data.GetDataPresent("Source"))
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }

                    // GetGroup returns null for a column with no group, so for a header drag only
                    // the DataGrid comparison can match.
                    if (e.Data.GetData("Source") != GetGroup(col) && e.Data.GetData("Source") != _table.DataGrid)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }

                    if (!col.AllowGroupBy)
                    {
                        HideAll(true, col);
                        return;
                    }

                    var group = GetGroup(col);


                    if (group != null)
                    {
                        group.Highlight = true;

                        _spacersToExclude.Clear();

                        var index = Controls.IndexOf(group);
                        // The group must have a spacer directly on each side before either spacer
                        // is excluded.
                        if (index > 0 && index < (Controls.Count - 1))
                        {
                            var spacerBefore = Controls[index - 1] as GSpacer;
                            if (spacerBefore != null)
                            {
                                var spacerAfter = Controls[index + 1] as GSpacer;
                                if (spacerAfter != null)
                                {
                                    _spacersToExclude.Add(spacerBefore);
                                    _spacersToExclude.Add(spacerAfter);
                                }
                            }
                        }
                    }

                    e.Effect = DragDropEffects.Move;
                    return;
                }
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Reverses what the drag set up: clears the hover and the exclusions, removes the warning
        /// label and drops every group's highlight.
        /// </summary>
        private void GroupingControl_DragLeave(object sender, EventArgs e)
        {
            if (_spacerHover != null)
            {
                _spacerHover.Hover = false;
                _spacerHover = null;
                _spacersToExclude.Clear();
            }
            if (_lblNoDrop.Visible)
            {
                HideAll(false, null);
            }
            foreach (var c in Controls)
            {
                var g = c as Group;
                if (g != null)
                {
                    g.Highlight = false;
                }
            }
        }

        /// <summary>
        /// Chooses the spacer where a group would land. e.X and e.Y are screen coordinates and are
        /// converted to client coordinates for the hit test. Empty space and the two buttons map to
        /// the last spacer, so the drop appends. Over a group, the left half picks the spacer at
        /// index + 1, to its left on screen, and the right half picks the one at index - 1, to its
        /// right.
        /// </summary>
        private void GroupingControl_DragOver(object sender, DragEventArgs e)
        {
            var mousePos = new Point(e.X, e.Y);
            GSpacer selectedSpacer = null;
            if (e.Effect == DragDropEffects.None)
            {
                return;
            }

            var ctrl = GetChildAtPoint(PointToClient(mousePos));
            if (ctrl == null || ctrl is CloseButton || ctrl is PlusButton)
            {
                ctrl = FindLastSpacer();
            }
            if (ctrl is GSpacer)
            {
                selectedSpacer = (GSpacer)ctrl;
            }
            else
            {
                var group = ctrl as Group;
                if (group != null)
                {
                    mousePos = group.PointToClient(mousePos);
                    var index = Controls.IndexOf(group);
                    if (mousePos.X < group.Width / 2)
                    {
                        selectedSpacer = (GSpacer)Controls[index + 1];
                    }
                    else
                    {
                        selectedSpacer = (GSpacer)Controls[index - 1];
                    }
                }
            }

            // Acts only when the target changes. The old spacer loses its arrow, and the new one
            // gets it unless it is one of the excluded spacers beside the dragged group; in that
            // case no target is set.
            if (selectedSpacer != _spacerHover)
            {
                if (_spacerHover != null)
                {
                    _spacerHover.Hover = false;
                }
                _spacerHover = null;
                if (!_spacersToExclude.Contains(selectedSpacer))
                {
                    _spacerHover = selectedSpacer;
                    if (_spacerHover != null)
                    {
                        _spacerHover.Hover = true;
                    }
                }
            }
        }

        #region SW methods
        /// <summary>
        /// Binds the bar to a table and rebuilds its groups from the columns. Removing the handler
        /// before adding it keeps repeated Setup calls on the same grid from subscribing twice.
        /// </summary>
        internal void Setup(IswTable table)
        {
            _table = table;

            _table.DataGrid.ColumnTemplateChanged -= DataGrid_ColumnTemplateChanged;
            _table.DataGrid.ColumnTemplateChanged += DataGrid_ColumnTemplateChanged;

            UpdateGroupedColumns();
        }

        /// <summary>
        /// Any change to the grid's column template rebuilds the groups from the columns' current
        /// GroupByIndex.
        /// </summary>
        private void DataGrid_ColumnTemplateChanged(object sender, EventArgs e)
        {
            UpdateGroupedColumns();
        }
        #endregion

        /// <summary>
        /// Clears the groups without touching GroupByIndex, then re-adds every column whose level
        /// is above -1, in ascending order. Each column is appended at the last spacer, so level 0
        /// ends up leftmost and stored levels 0 and 3 come back as 0 and 1. ToList fixes the column
        /// list before the loop, so the level rewrites done by each DropCol do not change which
        /// columns are added. Errors are logged rather than thrown.
        /// </summary>
        internal void UpdateGroupedColumns()
        {
            try
            {
                ClearAllGroups(false);

                var cols = _table.DisplayColumns.Where(x => x.GroupByIndex > -1).ToList();
                if (cols.Count > 1)
                {
                    cols = cols.OrderBy(x => x.GroupByIndex).ToList();
                }

                foreach (var col in cols)
                {
                    if (!ColExist(col))
                    {
                        _spacerHover = FindLastSpacer();
                        DropCol(col);
                    }
                }
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateGroupedColumns));
            }
        }
    }


}
