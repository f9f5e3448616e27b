/*
 * Draws a themed WinForms label as a row of columns, each described by a LabelItem with small
 * upper text, larger lower text, an optional image, a tooltip and a click handler. Subclasses fill
 * _items, and SetRectangles turns Width, Height, edit mode and edit type into a rectangle for each
 * visible column plus edit and close button areas. OnPaint and the mouse handlers read those
 * rectangles. Resizing and EditType changes recompute the layout, while mouse movement and clicks
 * hit-test the cursor and repaint to show hover highlights. In edit mode, clicks on the buttons
 * raise EditItem or RemoveItem, or start an account load.
 */
using MITEVEX.Engine.Logging;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using Sandwich.Extensions;
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public abstract class swAutomationLabel : Label
    {
        /// <summary>
        /// Holds the bound display object; the generic subclass sets it on every update and casts
        /// it back through DataItem.
        /// </summary>
        public object DataObject;
        protected enum EditItemType { EditItem, LoadAccount, Loading }

        //properties
        public event EventHandler RemoveItem;
        public event EventHandler EditItem;
        /// <summary>
        /// Unlike EditType, setting this does not recompute rectangles, so the layout only follows
        /// on the next SetRectangles call, such as on resize or a data update.
        /// </summary>
        public bool EditMode { get { return _editMode; } set { _editMode = value; } }
        /// <summary>
        /// The setter relayouts because the edit button is 30 pixels wide for EditItem but 60 for
        /// the text-based types.
        /// </summary>
        protected EditItemType EditType { 
            get => _editType;
            set {
                _editType = value;
                SetRectangles();
            }
        }
        public Guid LabelGuid { get; private set; }

        /// <summary>
        /// colors for text
        /// </summary>
        private Color _colorSmallFont = ThemeColors.DGV_ForeColorCurrency;
        private Color _colorBigFont = ThemeColors.DGV_ForeColor;

        /// <summary>
        /// fonts of text
        /// </summary>
        private Font _smallFont = new("Segoe UI", 8f);
        private Font _bigFont = new("Segoe UI", 9f);

        /// <summary>
        /// heights and sizes of left label and buttons
        /// </summary>
        private int _buySellWidth = 10;
        /// <summary>
        /// Coloured strip at the left edge; it is 6 wide while _buySellWidth reserves 10, leaving a
        /// gap before the first column.
        /// </summary>
        private Rectangle _buySellRect;
        private Rectangle _closeRect;
        private Rectangle _editRect;

        private int _imageWidth = 20;

        /// <summary>
        /// padding for text
        /// </summary>
        private int _cellLeftPadding = 10;
        private int _startHeight = 6;
        private int _smallFontHeight;
        private int _bigFontHeight;

        protected BuySell _buySell;
        private bool _editMode = true;
        /// <summary>
        /// Indexed by column; null slots are allowed and skipped by layout, painting and
        /// hit-testing.
        /// </summary>
        protected LabelItem[] _items; //array items have display info
        private EditItemType _editType;
        /// <summary>
        /// Read inside the base constructor before any subclass constructor body runs, so the
        /// override must not depend on state that a subclass constructor sets.
        /// </summary>
        protected abstract int _numOfColumns { get; } //of labels
        ToolTip toolTip = new ToolTip();

        protected swAutomationLabel()
        {
            // Slots start empty; subclasses fill them, typically in UpdateColumns.
            _items = new LabelItem[_numOfColumns];
            LabelGuid = Guid.NewGuid();

            Font = new Font("Segoe UI", 9f);
            BackColor = ThemeColors.Automation_DisplayLabelBackColor;
            ForeColor = ThemeColors.LBL_TitleColor;
            Dock = DockStyle.Top;
            TextAlign = ContentAlignment.MiddleLeft;
            Margin = new Padding(10, 0, 10, 0);
            MinimumSize = new Size(0, 40);

            //get font height
            string testStr = "Test";
            // Line heights from a sample string place the big text directly under the small text
            // when painting.
            _smallFontHeight = TextRenderer.MeasureText(testStr, _smallFont, new Size(500, 500), TextFormatFlags.NoPadding).Height;
            _bigFontHeight = TextRenderer.MeasureText(testStr, _bigFont, new Size(500, 500), TextFormatFlags.NoPadding).Height;
        }

        //set rectangles (bounds) for drawing
        protected void SetRectangles()
        {
            //buysell
            _buySellRect = new Rectangle(0, 1, 6, Height - 2);

            //close
            int closeWidth = _editMode ? 30 : 0;
            // The close button sits flush right, and the edit button sits just left of it; both
            // collapse to zero width outside edit mode.
            _closeRect = new Rectangle(Width - closeWidth, 0, closeWidth, Height);

            //edit
            int _editWidth = _editMode ? (_editType == EditItemType.EditItem ? 30 : 60) : 0;
            _editRect = new Rectangle(Width - closeWidth - _editWidth, 0, _editWidth, Height);

            //calculate space for other items
            IEnumerable<LabelItem> columns = _items.Where(x => x != null);
            // In edit mode, only items flagged DisplayInEditMode take space; since that flag
            // defaults to false, new items are hidden in edit mode unless a subclass sets it.
            if (_editMode)
            {
                columns = columns.Where(x => x.DisplayInEditMode == true);
            }
            // Example: Width 400 in edit mode with EditItem gives availWidth 400 - (10 + 30 + 30)
            // = 330. One fixed column of 50 leaves 280 flexible pixels, and weights 1 and 3 then
            // get 70 and 210.
            int availWidth = Width - (_buySellWidth + _closeRect.Width + _editRect.Width);
            int fixedWidths = columns.Where(x => x.IsFixedWidth == true).Sum(x => x.FixedWidth);
            int flexibleWidthTotal = availWidth - fixedWidths;
            // Summed only over flexible columns; when there are none, the division below is never
            // reached because every item takes its fixed width.
            int variableWidth = columns.Where(x => x.IsFixedWidth == false).Sum(x => x.VariableWithWeight);

            //set starting position
            int startPos = _buySellWidth;
            foreach (LabelItem item in columns)
            {
                // Casting to int truncates, so a few pixels can stay unused at the right end of
                // the flexible area.
                int colWidth = item.IsFixedWidth ? item.FixedWidth : (int)(((float)item.VariableWithWeight / variableWidth) * flexibleWidthTotal);
                item.DisplayRectangle = new Rectangle(startPos, 0, colWidth, Height);
                // Columns are laid out left to right in array order, starting after the buy/sell
                // strip.
                startPos += colWidth;
            }
        }

        protected Color GetBigFontColor()
        {
            return _colorBigFont;
        }

        //text for button panels
        private string GetEditTypeString(EditItemType type)
        {
            switch (type)
            {
                case EditItemType.EditItem: return "✏️";
                case EditItemType.LoadAccount: return "Load\r\nAccount";
                case EditItemType.Loading: return "Loading...";
                default: return "";
            }
        }


        #region override methods

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // All drawing helpers below are local lambdas that close over e.Graphics and the
                // shared fonts and colours.
                base.OnPaint(e);

                //make action when drawing buttons
                Action<string, Rectangle> DrawButtonPanel = (character, rect) =>
                {
                    //highlight if over rectangle
                    if (rect.Contains(PointToClient(Cursor.Position)))
                    {
                        // Rectangle is a struct, so this shrinks only the local copy into an inset
                        // highlight, not the stored button bounds.
                        rect.Inflate(-2, -5);
                        e.Graphics.FillRectangle(new SolidBrush(BackColor.ShiftColor(20)), rect);
                    }
                    // The glyph or text is centred in the button area, or in the inset area when
                    // hovered.
                    TextRenderer.DrawText(e.Graphics, character, _bigFont, rect, ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                };

                //make an action to draw text
                Action<string, Color, bool, HorizontalAlignment, Rectangle> DrawSmallText = (text, color, hasImage, alignment, bounds) =>
                {
                    // Small text forms the upper line, offset _startHeight from the top and
                    // shifted right of any image by _imageWidth.
                    Rectangle rect = bounds;
                    if (hasImage)
                    {
                        rect.X += _imageWidth;
                        rect.Width -= _imageWidth;
                    }

                    rect.Y += _startHeight;
                    TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.WordEllipsis | TextFormatFlags.NoPadding;
                    switch (alignment)
                    {
                        case HorizontalAlignment.Center: flags |= TextFormatFlags.HorizontalCenter; break;
                        case HorizontalAlignment.Left: flags |= TextFormatFlags.Left; break;
                        case HorizontalAlignment.Right: flags |= TextFormatFlags.Right; break;
                    }

                    if (alignment == HorizontalAlignment.Right)
                    {
                        flags |= TextFormatFlags.Right;
                    }

                    TextRenderer.DrawText(e.Graphics, text, _smallFont, rect, color, flags);
                };

                Action<string, Color, bool, HorizontalAlignment, Rectangle> DrawBigText = (text, color, hasImage, alignment, bounds) =>
                {
                    Rectangle rect = bounds;
                    if (hasImage)
                    {
                        rect.X += _imageWidth;
                        rect.Width -= _imageWidth;
                    }

                    // Big text forms the lower line, starting one measured small-font height below
                    // where the small line starts.
                    rect.Y += _startHeight + _smallFontHeight;
                    TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.WordEllipsis | TextFormatFlags.NoPadding;
                    switch (alignment)
                    {
                        case HorizontalAlignment.Center: flags |= TextFormatFlags.HorizontalCenter; break;
                        case HorizontalAlignment.Left: flags |= TextFormatFlags.Left; break;
                        case HorizontalAlignment.Right: flags |= TextFormatFlags.Right; break;
                    }
                    TextRenderer.DrawText(e.Graphics, text, _bigFont, rect, color, flags);
                };

                Action<DoubleLabelItem, Color, Color, Color> DrawDoubleLabelItem = (doubleLabelItem, smallFontColor, smallValueColor, bigValueColor) =>
                {
                    // Draws two label/value pairs: labels on the left, with each value starting
                    // after the wider of the two labels so that both values line up.
                    Rectangle rect = doubleLabelItem.DisplayRectangle;

                    if (doubleLabelItem.Image != null)
                    {
                        rect.X += _imageWidth;
                        rect.Width -= _imageWidth;
                    }

                    TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.WordEllipsis | TextFormatFlags.NoPadding;
                    Size sizeSmalltext = TextRenderer.MeasureText(doubleLabelItem.SmallText, _smallFont, new Size(500, 500), flags);
                    // Both labels are measured with the small font. For example, widths 40 and 55
                    // put both values at the label start plus 55.
                    Size sizeBigText = TextRenderer.MeasureText(doubleLabelItem.BigText, _smallFont, new Size(500, 500), flags);
                    int maxTextwidth = Math.Max(sizeSmalltext.Width, sizeBigText.Width);

                    rect.Y += _startHeight;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.SmallText, _smallFont, rect, smallFontColor, flags);

                    rect.X += maxTextwidth;
                    rect.Width -= maxTextwidth;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.SmallTextValue, _smallFont, rect, smallValueColor, flags);

                    // Moves down a line and back to the label column before drawing the lower
                    // pair.
                    rect.Y += _smallFontHeight;
                    rect.X -= maxTextwidth;
                    rect.Width += maxTextwidth;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.BigText, _bigFont, rect, smallFontColor, flags);

                    rect.X += maxTextwidth;
                    rect.Width -= maxTextwidth;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.BigTextValue, _bigFont, rect, bigValueColor, flags);
                };
                Action<Rectangle> DrawRectangle = (Rectangle rect) =>
                {
                };

                //fillbuysell

                if (_buySell != BuySell.N)
                {
                    // B draws green; any other value except N draws red.
                    Color col = _buySell == BuySell.B ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
                    e.Graphics.FillRectangle(new SolidBrush(col), _buySellRect);

                }

                //fill rectangles
                for (int i = 0; i < _items.Length; i++)
                {
                    LabelItem item = _items[i];
                    if (item == null)
                    {
                        continue;
                    }
                    // Matches SetRectangles: items hidden in edit mode were not laid out there, so
                    // they are not drawn either.
                    if (!item.DisplayInEditMode && _editMode)
                    {
                        continue;
                    }

                    if (item.Clickable)
                    {
                        // Hover highlight for clickable items, inset 5 pixels vertically.
                        if (item.DisplayRectangle.Contains(PointToClient(Cursor.Position)))
                        {
                            Rectangle newRect = item.DisplayRectangle;
                            newRect.Inflate(0, -5);
                            e.Graphics.FillRectangle(new SolidBrush(BackColor.ShiftColor(20)), newRect);
                        }
                    }

                    DrawRectangle(item.DisplayRectangle);

                    //display picture
                    bool hasPicture = false;
                    if (item.Image != null)
                    {
                        // The image is centred vertically and drawn at its natural size at the
                        // left of the column.
                        int yValue = item.DisplayRectangle.Y + ((item.DisplayRectangle.Height - item.Image.Height) / 2);
                        int xValue = item.DisplayRectangle.X;
                        //if text is empty then center image instead of top left (start treaning text like title row text)
                        if (String.IsNullOrEmpty(item.SmallText) && String.IsNullOrEmpty(item.BigText))
                        {
                            // With no text at all, the image is also centred horizontally in the
                            // column.
                            xValue = item.DisplayRectangle.X + ((item.DisplayRectangle.Width - item.Image.Width) / 2);
                        }
                        e.Graphics.DrawImage(item.Image, new Point(xValue, yValue));
                        hasPicture = true;
                    }

                    // A per-item colour overrides the themed colour for the lower text only.
                    var bigFontColorToUse = item.BigTextColor.HasValue ? item.BigTextColor.Value : _colorBigFont;

                    if (item is DoubleLabelItem doubleLabelItem)
                    {
                        // For double items, the labels use the small-font colour, the upper value
                        // uses the plain big-font colour, and only the lower value gets the
                        // override.
                        DrawDoubleLabelItem(doubleLabelItem, _colorSmallFont, _colorBigFont, bigFontColorToUse);
                    }
                    else
                    {
                        HorizontalAlignment horzAlignment = item.CenterText ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                        DrawSmallText(item.SmallText, _colorSmallFont, hasPicture, horzAlignment, item.DisplayRectangle);
                        DrawBigText(item.BigText, bigFontColorToUse, hasPicture, horzAlignment, item.DisplayRectangle);
                    }
                }

                // Buttons are drawn after the columns so they paint over any column that overlaps
                // them.
                if (_editMode)
                {
                    DrawButtonPanel(GetEditTypeString(_editType), _editRect);
                    DrawRectangle(_editRect);

                    DrawButtonPanel("✕", _closeRect);
                    DrawRectangle(_closeRect);
                }
            }
            catch (Exception exp)
            {
                // Paint errors are logged and swallowed so that a failing repaint does not
                // propagate out of the paint handler.
                Loggers.Instance?.LoggerSync?.Error_UI(exp, "OnPaint");
            }
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // Every rectangle depends on Width and Height, so the layout is rebuilt on each
                // size change.
                SetRectangles();
            }
            catch (Exception exp)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exp, "OnResize");
            }
        }

        /// <summary>
        /// Because this handler is async void, the try block must cover the awaited load so that
        /// its exceptions are logged rather than lost.
        /// </summary>
        protected override async void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                base.OnMouseClick(e);
                if (_editMode)
                {
                    if (_editRect.Contains(e.Location))
                    {
                        // The edit button's meaning follows EditType: it raises EditItem, or it
                        // starts an account load.
                        if (_editType == EditItemType.EditItem)
                        {
                            EditItem?.Invoke(this, EventArgs.Empty);
                        }
                        else if (_editType == EditItemType.LoadAccount)
                        {
                            // Account loading is only attempted on swAutomationActionLabel
                            // instances; on other labels, the LoadAccount click just repaints.
                            if (this is swAutomationActionLabel)
                            {
                                var autoActionLabel = this as swAutomationActionLabel;
                                // Switching to Loading relayouts and repaints the button at once,
                                // so the text changes before the await yields.
                                EditType = EditItemType.Loading;
                                Invalidate(_editRect);
                                // Loads only the account bound to this label, identified by its
                                // UniqueId.
                                await AlgoUIHelper.LoadAccounts(new List<string>() { autoActionLabel.Account.UniqueId });
                            }
                        }
                        Invalidate();
                        return;
                    }
                    else if (_closeRect.Contains(e.Location))
                    {
                        // Raising RemoveItem leaves removal to the subscriber; the label does not
                        // remove itself.
                        RemoveItem?.Invoke(this, EventArgs.Empty);
                        Invalidate();
                        return;
                    }
                }
                // Clicks outside the buttons go to the first clickable item under the cursor, and
                // such a click stops further handling.
                IEnumerable<LabelItem> items = _items.Where(x => x != null && x.Clickable);
                if (items.Any())
                {
                    // Hit-testing uses the current cursor position rather than e.Location.
                    var item = items.FirstOrDefault(x => x.DisplayRectangle.Contains(PointToClient(Cursor.Position)));
                    if (item != null)
                    {
                        item.Click();
                        return;
                    }
                }

                // For items that have tooltip text, clicking shows that text in a message box,
                // titled "Help" when no title is set.
                IEnumerable<LabelItem> tooltips = _items.Where(x => x != null && !String.IsNullOrEmpty(x.TooltipText));
                if (tooltips.Any())
                {
                    var item = tooltips.FirstOrDefault(x => x.DisplayRectangle.Contains(PointToClient(Cursor.Position)));
                    if (item != null)
                    {
                        CustomControls.swMessageBox.Show(item.TooltipText, item.TooltipTitle ?? "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                Invalidate();
            }
            catch (Exception exp)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exp, "OnMouseClick");
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                // Repainting on leave clears any hover highlight left from the last mouse
                // position.
                Invalidate();
            }
            catch (Exception exp)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exp, "OnMouseLeave");
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                bool overItem = false;

                // Finds the first item with non-blank tooltip text under the cursor; null slots
                // are skipped through the null-conditional check.
                foreach (var item in _items)
                {
                    if (String.IsNullOrWhiteSpace(item?.TooltipText))
                    {
                        continue;
                    }
                    if (item.DisplayRectangle.Contains(PointToClient(Cursor.Position)))
                    {
                        overItem = true;

                        // If the tooltip already shows this item's text, it is left alone so that
                        // it is not reset on every mouse move.
                        if (toolTip.GetToolTip(this) == item.TooltipText)
                        {
                            break;
                        }

                        this.Cursor = System.Windows.Forms.Cursors.Help;
                        toolTip.Tag = item;
                        toolTip.ToolTipTitle = item.TooltipTitle ?? "";
                        toolTip.ToolTipIcon = item.ToolTipIcon;
                        toolTip.SetToolTip(this, item.TooltipText);
                        break;
                    }
                }
                // Off every tooltip item, the cursor and tooltip are reset.
                if (!overItem)
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    toolTip.Tag = null;
                    toolTip.SetToolTip(this, "");
                }

                // Repaints on every move so that the hover highlights track the cursor.
                Invalidate();
            }
            catch (Exception exp)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exp, "OnMouseMove");
            }
        }
        #endregion

        #region NESTED CLASSES

        /// <summary>
        /// Describes one column; layout writes DisplayRectangle, and painting and hit-testing read
        /// it.
        /// </summary>
        protected class LabelItem
        {
            public event EventHandler OnClick;

            public void Click()
            {
                OnClick?.Invoke(this, EventArgs.Empty);
            }

            /// <summary>
            /// the rectangle into which to draw stuff
            /// </summary>
            public Rectangle DisplayRectangle { get; set; }
            public string SmallText { get; set; }
            public string BigText { get; set; }
            public Image Image { get; set; }
            public bool CenterText { get; set; }
            public bool Clickable { get; set; }
            public bool DisplayInEditMode { get; set; }
            /// <summary>
            /// Fixed columns use FixedWidth; the rest share the remaining space in proportion to
            /// VariableWithWeight, which defaults to 1, so they split it equally.
            /// </summary>
            public bool IsFixedWidth { get; set; } = false;
            public int FixedWidth { get; set; } = 0;
            public int VariableWithWeight { get; set; } = 1;
            public Color? BigTextColor { get; set; }
            public ToolTipIcon ToolTipIcon { get; set; }
            public string TooltipTitle { get; set; }
            public string TooltipText { get; set; }
        }

        /// <summary>
        /// Adds values drawn to the right of SmallText and BigText, forming two label/value rows.
        /// </summary>
        protected class DoubleLabelItem : LabelItem
        {
            public string SmallTextValue { get; set; }
            public string BigTextValue { get; set; }
        }

        #endregion
    }
}
