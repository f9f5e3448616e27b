/*
 * Draws a label row split into columns, each with a small caption line over a larger text line and
 * an optional image, plus a coloured stripe on the left and, in edit mode, edit and close buttons
 * at the right edge. Derived classes fill _items, SetRectangles lays them out from left to right
 * by fixed width or weight, and OnPaint draws each item into its rectangle. The mouse handlers
 * hit-test against the same rectangles: moves update hover fills and tooltips, and clicks go to
 * the edit, close, item-click or help-box actions. Each override catches its own exceptions and
 * passes them to the UI logger instead of throwing from an async void handler.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public abstract class swAutomationLabel : Label
    {
        /// <summary>
        /// Sets what the edit button shows and how wide it is: EditItem draws a pencil in 30
        /// pixels, while LoadAccount and Loading draw text in 60 pixels.
        /// </summary>
        protected enum EditItemType
        {
            EditItem,
            LoadAccount,
            Loading
        }
        /// <summary>
        /// One column of the row; SetRectangles writes its DisplayRectangle, and OnPaint and the
        /// mouse handlers read that rectangle for drawing and hit-testing.
        /// </summary>
        protected class LabelItem
        {
            public event EventHandler OnClick;

            // Store item's rectangle area on the label
            public Rectangle DisplayRectangle { get; set; }
            /// <summary>
            /// This item's share of the leftover width when IsFixedWidth is false; it is ignored
            /// for fixed-width items.
            /// </summary>
            public int VariableWithWeight { get; set; } = 1;
            public string SmallText { get; set; }
            public string BigText { get; set; }
            public Image? Image { get; set; }
            public bool CenterText { get; set; } = false;
            public bool Clickable { get; set; }
            /// <summary>
            /// When edit mode is on, only items with this flag set are laid out and drawn; all
            /// other items are skipped.
            /// </summary>
            public bool DisplayInEditMode { get; set; }
            public bool IsFixedWidth { get; set; }
            /// <summary>
            /// Pixel width, used only when IsFixedWidth is true; it is also subtracted from the
            /// total before the weighted items share what is left.
            /// </summary>
            public int FixedWidth { get; set; }
            /// <summary>
            /// Overrides the default big-text colour for this item; null falls back to the theme
            /// title colour.
            /// </summary>
            public Color? BigTextColor { get; set; } = null;
            // Tooltip
            public ToolTipIcon ToolTipIcon { get; set; }
            public string? TooltipTitle { get; set; }
            public string? TooltipText { get; set; }
            /// <summary>
            /// OnMouseClick calls this when a click lands in DisplayRectangle and Clickable is
            /// true.
            /// </summary>
            public void Click()
            {
                OnClick?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Draws two caption/value pairs, one per line, with both values lined up in a column after
        /// the wider of the two captions.
        /// </summary>
        protected class DoubleLabelItem : LabelItem
        {
            public string SmallTextValue { get; set; }
            public string BigTextValue { get; set; }
        }
        /// <summary>
        /// Holds the data being displayed; the generic subclass sets it and casts it back through
        /// DataItem.
        /// </summary>
        public object? DataObject;
        // Rectangles for different areas
        Rectangle _buySellRect, _closeRect, _editRect;
        // Settings
        Color _colorSmallFont = Theming.ThemeColors.LBL_DMASubText;
        Color _colorBigFont = Theming.ThemeColors.LBL_DMATitle;
        Font _smallFont = new Font("Segoe UI", 8);
        /// <summary>
        /// Fixed fonts for the two text lines; the constructor measures them to set the vertical
        /// spacing.
        /// </summary>
        Font _bigFont = new Font("Segoe UI", 9);

        // Height Information
        int _smallFontHeight = 0;
        /// <summary>
        /// Line height of each font, measured in the constructor; the big line starts
        /// _smallFontHeight below the small one.
        /// </summary>
        int _bigFontHeight = 0;
        // Width info
        int _buySellWidth = 10;
        /// <summary>
        /// _imageWidth is the space reserved to the left of the text when an item has an image;
        /// _startHeight is the top offset of the first text line.
        /// </summary>
        int _imageWidth = 20;
        int _cellLeftPadding = 10;
        int _startHeight = 6;

        // Edit
        public event EventHandler? RemoveItem;
        public event EventHandler? EditItem;
        /// <summary>
        /// Changing EditMode does not recompute the layout. The new widths of the edit and close
        /// areas take effect at the next SetRectangles call, which happens on resize, on a data
        /// update or when EditType is set.
        /// </summary>
        public bool EditMode
        {
            get => _editMode;
            set { _editMode = value; }
        }
        /// <summary>
        /// Labels start in edit mode.
        /// </summary>
        bool _editMode = true;
        EditItemType _editType = EditItemType.EditItem;
        /// <summary>
        /// Setting this recomputes the rectangles at once, because the width of the edit area
        /// depends on the type.
        /// </summary>
        protected EditItemType EditType
        {
            get { return _editType; }
            set
            {
                _editType = value;
                SetRectangles();
            }
        }

        // Store the items you want to draw
        protected MITEVEX.Models.EngineModels.BuySell _buySell = MITEVEX.Models.EngineModels.BuySell.None;
        /// <summary>
        /// Column count set by the derived class; it fixes the length of _items when the base
        /// constructor runs.
        /// </summary>
        protected abstract int _numOfColumns { get; }
        /// <summary>
        /// Slots may stay null, and every consumer skips null entries, so a derived class fills
        /// only the columns it uses.
        /// </summary>
        protected LabelItem?[] _items;
        public Guid LabelGuid { get; private set; }

        // Tooltip
        ToolTip toolTip = new ToolTip();
        // Constructor
        protected swAutomationLabel()
        {
            // _numOfColumns is read here, inside the base constructor, so its override must not
            // depend on anything set in a derived constructor body.
            _items = new LabelItem?[_numOfColumns];
            LabelGuid = Guid.NewGuid();
            Font = new Font("Segoe UI", 9);
            BackColor = Theming.ThemeColors.Automation_DisplayLabelBackColor;
            ForeColor = Theming.ThemeColors.LBL_TitleColor;
            Dock = DockStyle.Fill;
            TextAlign = ContentAlignment.MiddleLeft;
            this.Margin = new Padding(10, 0, 10, 0);
            this.MinimumSize = new Size(0, 40);
            string testText = "Test";
            // Measuring a sample string with NoPadding gives the line height of each font, which
            // OnPaint uses to stack the big text under the small text.
            _smallFontHeight = TextRenderer.MeasureText(testText, _smallFont, new Size(500, 500), TextFormatFlags.NoPadding).Height;
            _bigFontHeight = TextRenderer.MeasureText(testText, _bigFont, new Size(500, 500), TextFormatFlags.NoPadding).Height;
        }
        /// <summary>
        /// Lays out the right-hand buttons first, then shares the remaining width among the items.
        /// Example: Width 400 in edit mode with type EditItem puts close at x 370 and edit at x
        /// 340, each 30 wide. The reserved width is 10 + 30 + 30 = 70. A fixed item of 50 leaves
        /// 280, and items weighted 1 and 3 get 70 and 210. In list order the items then start at x
        /// 10, 60 and 130.
        /// </summary>
        protected void SetRectangles()
        {
            // The stripe is 6 pixels wide and inset one pixel at top and bottom; _buySellWidth
            // (10) reserves room so the items start clear of it.
            _buySellRect = new Rectangle(0, 1, 6, Height - 2);
            int closeRectWidth = _editMode ? 30 : 0;
            _closeRect = new Rectangle(Width - closeRectWidth, 0, closeRectWidth, Height);
            // Nested conditional: outside edit mode the edit area is 0 wide; in edit mode it is 30
            // for EditItem and 60 for LoadAccount or Loading.
            int editRectWidth = _editMode ? _editType == EditItemType.EditItem ? 30 : 60 : 0;
            _editRect = new Rectangle(Width - closeRectWidth - editRectWidth, 0, editRectWidth, Height);
            // Uses the same filter as OnPaint, so only drawn items take up space; hidden items are
            // not given a new DisplayRectangle.
            var itemsToDraw = _items.Where(x => x != null);
            if (_editMode)
                itemsToDraw = itemsToDraw.Where(x => x.DisplayInEditMode);

            // Calculate the total remaining width for non-fixed width items
            int totalFixedWidth = _buySellWidth + _closeRect.Width + _editRect.Width;
            int fixedWidthCount = itemsToDraw.Where(x => x.IsFixedWidth).Sum(x => x.FixedWidth);
            // Goes negative when the fixed parts are wider than Width, and the weighted widths
            // then come out negative too.
            int remainingWidth = Width - totalFixedWidth - fixedWidthCount;

            int totalNonFixedWeight = itemsToDraw.Where(x => !x.IsFixedWidth).Sum(x => x.VariableWithWeight);

            // Assign widths to each item based on its properties
            int currentX = _buySellWidth;
            foreach (var item in itemsToDraw)
            {
                // The int cast truncates, so the weighted columns can add up to a few pixels less
                // than remainingWidth. The weight division runs only for non-fixed items, so when
                // every item is fixed it is never evaluated.
                int calculatedWidth = item.IsFixedWidth ? item.FixedWidth : (int)(((float)item.VariableWithWeight / totalNonFixedWeight) * remainingWidth);
                item.DisplayRectangle = new Rectangle(currentX, 0, calculatedWidth, Height);
                currentX += calculatedWidth;
            }
        }

        /// <summary>
        /// Gives derived classes the default big-text colour.
        /// </summary>
        protected Color GetBigFontColor()
        {
            return _colorBigFont;
        }

        /// <summary>
        /// Text drawn in the edit area for each edit type; the LoadAccount text is split over two
        /// lines by a CRLF.
        /// </summary>
        string GetEditTypeString(EditItemType type)
        {
            switch (type)
            {
                case EditItemType.EditItem:
                    return "✏️";
                case EditItemType.LoadAccount:
                    return "Load\r\nAccount";
                case EditItemType.Loading:
                    return "Loading...";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Draws the stripe, then each visible item (hover fill, image, text), then the edit and
        /// close buttons, using rectangles already computed by SetRectangles; nothing here changes
        /// the layout.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                // Draw the buySell rect
                if (_buySell != MITEVEX.Models.EngineModels.BuySell.None)
                {
                    // Buy is drawn green, and any other value except None is drawn red.
                    Color buySellColor = _buySell == MITEVEX.Models.EngineModels.BuySell.Buy ? Theming.ThemeColors.PositiveGreen : Theming.ThemeColors.NegativeRed;
                    e.Graphics.FillRectangle(new SolidBrush(buySellColor), _buySellRect);
                }


                // Local utilities //
                // text is the close text
                // rect is the close rect
                void drawEditItem(string text, Rectangle rect)
                {


                    // Hover is tested against the live cursor position, which is why the
                    // mouse-move and mouse-leave handlers repaint. The fill is inset 2 by 5
                    // pixels, and that smaller rectangle also becomes the bounds for the centred
                    // text.
                    if (rect.Contains(PointToClient(Cursor.Position)))
                    {
                        rect.Inflate(-2, -5);

                        e.Graphics.FillRectangle(new SolidBrush(Theming.ThemeColors.ShiftColor(this.BackColor, 20)), rect);
                    }

                    TextRenderer.DrawText(e.Graphics,
                                          text: text,
                                          font: _bigFont,
                                          bounds: rect,
                                          foreColor: this.ForeColor,
                                          flags: TextFormatFlags.HorizontalCenter |
                                                                          TextFormatFlags.VerticalCenter |
                                                                          TextFormatFlags.NoPadding);
                }
                // color is smallFontColor
                void drawSmallItem(string text, Color color, bool hasImage, HorizontalAlignment alignment, Rectangle bounds)
                {
                    // When an image sits at the cell's left edge, the text moves right by
                    // _imageWidth; it starts _startHeight below the top, and WordEllipsis trims
                    // text that overflows the cell.
                    Rectangle rect = bounds;
                    if (hasImage)
                    {
                        rect.X += _imageWidth;
                        rect.Width -= _imageWidth;
                    }
                    rect.Y += _startHeight;

                    TextFormatFlags flags = TextFormatFlags.WordEllipsis | TextFormatFlags.NoPadding;
                    switch (alignment)
                    {
                        case HorizontalAlignment.Left:
                            flags |= TextFormatFlags.Left;
                            break;
                        case HorizontalAlignment.Center:
                            flags |= TextFormatFlags.HorizontalCenter;
                            break;
                        case HorizontalAlignment.Right:
                            flags |= TextFormatFlags.Right;
                            break;
                    }
                    if (alignment == HorizontalAlignment.Right)
                    {
                        flags |= TextFormatFlags.Right;
                    }

                    TextRenderer.DrawText(e.Graphics, text, _smallFont, rect, color, flags);
                }
                void drawBigItem(string text, Color color, bool hasImage, HorizontalAlignment alignment, Rectangle bounds)
                {
                    Rectangle rect = bounds;
                    if (hasImage)
                    {
                        rect.X += _imageWidth;
                        rect.Width -= _imageWidth;
                    }
                    // The second line starts one small-font line below the first: for example, 6 +
                    // 13 = 19 if the small font measures 13 pixels.
                    rect.Y += _startHeight + _smallFontHeight;

                    TextFormatFlags flags = TextFormatFlags.WordEllipsis | TextFormatFlags.NoPadding;
                    switch (alignment)
                    {
                        case HorizontalAlignment.Left:
                            flags |= TextFormatFlags.Left;
                            break;
                        case HorizontalAlignment.Center:
                            flags |= TextFormatFlags.HorizontalCenter;
                            break;
                        case HorizontalAlignment.Right:
                            flags |= TextFormatFlags.Right;
                            break;
                    }

                    TextRenderer.DrawText(e.Graphics, text, _bigFont, rect, color, flags);
                }
                void drawDoubleLineItem(DoubleLabelItem doubleLabelItem, Color smallFontColor, Color smallValueColor, Color bigValueColor)
                {
                    var rect = doubleLabelItem.DisplayRectangle;
                    if (doubleLabelItem.Image != null)
                    {
                        rect.X += _imageWidth;
                        rect.Width -= _imageWidth;
                    }

                    TextFormatFlags flags = TextFormatFlags.WordEllipsis | TextFormatFlags.NoPadding;
                    // Both captions are measured so that the two values start at the same x, set
                    // by the wider caption.
                    var smallTextSize = TextRenderer.MeasureText(doubleLabelItem.SmallText,
                                                                 _smallFont,
                                                                 new Size(500, 500),
                                                                 flags);
                    var bigTextSize = TextRenderer.MeasureText(doubleLabelItem.BigText,
                                                                     _smallFont,
                                                                     new Size(500, 500),
                                                                     flags);
                    int maxWidhtForTitles = Math.Max(smallTextSize.Width, bigTextSize.Width);
                    rect.Y += _startHeight;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.SmallText, _smallFont, rect, smallFontColor, flags);
                    rect.X += maxWidhtForTitles;
                    rect.Width -= maxWidhtForTitles;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.SmallTextValue, _smallFont, rect, smallValueColor, flags);
                    rect.Y += _smallFontHeight;
                    // Steps back to the caption column for the second line, then forward again to
                    // draw its value.
                    rect.X -= maxWidhtForTitles;
                    rect.Width += maxWidhtForTitles;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.BigText, _bigFont, rect, smallFontColor, flags);
                    rect.X += maxWidhtForTitles;
                    rect.Width -= maxWidhtForTitles;
                    TextRenderer.DrawText(e.Graphics, doubleLabelItem.BigTextValue, _bigFont, rect, bigValueColor, flags);

                }
                void drawDebugRectangle(Rectangle rect)
                {
                    return;
                }

                // Draw the items
                foreach (var item in _items)
                    if (item != null && (item.DisplayInEditMode || !_editMode))
                    {
                        // While the cursor is inside a clickable item, the item gets a hover fill
                        // inset 5 pixels at top and bottom.
                        if (item.Clickable)
                        {
                            if (item.DisplayRectangle.Contains(PointToClient(Cursor.Position)))
                            {
                                Rectangle rectangleWithHover = item.DisplayRectangle;
                                rectangleWithHover.Inflate(0, -5);
                                e.Graphics.FillRectangle(new SolidBrush(Theming.ThemeColors.ShiftColor(this.BackColor, 20)), rectangleWithHover);
                            }
                        }

                        drawDebugRectangle(item.DisplayRectangle);

                        // Draw the image if available
                        bool hasImage = false;
                        if (item.Image != null)
                        {
                            // Centres the image vertically: for example, a 16-pixel image in a
                            // 40-pixel row starts 12 pixels down.
                            int imageY = item.DisplayRectangle.Y + (item.DisplayRectangle.Height - item.Image.Height) / 2;
                            int imageX = item.DisplayRectangle.X;
                            // With no text at all the image is also centred horizontally;
                            // otherwise it sits at the left edge and the text helpers shift past
                            // it by _imageWidth.
                            if (String.IsNullOrEmpty(item.SmallText) && String.IsNullOrEmpty(item.BigText))
                            {
                                imageX = item.DisplayRectangle.X + (item.DisplayRectangle.Width - item.Image.Width) / 2;
                            }
                            e.Graphics.DrawImage(item.Image, new Point(imageX, imageY));
                            hasImage = true;
                        }

                        Color bigFontColorRow = item.BigTextColor ?? _colorBigFont;
                        // DoubleLabelItem is matched first because it is also a LabelItem; every
                        // other item draws the small line and then the big line.
                        switch (item)
                        {
                            case DoubleLabelItem doubleLabelItem:
                                drawDoubleLineItem(doubleLabelItem, _colorSmallFont, _colorBigFont, bigFontColorRow);
                                break;

                            default:
                                if (item != null)
                                {
                                    // CenterText centres both lines; otherwise both are
                                    // left-aligned.
                                    HorizontalAlignment alignment = item.CenterText ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                                    drawSmallItem(item.SmallText,
                                                    _colorSmallFont,
                                                    hasImage,
                                                    alignment,
                                                    item.DisplayRectangle);
                                    drawBigItem(item.BigText,
                                                   bigFontColorRow,
                                                   hasImage,
                                                   alignment,
                                                   item.DisplayRectangle);
                                }
                                break;
                        }
                    }


                // Draw the edit/close items
                if (_editMode)
                {

                    // The buttons are drawn only in edit mode, in the areas SetRectangles reserved
                    // at the right edge.
                    drawEditItem(GetEditTypeString(_editType), _editRect);
                    drawDebugRectangle(_editRect);
                    drawEditItem("✕", _closeRect);
                    drawDebugRectangle(_closeRect);
                }


            }
            catch (Exception ex)
            {

                // A failure while logging is swallowed, so no exception leaves the paint handler.
                try { await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnPaint"); }
                catch (Exception) { }
            }
        }

        protected override async void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // Each size change re-lays out the columns, because all widths and heights come
                // from the control's current size.
                SetRectangles();
            }
            catch (Exception ex) { try { await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnResize"); } catch (Exception) { } }
        }

        protected override async void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                base.OnMouseClick(e);
                // The edit and close areas are checked first, and only in edit mode; they test
                // e.Location, while the item checks below test the cursor position.
                if (_editMode && _editRect.Contains(e.Location))
                {
                    if (_editType == EditItemType.EditItem)
                        EditItem?.Invoke(this, EventArgs.Empty);
                    else if (_editType == EditItemType.LoadAccount)
                    {
                        // Loading accounts works only from a swAutomationActionLabel, whose
                        // Account supplies the id; for other subclasses the click does nothing.
                        var actionLabel = this as swAutomationActionLabel;
                        if (actionLabel != null)
                        {
                            // Switching to Loading first redraws the button as Loading..., and
                            // later clicks in that area then match neither branch, so no second
                            // load starts while this one is awaited; this method does not switch
                            // the type back afterwards.
                            EditType = EditItemType.Loading;
                            Invalidate(_editRect);
                            await Forms.Algos.WinFormsAlgoUIHelper.LoadAccounts(new List<string>() { actionLabel.Account.UniqueId });
                        }
                    }
                }
                else if (_editMode && _closeRect.Contains(e.Location))
                    RemoveItem?.Invoke(this, EventArgs.Empty);
                else
                {
                    // First, check the clickable areas
                    var clickableAreas = _items.Where(x => x != null && x.Clickable);
                    // A clickable item under the cursor takes priority and returns early, which
                    // skips the tooltip message box and the final Invalidate.
                    if (clickableAreas.Any())
                    {
                        var clickedArea = clickableAreas.FirstOrDefault(x => x.DisplayRectangle.Contains(PointToClient(Cursor.Position)));
                        if (clickedArea != null)
                        {
                            clickedArea.Click();
                            return;
                        }
                    }

                    // Check to see if there are tooltips
                    var tooltipItems = _items.Where(x => x != null && !String.IsNullOrEmpty(x.TooltipText));
                    // Otherwise, a click on an item with tooltip text shows that text in a message
                    // box, titled Help when the item has no title.
                    if (tooltipItems.Any())
                    {
                        var tooltipItem = tooltipItems.FirstOrDefault(x => x.DisplayRectangle.Contains(PointToClient(Cursor.Position)));
                        if (tooltipItem != null)
                        {
                            CustomControls.swMessageBox.Show(tooltipItem.TooltipText, tooltipItem.TooltipTitle ?? "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }

                // Repaints so the hover fills match the state after the click.
                Invalidate();
            }
            catch (Exception ex) { try { await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseClick"); } catch (Exception) { } }
        }

        protected override async void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                // Repaints with the cursor outside the control so the hover fills drawn by OnPaint
                // are cleared.
                Invalidate();
            }
            catch (Exception ex) { try { await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseLeave"); } catch (Exception) { } }
        }


        /// <summary>
        /// Finds the first item under the cursor that has tooltip text, binds the shared ToolTip to
        /// it and switches to the help cursor; when no such item is under the cursor, the tooltip
        /// and cursor are reset.
        /// </summary>
        protected override async void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                bool hasTooltip = false;
                foreach (var item in _items)
                {
                    if (string.IsNullOrWhiteSpace(item?.TooltipText))
                        continue;
                    // display tooltip logic
                    if (item.DisplayRectangle.Contains(PointToClient(Cursor.Position)))
                    {
                        hasTooltip = true;
                        // If the tooltip already shows this text, nothing is set again, so moving
                        // within the same item leaves the tooltip as it is.
                        if (toolTip.GetToolTip(this) == item.TooltipText)
                            break;
                        this.Cursor = Cursors.Help;
                        toolTip.Tag = item;
                        toolTip.ToolTipTitle = item.TooltipTitle ?? "";
                        toolTip.ToolTipIcon = item.ToolTipIcon;
                        toolTip.SetToolTip(this, item.TooltipText);
                        break;
                    }
                }
                if (!hasTooltip)
                {
                    this.Cursor = Cursors.Default;
                    toolTip.Tag = null;
                    toolTip.SetToolTip(this, "");
                }

                // Repaints on every move so the hover fills follow the cursor.
                Invalidate();
            }
            catch (Exception ex) { try { await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseMove"); } catch (Exception) { } }
        }
    }
}
