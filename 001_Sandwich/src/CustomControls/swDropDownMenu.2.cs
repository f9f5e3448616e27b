/*
 * Implements a flat button that, when clicked, builds a context menu strip and shows it directly
 * beneath itself. The menu lists the entries of a private dictionary whose keys are top-level
 * items and whose values are optional sub-item lists. Callers fill the dictionary through Add,
 * AddRange, AddSubItemToParent and related methods, and each change passes through
 * UpdateSelectedItemMenuItemsChanged, which clears the selection when the dictionary empties and
 * refreshes the hover colors. The menu is rebuilt from the dictionary on every click-driven open.
 * Clicking an entry sets SelectedItem, which rewrites the button text and exchange image, and then
 * raises SelectedItemChanged. Button, border, arrow and menu colors come from ThemeColors
 * according to StyleOption and are reapplied when the theme changes.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.Theming;
using System.ComponentModel;
using System.Reflection;
using static Sandwich.Forms.Utils;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// Derives from Button, so focus and click handling come from WinForms. Its own Enabled hides
    /// the base one, so the underlying button stays clickable while "disabled" and only the
    /// drop-down is blocked.
    /// </summary>
    public class swDropDownMenu : Button
    {
        #region fields

        /// <summary>
        /// Selects which ThemeColors set the color helpers return. StyleOptionFour has its own
        /// closed back color and border color, borrows the StyleOptionTwo menu colors, and falls to
        /// the StyleOptionOne button text colors.
        /// </summary>
        private ThemeStyleOption _styleOption;
        /// <summary>
        /// When true, the button text uses the active link color, which takes precedence over the
        /// style colors but not over the disabled gray.
        /// </summary>
        private bool _isSelected;
        private ToolStripProfessionalRenderer _renderer;
        /// <summary>
        /// Set through IsError and cleared in OnEnter. When true, and the menu can open, OnPaint
        /// draws the arrow in red and overlays the Selection Required text.
        /// </summary>
        private bool _isError;

        // menu stuff
        private bool _allowOpen { get; set; } = true;
		/// <summary>
		/// Backing value of SelectedItem: a top-level key, a SubItemObject pairing a parent with a
		/// sub-item, or null.
		/// </summary>
		private object _selectedItem;
		/// <summary>
		/// When true, the menu entry whose key ToString matches the selected item's ToString gets
		/// the selected-item fore color.
		/// </summary>
		public bool HighlightSelectedItem
		{
			get; set;
		} = true;
		/// <summary>
		/// Lets the menu open even with no items; UpdateDropDownItems then adds one blank, disabled
		/// entry.
		/// </summary>
		private bool _allowEmptyDropDownOpen;
        /// <summary>
        /// Records whether the cursor was over the button when the menu closed, so the click that
        /// closed the menu by landing on the button does not immediately reopen it.
        /// </summary>
        private bool _wasOpen;
        /// <summary>
        /// Suppresses UpdateSelectedItemMenuItemsChanged while a compound change calls Add
        /// internally, so the refresh runs once the sub-items are in place.
        /// </summary>
        private bool _isOperating;

        #endregion

        #region constructor and ctor helpers

        /// <summary>
        /// Line draws a one-pixel rectangle and Gradient delegates to Utils.PaintGradientBorder.
        /// While the menu is open, a rectangle is drawn whatever the style, and any other style
        /// draws no border while the menu is closed.
        /// </summary>
        private swBorderStyle _borderStyle = swBorderStyle.Line;
        /// <summary>
        /// Keys are the top-level menu entries and values are their sub-items. Keys are matched by
        /// equality, so Add and AddRange ignore duplicates.
        /// </summary>
        private Dictionary<object, List<object>> _menuItemsDictionary = new Dictionary<object, List<object>>();
        /// <summary>
        /// When false, a dictionary with one or no entries cannot open the menu, unless
        /// AllowEmptyDropDownOpen is set.
        /// </summary>
        private bool _allowSingleItemDrop = true;

        /// <summary>
        /// Entries found here by Contains are drawn in DisabledGray and disabled in the menu. The
        /// list is read on each rebuild, so changes take effect at the next open.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<object> DisabledItems { get; set; } = new List<object>();

        /// <summary>
        /// A single menu instance reused for the control's lifetime; UpdateDropDownItems clears and
        /// recreates its items each time.
        /// </summary>
        private ContextMenuStrip _cms = new ContextMenuStrip();
        /// <summary>
        /// Subscribes to the static ThemeColors.ThemeChanged event, which Dispose undoes. The
        /// menu's AutoSize is turned off because UpdateDropDownItems sets the menu size itself.
        /// </summary>
        public swDropDownMenu()
        {
            FlatStyle = FlatStyle.Flat;
            SetColors();

            _cms.AutoSize = false;
            _cms.Opening += cms_Opening;
            _cms.Closed += cms_Closed;
            _cms.VisibleChanged += cms_VisibleChanged;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

        }

        /// <summary>
        /// Runs on theme switches. Exceptions are logged, not passed back to the code raising the
        /// static event.
        /// </summary>
        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }

        }

        /// <summary>
        /// Applies the closed-state text and back colors even if the menu is open, while
        /// SetHoverColors picks hover and border colors from the menu's actual visibility.
        /// </summary>
        private void SetColors()
        {
            ForeColor = GetButtonForeColor(false);
            BackColor = GetButtonBackColor(false);

            SetHoverColors();
        }

        #endregion

        #region property overrides

        /// <summary>
        /// Hidden from the designer and not serialized, since SetColors, the style setter and the
        /// menu handlers overwrite it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FlatButtonAppearance FlatAppearance => base.FlatAppearance;

        #endregion

        #region properties

        /// <summary>
        /// Changing the style recolors the background and hover. ForeColor waits until IsSelected,
        /// Enabled, the menu opening or closing, or a theme change sets it.
        /// </summary>
        public ThemeStyleOption StyleOption
        {
            get => _styleOption;
            set
            {
                _styleOption = value;
                BackColor = GetButtonBackColor(false);
                SetHoverColors();
            }
        }

        /// <summary>
        /// The fore color is picked for the current DropDownOpen state, so toggling selection while
        /// the menu is open keeps the open-state color.
        /// </summary>
        public bool IsSelected { get => _isSelected;
            set
            {
                _isSelected = value;

                ForeColor = GetButtonForeColor(DropDownOpen);
            }
        }

        /// <summary>
        /// Invalidate makes OnPaint draw the new border right away.
        /// </summary>
        public swBorderStyle BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }

        public ToolStripProfessionalRenderer Renderer { get => _renderer; set => _renderer = value; }
        public bool IsError { get => _isError; set => _isError = value; }
        /// <summary>
        /// Setting this only updates the text and image through SelectNewItem; it does not raise
        /// SelectedItemChanged, which only the menu click handlers do. Any value is accepted,
        /// including one that is not in the menu.
        /// </summary>
        public object SelectedItem { get => _selectedItem;
            set
            {
                _selectedItem = value;
                SelectNewItem();
            }
        }

        /// <summary>
        /// False makes each top-level entry clickable; true makes top-level entries only expand
        /// into clickable sub-items. Methods that take a sub-item throw when this is false, except
        /// AddItemSubItemPair for a parent that already exists.
        /// </summary>
        public bool HasSubItems { get; set; }

        /// <summary>
        /// This setter and AllowSingleItemDrop's recompute hover colors, because CanOpenDropDown,
        /// which decides whether hover feedback is shown, depends on both.
        /// </summary>
        public bool AllowEmptyDropDownOpen
        {
            get => _allowEmptyDropDownOpen;
            set
            {
                _allowEmptyDropDownOpen = value;

                SetHoverColors();
                Invalidate(true);
            }
        }

        public bool AllowSingleItemDrop
        {
            get => _allowSingleItemDrop;
            set
            {
                _allowSingleItemDrop = value;

                SetHoverColors();
                Invalidate(true);
            }
        }

        /// <summary>
        /// Hides Control.Enabled. It only gates the drop-down through _allowOpen and grays the
        /// text, while the underlying button stays enabled and focusable. Code that reaches this
        /// control through a Control or Button reference reads and writes the base property
        /// instead.
        /// </summary>
        public new bool Enabled
        {
            get => _allowOpen;
            set
            {
                _allowOpen = value;

                SetHoverColors();
                ForeColor = GetButtonForeColor(false);
                Invalidate(true);
            }
        }

        /// <summary>
        /// Mirrors the menu's visibility and is set by cms_VisibleChanged. Writing it from outside
        /// does not open or close the menu.
        /// </summary>
        public bool DropDownOpen { get; set; }

        /// <summary>
        /// When set, each menu entry shows this property's value, read from the key by reflection,
        /// instead of the key's ToString. The button text after a selection still uses ToString.
        /// </summary>
        public PropertyInfo? DisplayMember { get; set; }

        #endregion

        #region events

        /// <summary>
        /// Raised only after the user clicks a menu entry, not when SelectedItem is set in code.
        /// </summary>
        public event EventHandler? SelectedItemChanged;
        /// <summary>
        /// Raised on every change of the menu's visibility, after DropDownOpen has been updated.
        /// </summary>
        public event EventHandler? DropDownVisibleChanged;

        #endregion

        #region public methods

        /// <summary>
        /// This sets the Dropdowns Menu Items based on the contents of the Menu items Dictionary
        /// </summary>
        public void UpdateDropDownItems()
        {
			// Marshals to the UI thread with a blocking Invoke, because the menu and its items
			// belong to the thread that owns the control.
			if (InvokeRequired)
			{
				Invoke(UpdateDropDownItems);
				return;
			}
                // Reset first; the image margin is turned back on below only if some entry gets an
                // exchange image.
                _cms.ShowImageMargin = false;

                _cms.Items.Clear();
                // The menu is at least as wide as the button, and each entry's measured text plus
                // 30 pixels can widen it. For example, a 120-pixel button with entries measuring
                // 80 and 140 pixels gives 110 and 170, so every entry and the menu become 170
                // wide.
                int width = Width;

                foreach (object parent in _menuItemsDictionary.Keys)
                {
                    swToolStripMenuItem parentItem = new swToolStripMenuItem();
                    parentItem.DisplayStyle = ToolStripItemDisplayStyle.Text;

                    bool isDisabled = DisabledItems.Contains(parent);

                    // The display text comes from DisplayMember when set, and enum values are then
                    // passed through SeparateStringOnCapitalLetters.
                    var displayText = DisplayMember == null ? parent.ToString() : DisplayMember.GetValue(parent).ToString();
                    if(parent is Enum)
                    {
                        displayText = displayText.SeparateStringOnCapitalLetters();
                    }

                    parentItem.Text = displayText;

                    int currentWidth = TextRenderer.MeasureText(parentItem.Text, Font).Width + 30;
                    if (currentWidth > width)
                    {
                        width = currentWidth;
                    }

                    // Highlighting compares the key's ToString with the selected item's ToString,
                    // not the display text, so a DisplayMember does not affect which entry is
                    // highlighted. A disabled entry's gray overrides the highlight.
                    parentItem.ForeColor = GetCMSForeColor(parent.ToString());

                    if (isDisabled)
                    {
                        parentItem.ForeColor = ThemeColors.DisabledGray;
                    }

                    parentItem.Tag = parent;

                    parentItem.AutoSize = false;
                    parentItem.Padding = new Padding(0, 0, 0, 0);
                    parentItem.Margin = new Padding(0, 0, 0, 0);
                    parentItem.Height = 30;
                    parentItem.Font = Font;
                    parentItem.Alignment = ToolStripItemAlignment.Left;
                    parentItem.TextAlign = TextAlign;

                    // ExchangeName 0 serves as the no-exchange value here: keys that are neither
                    // an ExchangeDetail nor an ExchangeName get no image.
                    ExchangeName name;
                    if (parent is ExchangeDetail ed)
                    {
                        name = ed.Name;
                    }
                    else if (parent is ExchangeName en)
                    {
                        name = en;
                    }
                    else
                    {
                        name = 0;
                    }

                    // Any one entry with an exchange image turns on the image margin for the whole
                    // menu.
                    if (name != 0)
                    {
                        parentItem.Image = ImageUtils.GetExchangeImage(name);
                        parentItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                        _cms.ShowImageMargin = true;
                    }

                    parentItem.Enabled = !isDisabled;

                    // Without sub-items the entry itself selects. With sub-items only the
                    // sub-entries get a click handler, so clicking the parent just expands it.
                    if (HasSubItems == false) parentItem.Click += MenuItem_Click;
                    else if (_menuItemsDictionary.ContainsKey(parent))
                    {
                        foreach (object sub in _menuItemsDictionary[parent])
                        {
                            // Sub-entries keep default sizing and use ToString even when
                            // DisplayMember is set. They always take CMS_ForeColor, so they are
                            // neither highlighted nor checked against DisabledItems.
                            swToolStripMenuItem subItem = new swToolStripMenuItem();
                            subItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
                            subItem.Text = sub.ToString();
                            subItem.Tag = sub;
                            subItem.Height = parentItem.Height;
                            subItem.ForeColor = ThemeColors.CMS_ForeColor;
                            subItem.TextAlign = ContentAlignment.MiddleLeft;
                            subItem.Click += SubItem_Click;

                            parentItem.DropDownItems.Add(subItem);
                        }
                    }

                    _cms.Items.Add(parentItem);
                }

                // With no keys and AllowEmptyDropDownOpen set, one blank, disabled entry is added
                // so the opened menu has a row to show.
                if (_cms.Items.Count == 0 && AllowEmptyDropDownOpen)
                {
                    swToolStripMenuItem parentItem = new swToolStripMenuItem();
                    parentItem.AutoSize = false;
                    parentItem.Padding = new Padding(0, 0, 0, 0);
                    parentItem.Margin = new Padding(0, 0, 0, 0);
                    parentItem.Height = 30;
                    parentItem.Alignment = ToolStripItemAlignment.Left;
                    parentItem.TextAlign = TextAlign;
                    parentItem.Enabled = false;
                    _cms.Items.Add(parentItem);
                }

                // Every entry, including the placeholder, gets the final maximum width so the rows
                // line up.
                foreach (swToolStripMenuItem parentItem in _cms.Items)
                {
                    parentItem.Width = width;
                }

                // The height is 30 pixels per top-level row, matching the fixed entry height set
                // above, plus 4; three entries give 94.
                _cms.Size = new Size(width, _cms.Items.Count * 30 + 4);

                SetHoverColors();
        }

        /// <summary>
        /// With an empty dictionary FirstOrDefault returns null, which clears the selection and the
        /// button text.
        /// </summary>
        public void SelectFirstItem()
        {
            SelectedItem = FirstOrDefault()!;
        }

        public void SelectLastItem()
        {
            SelectedItem = LastOrDefault()!;
        }

        /// <summary>
        /// Only top-level keys are accepted; an unknown item is silently ignored.
        /// </summary>
        public void SelectItem(object item)
        {
            if (!_menuItemsDictionary.ContainsKey(item))
            {
                return;
            }

            SelectedItem = item;
        }

        /// <summary>
        /// Checks the pair against the dictionary before selecting it and ignores a missing parent
        /// or sub-item. The selection becomes a new SubItemObject, the same shape SubItem_Click
        /// produces.
        /// </summary>
        public void SelectSubItemPair(object parentItem, object subItem)
        {
            if (!HasSubItems)
            {
                throw new Exception("Must set the HasSubItemProperty to true");
            }

            if (!_menuItemsDictionary.ContainsKey(parentItem))
            {
                return;
            }

            if (!_menuItemsDictionary[parentItem].Contains(subItem))
            {
                return;
            }

            SelectedItem = new SubItemObject(parentItem, subItem);
        }

        /// <summary>
        /// Called by the SelectedItem setter, possibly from a worker thread, so it marshals to the
        /// UI thread first.
        /// </summary>
        private void SelectNewItem()
        {
			if (InvokeRequired)
			{
				Invoke(SelectNewItem);
				return;
			}

            if (SelectedItem == null)
            {
                Text = "";
                return;
            }

            string name = SelectedItem.ToString();
            if (SelectedItem is Enum)
            {
                name = name.SeparateStringOnCapitalLetters();
            }
            Text = name;

            // For an ExchangeName or an ExchangeDetail, the button shows the exchange image and
            // the exchange name prefixed with two spaces, replacing the text set above. For
            // anything else the image is removed.
            MITEVEX.WebService.Models.ExchangeName exName = 0;
            if (SelectedItem is ExchangeName exn)
            {
                exName = exn;
            }
            else if(SelectedItem is ExchangeDetail ex)
            {
                exName = ex.Name;
            }

            if (exName != 0)
            {
                this.Image = ImageUtils.GetExchangeImage(exName);
                Text = "  " + exName.ToString();
            }
            else
            {
                this.Image = null;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Checks run in order and the first match wins. Disabled blocks everything,
        /// AllowEmptyDropDownOpen then allows everything, and the remaining rules need entries.
        /// Only the first dictionary entry's sub-items are examined: with HasSubItems true and two
        /// keys whose first has no sub-items, the menu cannot open even if the second key has some.
        /// </summary>
        private bool CanOpenDropDown()
        {
            if (!_allowOpen)
            {
                return false;
            }

            if (AllowEmptyDropDownOpen)
            {
                return true;
            }

            if (!AllowSingleItemDrop && _menuItemsDictionary.Count <= 1)
            {
                return false;
            }

            if (HasSubItems == false && _menuItemsDictionary.Count < 1)
            {
                return false;
            }

            if (HasSubItems == true)
            {
                if (_menuItemsDictionary.Count == 0)
                {
                    return false;
                }

                if (_menuItemsDictionary.First().Value.Count < 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the open-state back color while the menu is visible, so hover and border match the
        /// state being shown.
        /// </summary>
        private void SetHoverColors()
        {
            Color backColor = GetButtonBackColor(_cms.Visible);

            SetHoverColors(backColor);
        }

        /// <summary>
        /// When the menu can open, hover and press colors come from
        /// ThemeColors.ShiftButtonHoverColors; otherwise they equal the back color, so the button
        /// gives no hover feedback. The border then takes the back color, or the parent's back
        /// color when the back color is transparent. It is removed entirely when both are
        /// transparent or there is no parent.
        /// </summary>
        private void SetHoverColors(Color backColor)
        {
            if (CanOpenDropDown())
            {
                ThemeColors.ShiftButtonHoverColors(this);
            }
            else
            {
                FlatAppearance.MouseOverBackColor = backColor;
                FlatAppearance.MouseDownBackColor = backColor;
            }

            FlatAppearance.BorderSize = 1;
            if (backColor != Color.Transparent)
            {
                FlatAppearance.BorderColor = backColor;
            }
            else if (Parent is not null && Parent.BackColor != Color.Transparent)
            {
                FlatAppearance.BorderColor = Parent.BackColor;
            }
            else
            {
                FlatAppearance.BorderSize = 0;
            }

            Invalidate(true);
        }

        /// <summary>
        /// Common tail of every dictionary change. It is skipped while _isOperating is set, clears
        /// the selection when the last key is gone, and refreshes hover state because
        /// CanOpenDropDown may have changed. A selection whose key was removed while other keys
        /// remain is kept.
        /// </summary>
        private void UpdateSelectedItemMenuItemsChanged()
        {
            if (_isOperating)
            {
                return;
            }

            if(_menuItemsDictionary.Count == 0)
            {
                SelectedItem = null;
            }

            SetHoverColors();
        }

        /// <summary>
        /// Priority is disabled gray, then the selected link color, then the style colors.
        /// StyleOptionFour has no case here and uses the StyleOptionOne colors.
        /// </summary>
        private Color GetButtonForeColor(bool open)
        {
            if (!_allowOpen)
            {
                return ThemeColors.DisabledGray;
            }

            if (_isSelected)
            {
                return ThemeColors.LBL_ActiveLinkColor;
            }

            switch (StyleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripForeColor1;
                        }
                        return ThemeColors.CMB_ButtonForeColor1;
                    }
                case ThemeStyleOption.StyleOptionTwo:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripForeColor2;
                        }
                        return ThemeColors.CMB_ButtonForeColor2;
                    }
                case ThemeStyleOption.StyleOptionThree:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripForeColor3;
                        }
                        return ThemeColors.CMB_ButtonForeColor3;
                    }
                default:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripForeColor1;
                        }
                        return ThemeColors.CMB_ButtonForeColor1;
                    }
            }
        }

        /// <summary>
        /// Picks an entry's menu text color. StyleOptionFour shares StyleOptionTwo's colors, and an
        /// unlisted style always returns the selected-item color.
        /// </summary>
        private Color GetCMSForeColor(string itemText)
        {
            bool itemIsSelected = false;
            if (SelectedItem is not null && HighlightSelectedItem && itemText == SelectedItem.ToString())
            {
                itemIsSelected = true;
            }

            switch (StyleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    {
                        if (itemIsSelected)
                        {
                            return ThemeColors.CMB_SelectedItemForeColor1;
                        }
                        return ThemeColors.CMB_MenuStripForeColor1;
                    }
                case ThemeStyleOption.StyleOptionTwo:
                    {
                        if (itemIsSelected)
                        {
                            return ThemeColors.CMB_SelectedItemForeColor2;
                        }
                        return ThemeColors.CMB_MenuStripForeColor2;
                    }
                case ThemeStyleOption.StyleOptionThree:
                    {
                        if (itemIsSelected)
                        {
                            return ThemeColors.CMB_SelectedItemForeColor3;
                        }
                        return ThemeColors.CMB_MenuStripForeColor3;
                    }
                case ThemeStyleOption.StyleOptionFour:
                    {
                        if (itemIsSelected)
                        {
                            return ThemeColors.CMB_SelectedItemForeColor2;
                        }
                        return ThemeColors.CMB_MenuStripForeColor2;
                    }
                default:
                    {
                        return ThemeColors.CMB_SelectedItemForeColor1;
                    }
            }
        }

        /// <summary>
        /// The open state returns the style's menu-strip back color and the closed state its button
        /// color; StyleOptionFour uses OB_RowColor2 when closed.
        /// </summary>
        private Color GetButtonBackColor(bool open)
        {
            switch (StyleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripBackColor1;
                        }
                        return ThemeColors.CMB_ButtonBackColor1;
                    }
                case ThemeStyleOption.StyleOptionTwo:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripBackColor2;
                        }
                        return ThemeColors.CMB_ButtonBackColor2;
                    }
                case ThemeStyleOption.StyleOptionThree:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripBackColor3;
                        }
                        return ThemeColors.CMB_ButtonBackColor3;
                    }
                case ThemeStyleOption.StyleOptionFour:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripBackColor2;
                        }
                        return ThemeColors.OB_RowColor2;
                    }
                default:
                    {
                        if (open)
                        {
                            return ThemeColors.CMB_MenuStripBackColor1;
                        }
                        return ThemeColors.CMB_ButtonBackColor1;
                    }
            }
        }

        /// <summary>
        /// While the menu is visible, the border uses the menu border color whatever the style.
        /// </summary>
        private Color GetButtonBorderColor()
        {
            if (_cms.Visible)
            {
                return ThemeColors.CMS_MenuBorder;
            }

            switch (StyleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    {
                        return ThemeColors.CMB_ButtonBorderColor1;
                    }
                case ThemeStyleOption.StyleOptionTwo:
                    {
                        return ThemeColors.CMB_ButtonBorderColor2;
                    }
                case ThemeStyleOption.StyleOptionThree:
                    {
                        return ThemeColors.CMB_ButtonBorderColor3;
                    }
                case ThemeStyleOption.StyleOptionFour:
                    {
                        return ThemeColors.FTR_SeparatorLineColor;
                    }
                default:
                    {
                        return ThemeColors.CMB_ButtonBorderColor1;
                    }
            }
        }

        /// <summary>
        /// Finds the parent entry through OwnerItem and pairs both tags into a SubItemObject, then
        /// moves focus to the parent container. The Checked marks last only until the next rebuild,
        /// since the menu items are recreated on each open.
        /// </summary>
        private void SubItem_Click(object? sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem child = (ToolStripMenuItem)sender!;
                object subItem = child.Tag;
                ToolStripMenuItem parent = (ToolStripMenuItem)child.OwnerItem!;
                SubItemObject subItemObject = new SubItemObject(parent.Tag, subItem);
                SelectedItem = subItemObject;
                parent.Checked = true;
                child.Checked = true;
                SelectedItemChanged?.Invoke(this, e);

                if (Parent is not null)
                {
                    Parent.Focus();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SubItem_Click");
            }
        }

        /// <summary>
        /// Selects the clicked entry's Tag, which holds the original key, and raises
        /// SelectedItemChanged after SelectedItem has already updated the text.
        /// </summary>
        private void MenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender!;
                SelectedItem = mi.Tag;
                mi.Checked = true;
                SelectedItemChanged?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "MenuItem_Click");
            }

        }

        #endregion

        #region send to droplist logic

        /// <summary>
        /// Switches the button to its open-state colors before the menu appears, passing the new
        /// back color to the hover setup, and gives the menu focus.
        /// </summary>
        private void cms_Opening(object? sender, CancelEventArgs e)
        {
            try
            {
                if (SelectedItem is not null)
                {
                    if (SelectedItem is ExchangeDetail)
                    {
                        this.Image = ImageUtils.GetExchangeImage(((ExchangeDetail)SelectedItem).Name);
                    }
                }

                BackColor = GetButtonBackColor(true);
                ForeColor = GetButtonForeColor(true);
                SetHoverColors(BackColor);

                _cms.Focus();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "cms_Opening");
            }
        }

        /// <summary>
        /// Restores the closed colors and records whether the cursor is on the button. A
        /// ContextMenuStrip closes when the user clicks outside it, so a click on the button while
        /// the menu is open closes the menu here first; OnClick then sees _wasOpen and does not
        /// reopen it.
        /// </summary>
        private void cms_Closed(object? sender, ToolStripDropDownClosedEventArgs e)
        {
            try
            {
                if (SelectedItem is not null)
                {
                    if (SelectedItem is ExchangeDetail)
                    {
                        this.Image = ImageUtils.GetExchangeImage(((ExchangeDetail)SelectedItem).Name);
                    }
                }

                BackColor = GetButtonBackColor(false);
                ForeColor = GetButtonForeColor(false);
                _wasOpen = ClientRectangle.Contains(PointToClient(Cursor.Position));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "cms_Closed");
            }
        }

        /// <summary>
        /// Refresh repaints synchronously, so the arrow glyph and border switch as soon as the menu
        /// shows or hides.
        /// </summary>
        private void cms_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {
                Refresh();

                DropDownOpen = _cms.Visible;

                DropDownVisibleChanged?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "cms_VisibleChanged");
            }
        }
        #endregion

        #region winforms events

        /// <summary>
        /// Draws on top of the base button: first the border, then, only when the menu can open,
        /// the up or down glyph in the rightmost 30 pixels. When IsError is set, it adds a red
        /// glyph and red Selection Required text across the button.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                base.OnPaint(pevent);

                Graphics g = pevent.Graphics;
                Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);

                if (_cms.Visible 
                    || _borderStyle == swBorderStyle.Line)
                {
                    g.DrawRectangle(new Pen(GetButtonBorderColor()), rect);
                }
                else if (_borderStyle == swBorderStyle.Gradient)
                {
                    Utils.PaintGradientBorder(this, pevent, GetButtonBorderColor());
                }

                if (CanOpenDropDown())
                {
                    string drawString = _cms.Visible ? "▲" : "▼";

                    Font drawFont = new Font(Font.FontFamily, 9);
                    Color drawColor = GetButtonForeColor(_cms.Visible);
                    if (_isError)
                    {
                        drawColor = Color.Red;
                    }

                    // A 100 by 24 control gives a 99 by 23 rect and a glyph box running from x 69
                    // to 99.
                    Rectangle drawTextRect = new Rectangle(rect.Width - 30, rect.Y, 30, rect.Height);
                    TextRenderer.DrawText(g, drawString, drawFont, drawTextRect, drawColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

                    if (_isError)
                    {
                        // The error text follows the button's alignment only as far as left versus
                        // centered.
                        TextFormatFlags format = TextAlign == ContentAlignment.MiddleLeft ? TextFormatFlags.VerticalCenter : TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                        TextRenderer.DrawText(g, "Selection Required", Font, rect, Color.Red, format);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnPaint");
            }
        }

        /// <summary>
        /// The base click runs first, so Click subscribers fire even when the menu does not open.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            try
            {
                base.OnClick(e);

                // Consumes one click after the menu closed with the cursor on the button, so that
                // click only closes the menu. Any close with the cursor over the button has this
                // effect on the next click.
                if (_wasOpen)
                {
                    _wasOpen = false;
                    return;
                }

                if (!CanOpenDropDown())
                {
                    return;
                }

                // The menu is rebuilt and themed on every open, so changes to items, disabled
                // entries and the selection since the last open appear. It is shown at the
                // button's bottom-left corner, converted to screen coordinates.
                UpdateDropDownItems();
                ThemeCustomDropDown.ApplyCustomDropDownTheme(_cms, StyleOption);

                Point loc = new Point(0, Height);
                _cms.Show(PointToScreen(loc));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnClick");
            }
        }

        /// <summary>
        /// Entering the control clears the error flag, so the red marking is gone the next time the
        /// button paints.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            try
            {
                base.OnEnter(e);

                _isError = false;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnEnter");
            }
        }

        /// <summary>
        /// Keeps the hover and border colors in step with back color changes.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            try
            {
                base.OnBackColorChanged(e);

                SetHoverColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnBackColorChanged");
            }
        }

        /// <summary>
        /// Unsubscribes from the static theme event; otherwise that static event would keep a
        /// reference to this control after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region public method overrides
        /// <summary>
        /// Removes all keys and sub-items, which also clears the selection.
        /// </summary>
        public void Clear()
        {
            _menuItemsDictionary.Clear();
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// Duplicate keys are ignored, but the refresh still runs.
        /// </summary>
        public void Add(object item)
        {
            if (!_menuItemsDictionary.ContainsKey(item))
            {
                _menuItemsDictionary.Add(item, new List<object>());
            }
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// Adds each new key and refreshes once at the end instead of once per item.
        /// </summary>
        public void AddRange(IEnumerable<object> items)
        {
            foreach (var item in items)
            {
                if (!_menuItemsDictionary.ContainsKey(item))
                {
                    _menuItemsDictionary.Add(item, new List<object>());
                }
            }
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// Removing the selected key leaves SelectedItem unchanged unless no keys remain.
        /// </summary>
        public void RemoveItem(object item)
        {
            if (_menuItemsDictionary.ContainsKey(item))
            {
                _menuItemsDictionary.Remove(item);
            }
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// Creates the parent when missing without an intermediate refresh, then appends the
        /// sub-item; duplicates in the sub-list are allowed.
        /// </summary>
        public void AddSubItemToParent(object parentItem, object subItem)
        {
            if (!HasSubItems)
            {
                throw new Exception("Must set HasSubItems property to true");
            }

            if (!_menuItemsDictionary.ContainsKey(parentItem))
            {
                _isOperating = true;
                Add(parentItem);
            }
            _isOperating = false;

            _menuItemsDictionary[parentItem].Add(subItem);
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// Works like AddSubItemToParent for many sub-items; _isOperating stays set until the whole
        /// range is added.
        /// </summary>
        public void AddSubItemRangeToParent(object parentItem, IEnumerable<object> subItems)
        {
            if (!HasSubItems)
            {
                throw new Exception("Must set HasSubItems property to true");
            }

            if (!_menuItemsDictionary.ContainsKey(parentItem))
            {
                _isOperating = true;
                Add(parentItem);
            }

            _menuItemsDictionary[parentItem].AddRange(subItems);
            _isOperating = false;
            UpdateSelectedItemMenuItemsChanged();
        }

        public void RemoveSubItemFromParent(object parentItem, object subItem)
        {
            if (!HasSubItems)
            {
                throw new Exception("Must set HasSubItems property to true");
            }

            if (!_menuItemsDictionary.ContainsKey(parentItem))
            {
                return;
            }

            _menuItemsDictionary[parentItem].Remove(subItem);
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// List.RemoveRange throws when index and count do not describe a range inside the parent's
        /// sub-list.
        /// </summary>
        public void RemoveSubItemRangeFromParent(object parentItem, int index, int count)
        {
            if (!HasSubItems)
            {
                throw new Exception("Must set HasSubItems property to true");
            }

            if (!_menuItemsDictionary.ContainsKey(parentItem))
            {
                return;
            }

            _menuItemsDictionary[parentItem].RemoveRange(index, count);
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// Replaces an existing parent's sub-items with a copy of the sequence, without the
        /// HasSubItems check. A new parent goes through Add and AddSubItemRangeToParent, which
        /// throws when HasSubItems is false.
        /// </summary>
        public void AddItemSubItemPair(object parentItem, IEnumerable<object> subItems)
        {
            if (_menuItemsDictionary.ContainsKey(parentItem))
            {
                _menuItemsDictionary[parentItem] = subItems.ToList();
            }
            else
            {
                _isOperating = true;
                Add(parentItem);
                AddSubItemRangeToParent(parentItem, subItems);
            }
            _isOperating = false;
            UpdateSelectedItemMenuItemsChanged();
        }

        /// <summary>
        /// With sub-items, returns a SubItemObject for the first enumerated key and its first
        /// sub-item, or a fresh placeholder object when that key has none. Otherwise returns the
        /// key itself.
        /// </summary>
        public object? FirstOrDefault()
        {
            if (_menuItemsDictionary.Count == 0)
            {
                return null;
            }

            var parentPair = _menuItemsDictionary.First();

            if (HasSubItems)
            {
                if (parentPair.Value.Count == 0)
                {
                    return new SubItemObject(parentPair.Key, new object());
                }
                return new SubItemObject(parentPair.Key, parentPair.Value.FirstOrDefault()!);
            }
            else
            {
                return parentPair.Key;
            }
        }

        /// <summary>
        /// Mirrors FirstOrDefault, using the last enumerated key and its last sub-item.
        /// </summary>
        public object? LastOrDefault()
        {
            if (_menuItemsDictionary.Count == 0)
            {
                return null;
            }

            var parentPair = _menuItemsDictionary.Last();

            if (HasSubItems)
            {
                if (parentPair.Value.Count == 0)
                {
                    return new SubItemObject(parentPair.Key, new object());
                }
                return new SubItemObject(parentPair.Key, parentPair.Value.LastOrDefault()!);
            }
            else
            {
                return parentPair.Key;
            }
        }

        /// <summary>
        /// Returns a new list, so changing it does not change the menu.
        /// </summary>
        public List<object> ParentItems()
        {
            var itemList = new List<object>();

            if (_menuItemsDictionary.Count != 0)
            {
                foreach (var item in _menuItemsDictionary.Keys)
                {
                    itemList.Add(item);
                }
            }

            return itemList;
        }

        /// <summary>
        /// Copies the dictionary but not its lists. The returned sub-item lists are the control's
        /// own, so changing them alters the menu without running the change refresh.
        /// </summary>
        public Dictionary<object, List<object>> GetAllMenuItems()
        {
            Dictionary<object, List<object>> dict = new Dictionary<object, List<object>>();
            foreach (var pair in _menuItemsDictionary)
            {
                dict.Add(pair.Key, pair.Value);
            }
            return dict;
        }

        /// <summary>
        /// Counts top-level keys only.
        /// </summary>
        public int Count()
        {
            return _menuItemsDictionary.Count;
        }

        public bool Contains(object parentItem)
        {
            return _menuItemsDictionary.ContainsKey(parentItem);
        }

        #endregion
    }
}
