/*
 * A WinForms button that works as a themed drop-down selector. Its choices live in a dictionary
 * that maps each top-level item to its list of sub items, and each click rebuilds a
 * ContextMenuStrip from that dictionary and shows it under the button. Picking an entry sets
 * SelectedItem, which rewrites the button's text and image, and then raises SelectedItemChanged.
 * Colors come from ThemeColors according to StyleOption and to whether the strip is open. Every
 * list change ends in UpdateSelectedItemMenuItemsChanged, which refreshes hover and border colors
 * and clears the selection once the list is empty.
 */
using Sandwich.Forms;
using Sandwich.Theming;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using MITEVEX.Utilities;
using System.Linq;
using MITEVEX.WebService.Models;
using Exception = System.Exception;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel.Design.Serialization;

namespace Sandwich.CustomControls;

public class swDropDownMenu : Button
{
  /// <summary>
  /// When true, GetCMSForeColor gives the entry whose ToString equals SelectedItem.ToString() the
  /// selected-item color.
  /// </summary>
  public bool HighlightSelectedItem { get; set; } = true;

  private ThemeStyleOption _styleOption;

  private bool _isSelected = false;

  private swBorderStyle _borderStyle = swBorderStyle.Line;

  /// <summary>
  /// Keys are the top-level entries, and each value is that entry's sub-item list, which stays
  /// empty unless sub items are added. Keys use the items' own equality, so adding an equal item
  /// again is ignored.
  /// </summary>
  private Dictionary<object, List<object>> _menuItemsDictionary = new();

  private ToolStripProfessionalRenderer _renderer;

  private bool _isError = false;

  /// <summary>
  /// Holds a top-level key, a SubItemObject pairing a parent with a sub item, or null.
  /// </summary>
  private object _selectedItem = null;

  /// <summary>
  /// Backing flag for the Enabled property that hides the base one; it only controls opening and
  /// coloring.
  /// </summary>
  private bool _allowOpen { get; set; } = true;

  private bool _allowEmptyDropDownOpen = false;

  private bool _allowSingleItemDrop = true;

  private PropertyInfo _displayMember = null;

  /// <summary>
  /// Set when the strip closes while the cursor is over the button. OnClick consumes it so the
  /// click that closed the strip does not reopen it at once.
  /// </summary>
  private bool _wasOpen = false;

  /// <summary>
  /// While true, UpdateSelectedItemMenuItemsChanged returns early, so a nested Add inside a
  /// compound operation does not run its own update.
  /// </summary>
  private bool _isOperating = false;

  /// <summary>
  /// Items listed here are still shown, but they are grayed and cannot be clicked. Matching uses
  /// List.Contains, so the items' equality rules apply.
  /// </summary>
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public List<object> DisabledItems { get; set; } = [];

  /// <summary>
  /// The popup that UpdateDropDownItems rebuilds on every open; AutoSize is turned off because its
  /// size is set explicitly.
  /// </summary>
  private ContextMenuStrip _cms = new();

  public swDropDownMenu()
  {
    FlatStyle = FlatStyle.Flat;
    SetColors();
    _cms.AutoSize = false;
    _cms.Opening += cms_Opening;
    _cms.Closed += cms_Closed;
    _cms.VisibleChanged += cms_VisibleChanged;

    // ThemeChanged is static and keeps a reference to this control until Dispose unsubscribes.
    ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
  }

  /// <summary>
  /// Like every async void handler here, an exception is logged and any failure of the logger is
  /// swallowed, so no exception escapes onto the UI thread.
  /// </summary>
  private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
  {
    try
    {
      SetColors();
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "ThemeColors_ThemeChanged");
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Applies the closed-state colors; hover and border colors follow from the new back color.
  /// </summary>
  private void SetColors()
  {
    ForeColor = GetButtonForeColor(false);
    BackColor = GetButtonBackColor(false);
    SetHoverColors();
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public new Color BackColor
  {
    get { return base.BackColor; }
    set { base.BackColor = value; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public new FlatButtonAppearance FlatAppearance
  {
    get { return base.FlatAppearance; }
  }

  public ThemeStyleOption StyleOption
  {
    get { return _styleOption; }
    // Recomputes only the back, hover and border colors. ForeColor changes when IsSelected,
    // Enabled, the theme or the strip's open state next recomputes it.
    set
    {
      _styleOption = value;
      BackColor = GetButtonBackColor(false);
      SetHoverColors();
    }
  }

  public bool IsSelected
  {
    get { return _isSelected; }
    // While the control is enabled, a selected button uses the active-link color instead of the
    // style colors.
    set
    {
      _isSelected = value;
      ForeColor = GetButtonForeColor(DropDownOpen);
    }
  }

  public swBorderStyle BorderStyle
  {
    get { return _borderStyle; }
    set
    {
      _borderStyle = value;
      Invalidate();
    }
  }

  public ToolStripProfessionalRenderer Renderer
  {
    get { return _renderer; }
    set { _renderer = value; }
  }

  /// <summary>
  /// When true, OnPaint draws the arrow and a "Selection Required" message in red; OnEnter clears
  /// it.
  /// </summary>
  public bool IsError
  {
    get { return _isError; }
    set { _isError = value; }
  }

  public object SelectedItem
  {
    get { return _selectedItem; }
    // Accepts any object without checking it against the list. It updates the text and image but
    // does not raise SelectedItemChanged; only menu clicks raise it.
    set
    {
      _selectedItem = value;
      SelectNewItem();
    }
  }

  /// <summary>
  /// In sub-item mode, parent entries only host submenus, only sub entries can be clicked, and
  /// selections become SubItemObject pairs. The sub-item methods throw unless this is true.
  /// </summary>
  public bool HasSubItems { get; set; }

  public event EventHandler SelectedItemChanged;

  public event EventHandler DropDownVisibleChanged;

  /// <summary>
  /// When true, CanOpenDropDown returns true whatever the item count (Enabled still applies), and
  /// an empty strip shows one disabled blank entry.
  /// </summary>
  public bool AllowEmptyDropDownOpen
  {
    get { return _allowEmptyDropDownOpen; }
    set
    {
      _allowEmptyDropDownOpen = value;
      SetHoverColors();
      Invalidate(true);
    }
  }

  /// <summary>
  /// When false, a list with one or no top-level items never opens.
  /// </summary>
  public bool AllowSingleItemDrop
  {
    get { return _allowSingleItemDrop; }
    set
    {
      _allowSingleItemDrop = value;
      SetHoverColors();
      Invalidate(true);
    }
  }

  /// <summary>
  /// Hides Control.Enabled without touching the base value, so the button still takes clicks and
  /// focus. This flag only blocks opening and grays the text.
  /// </summary>
  public new bool Enabled
  {
    get { return _allowOpen; }
    set
    {
      _allowOpen = value;
      SetHoverColors();
      ForeColor = GetButtonForeColor(false);
      Invalidate(true);
    }
  }

  /// <summary>
  /// Mirrored from the strip's visibility in cms_VisibleChanged; setting it from outside neither
  /// opens nor closes the strip.
  /// </summary>
  public bool DropDownOpen { get; set; }

  /// <summary>
  /// Property read by reflection for each item's text. GetValue throws when an item's type lacks
  /// it, and a null value fails at ToString.
  /// </summary>
  public PropertyInfo DisplayMember
  {
    get { return _displayMember; }
    set { _displayMember = value; }
  }

  /// <summary>
  /// Marshals to the UI thread, then builds every entry from scratch. The strip width is the widest
  /// text plus 30 px, but never less than the button's width. For example, a 120 px button with a
  /// longest text of 140 px gives 170 px.
  /// </summary>
  public void UpdateDropDownItems()
  {
    if (InvokeRequired)
    {
      Invoke(new Action(UpdateDropDownItems));
      return;
    }

    // The image margin starts off and is turned on only when an entry carries an exchange image.
    _cms.ShowImageMargin = false;
    _cms.Items.Clear();

    int width = Width;

    foreach (var item in _menuItemsDictionary.Keys)
    {
      var menuItem = new swToolStripMenuItem()
      {
        DisplayStyle = ToolStripItemDisplayStyle.Text
      };

      bool isDisabled = DisabledItems.Contains(item);

      // Enums always get their spaced-out name, even when DisplayMember is set.
      string text = DisplayMember == null ? item.ToString() : DisplayMember.GetValue(item).ToString();

      if (item is Enum enumValue)
      {
        text = enumValue.SeparateOnCapitalLetters();
      }

      menuItem.Text = text;

      int txtW = TextRenderer.MeasureText(menuItem.Text, Font).Width + 30;

      if (txtW > width)
      {
        width = txtW;
      }

      // The highlight match uses ToString rather than the displayed text, so every item whose
      // ToString equals the selection's is highlighted.
      menuItem.ForeColor = GetCMSForeColor(item.ToString());

      // Disabled gray overrides the selected-item highlight.
      if (isDisabled)
      {
        menuItem.ForeColor = ThemeColors.DisabledGray;
      }

      menuItem.Tag = item;
      menuItem.AutoSize = false;
      menuItem.Padding = new Padding(0);
      menuItem.Margin = new Padding(0);
      // The fixed 30 px height must match the multiplier used for the strip size below.
      menuItem.Height = 30;
      menuItem.Font = Font;
      menuItem.Alignment = ToolStripItemAlignment.Left;
      menuItem.TextAlign = TextAlign;

      ExchangeName exchangeName;

      // ExchangeDetail and ExchangeName items get the exchange's image; any other type is treated
      // as None.
      if (item is ExchangeDetail exchangeDetail)
      {
        exchangeName = exchangeDetail.Name;
      }
      else if (item is ExchangeName exchangeNameValue)
      {
        exchangeName = exchangeNameValue;
      }
      else
      {
        exchangeName = ExchangeName.None;
      }

      if (exchangeName != ExchangeName.None)
      {
        menuItem.Image = exchangeName.GetExchangeImage();
        menuItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        _cms.ShowImageMargin = true;
      }

      menuItem.Enabled = !isDisabled;

      // In flat mode the entry selects itself when clicked. In sub-item mode the parent gets no
      // click handler and only its sub entries select.
      if (!HasSubItems)
      {
        menuItem.Click += MenuItem_Click;
      }
      else
      {
        if (_menuItemsDictionary.ContainsKey(item))
        {
          foreach (var subItem in _menuItemsDictionary[item])
          {
            // Sub entries always use CMS_ForeColor and left alignment, and DisabledItems is not
            // applied to them.
            var subMenuItem = new swToolStripMenuItem()
            {
              DisplayStyle = ToolStripItemDisplayStyle.Text,
              Text = subItem.ToString(),
              Tag = subItem,
              Height = menuItem.Height,
              ForeColor = ThemeColors.CMS_ForeColor,
              TextAlign = ContentAlignment.MiddleLeft
            };

            subMenuItem.Click += SubItem_Click;

            menuItem.DropDownItems.Add(subMenuItem);
          }
        }
      }

      _cms.Items.Add(menuItem);
    }

    // The placeholder has no text and is disabled; it only gives an empty strip some height.
    if (_cms.Items.Count == 0 && AllowEmptyDropDownOpen)
    {
      var noItemsMenuItem = new swToolStripMenuItem()
      {
        AutoSize = false,
        Padding = new Padding(0),
        Margin = new Padding(0),
        Height = 30,
        Alignment = ToolStripItemAlignment.Left,
        TextAlign = TextAlign,
        Enabled = false
      };

      _cms.Items.Add(noItemsMenuItem);
    }

    // Every entry gets the common width so rows line up across the strip.
    foreach (ToolStripItem item in _cms.Items)
    {
      item.Width = width;
    }

    // Height is entries times 30 plus 4, so five entries give 154 px. Only top-level entries are
    // counted.
    _cms.Size = new Size(width, _cms.Items.Count * 30 + 4);

    SetHoverColors();
  }

  /// <summary>
  /// Returns null on an empty list, which blanks the text. In sub-item mode it yields a
  /// SubItemObject.
  /// </summary>
  public void SelectFirstItem()
  {
    SelectedItem = FirstOrDefault();
  }

  public void SelectLastItem()
  {
    SelectedItem = LastOrDefault();
  }

  /// <summary>
  /// Ignores items that are not top-level keys. In sub-item mode this selects a bare parent, not a
  /// pair.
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
  /// Throws when HasSubItems is false. An unknown parent or sub item is ignored without any change.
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
  /// The checks run in a fixed order: disabled always blocks, AllowEmptyDropDownOpen always allows,
  /// and the single-item rule runs before any sub-item check. In sub-item mode only the first
  /// dictionary entry's sub list is examined.
  /// </summary>
  private bool CanOpenDropDown()
  {
    if (!_allowOpen)
    {
      return false;
    }

    if (AllowEmptyDropDownOpen) //always return true if allow open
      return true;

    if (!AllowSingleItemDrop && _menuItemsDictionary.Count <= 1)
      return false;

    if(!HasSubItems)
    {
      if(_menuItemsDictionary.Count < 1)
        return false;
    }
    else
    {
      if(_menuItemsDictionary.Count == 0)
      {
        return false;
      }

      var firstItem = _menuItemsDictionary.First();

      if(firstItem.Value.Count < 1)
      {
        return false;
      }
    }

    return true;
  }

  private void SetHoverColors()
  {
    // Picks the open or closed back color from the strip's current visibility.
    var backColor = GetButtonBackColor(_cms.Visible);
    SetHoverColors(backColor);
  }

  private void SetHoverColors(Color backColor)
  {
    // An openable button gets the theme's shifted hover colors. Otherwise hover and press colors
    // equal the back color, so no feedback suggests it can be clicked.
    if (CanOpenDropDown())
    {
      ThemeColors.ShiftButtonHoverColors(this);
    }
    else
    {
      FlatAppearance.MouseOverBackColor = backColor;
      FlatAppearance.MouseDownBackColor = backColor;
    }

    // The 1 px flat border takes the back color so it blends in. A transparent back falls back to
    // the parent's color, or to no border when there is no parent or the parent is also
    // transparent.
    FlatAppearance.BorderSize = 1;

    if (backColor != Color.Transparent)
    {
      FlatAppearance.BorderColor = backColor;
    }
    else
    {
      if (Parent != null && Parent.BackColor != Color.Transparent)
      {
        FlatAppearance.BorderColor = Parent.BackColor;
      }
      else
      {
        FlatAppearance.BorderSize = 0;
      }
    }

    Invalidate(true);
  }

  private void SelectNewItem()
  {
    // Can be reached from the SelectedItem setter on any thread, so it marshals before touching
    // Text and Image.
    if (InvokeRequired)
    {
      Invoke(new Action(SelectNewItem));
      return;
    }

    if (SelectedItem == null)
    {
      Text = "";
      return;
    }

    // Uses the same text rule as the menu entries, applied to whatever object is selected.
    string text = DisplayMember == null ? SelectedItem.ToString() : DisplayMember.GetValue(SelectedItem).ToString();

    if (SelectedItem is Enum enumValue)
    {
      text = enumValue.SeparateOnCapitalLetters();
    }

    Text = text;

    ExchangeName exchangeName = ExchangeName.None;

    if (SelectedItem is ExchangeName exchangeNameValue)
    {
      exchangeName = exchangeNameValue;
    }
    else if (SelectedItem is ExchangeDetail exchangeDetail)
    {
      exchangeName = exchangeDetail.Name;
    }

    // For exchange items the text becomes two spaces plus the enum name, which replaces any
    // DisplayMember or spaced-enum text.
    if (exchangeName != ExchangeName.None)
    {
      Image = exchangeName.GetExchangeImage();
      Text = "  " + exchangeName.ToString();
    }
    else
    {
      Image = null;
    }
  }

  /// <summary>
  /// Runs after every list change. Only an empty list clears the selection; removing the selected
  /// item from a non-empty list leaves SelectedItem as it is.
  /// </summary>
  private void UpdateSelectedItemMenuItemsChanged()
  {
    if (_isOperating)
    {
      return;
    }

    if (_menuItemsDictionary.Count == 0)
    {
      SelectedItem = null;
    }

    SetHoverColors();
  }

  /// <summary>
  /// Precedence is disabled gray, then selected link color, then the style color for the open or
  /// closed state. StyleOptionFour has no case here and falls to the default, which is option one.
  /// </summary>
  private Color GetButtonForeColor(bool open)
  {
    if (!_allowOpen)
      return ThemeColors.DisabledGray;

    if (_isSelected)
      return ThemeColors.LBL_ActiveLinkColor;

    switch (StyleOption)
    {
      case ThemeStyleOption.StyleOptionOne:

        if (open)
          return ThemeColors.CMB_MenuStripForeColor1;

        return ThemeColors.CMB_ButtonForeColor1;

      case ThemeStyleOption.StyleOptionTwo:

        if (open)
          return ThemeColors.CMB_MenuStripForeColor2;

        return ThemeColors.CMB_ButtonForeColor2;

      case ThemeStyleOption.StyleOptionThree:

        if (open)
          return ThemeColors.CMB_MenuStripForeColor3;

        return ThemeColors.CMB_ButtonForeColor3;

      default:

        if (open)
          return ThemeColors.CMB_MenuStripForeColor1;

        return ThemeColors.CMB_ButtonForeColor1;
    }
  }

  /// <summary>
  /// StyleOptionFour reuses the option-two menu colors, and unknown styles never get a highlight.
  /// </summary>
  private Color GetCMSForeColor(string itemText)
  {
    bool isSelectedItem = false;

    if (SelectedItem != null && HighlightSelectedItem && itemText == SelectedItem.ToString())
    {
      isSelectedItem = true;
    }

    switch (StyleOption)
    {
      case ThemeStyleOption.StyleOptionOne:

        if (isSelectedItem)
          return ThemeColors.CMB_SelectedItemForeColor1;

        return ThemeColors.CMB_MenuStripForeColor1;

      case ThemeStyleOption.StyleOptionTwo:

        if (isSelectedItem)
          return ThemeColors.CMB_SelectedItemForeColor2;

        return ThemeColors.CMB_MenuStripForeColor2;

      case ThemeStyleOption.StyleOptionThree:

        if (isSelectedItem)
          return ThemeColors.CMB_SelectedItemForeColor3;

        return ThemeColors.CMB_MenuStripForeColor3;

      case ThemeStyleOption.StyleOptionFour:

        if (isSelectedItem)
          return ThemeColors.CMB_SelectedItemForeColor2;

        return ThemeColors.CMB_MenuStripForeColor2;

      default:

        return ThemeColors.CMB_MenuStripForeColor1;
    }
  }

  private Color GetButtonBackColor(bool open)
  {
    switch (StyleOption)
    {
      case ThemeStyleOption.StyleOptionOne:

        if (open)
          return ThemeColors.CMB_MenuStripBackColor1;

        return ThemeColors.CMB_ButtonBackColor1;

      case ThemeStyleOption.StyleOptionTwo:

        if (open)
          return ThemeColors.CMB_MenuStripBackColor2;

        return ThemeColors.CMB_ButtonBackColor2;

      case ThemeStyleOption.StyleOptionThree:

        if (open)
          return ThemeColors.CMB_MenuStripBackColor3;

        return ThemeColors.CMB_ButtonBackColor3;

      // StyleOptionFour uses option two's strip color when open and OB_RowColor2 when closed.
      case ThemeStyleOption.StyleOptionFour:

        if (open)
          return ThemeColors.CMB_MenuStripBackColor2;

        return ThemeColors.OB_RowColor2;

      default:
        if (open)
          return ThemeColors.CMB_MenuStripBackColor1;

        return ThemeColors.CMB_ButtonBackColor1;
    }
  }

  private Color GetButtonBorderColor()
  {
    // An open strip always gets the menu border color, whatever the style.
    if (_cms.Visible)
    {
      return ThemeColors.CMS_MenuBorder;
    }

    switch (StyleOption)
    {
      case ThemeStyleOption.StyleOptionOne:

        return ThemeColors.CMB_ButtonBorderColor1;

      case ThemeStyleOption.StyleOptionTwo:

        return ThemeColors.CMB_ButtonBorderColor2;

      case ThemeStyleOption.StyleOptionThree:

        return ThemeColors.CMB_ButtonBorderColor3;

      case ThemeStyleOption.StyleOptionFour:

        return ThemeColors.FTR_SeparatorLineColor;

      default:

        return ThemeColors.CMB_ButtonBorderColor1;
    }
  }

  /// <summary>
  /// Selects the dropdown item.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private async void SubItem_Click(object sender, EventArgs e)
  {
    // The parent comes from OwnerItem, because sub entries live in their parent's DropDownItems.
    // The check marks set here sit on entries that the next open rebuilds.
    try
    {
      var senderItem = sender as ToolStripMenuItem;
      var subItem = senderItem.Tag;
      var parentItem = senderItem.OwnerItem as ToolStripMenuItem;

      var subObj = new SubItemObject(parentItem.Tag, subItem);

      SelectedItem = subObj;
      parentItem.Checked = true;
      senderItem.Checked = true;
      SelectedItemChanged?.Invoke(this, e);
      // After raising the event, focus moves to the containing control.
      if(Parent != null)
      {
        Parent.Focus();
      }
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "SubItem_Click");
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Selects the entry's Tag and raises SelectedItemChanged; unlike a sub-item click, focus stays
  /// where it is.
  /// </summary>
  private async void MenuItem_Click(object sender, EventArgs e)
  {
    try
    {
      var senderItem = sender as ToolStripMenuItem;
      SelectedItem = senderItem.Tag;
      senderItem.Checked = true;
      SelectedItemChanged?.Invoke(this, e);
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "MenuItem_Click");
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Switches the button to open colors before the strip appears. BackColor is passed in directly
  /// because the strip is not yet visible while Opening runs.
  /// </summary>
  private async void cms_Opening(object sender, CancelEventArgs e)
  {
    try
    {
      if (SelectedItem != null)
      {
        if (SelectedItem is ExchangeDetail exchangeDetail)
        {
          this.Image = exchangeDetail.Name.GetExchangeImage();
        }
      }

      BackColor = GetButtonBackColor(true);
      ForeColor = GetButtonForeColor(true);

      SetHoverColors(BackColor);

      _cms.Focus();
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "cms_Opening");
      }
      catch (Exception)
      {
      }
    }
  }

  private async void cms_Closed(object sender, ToolStripDropDownClosedEventArgs e)
  {
    try
    {
      if (SelectedItem != null)
      {
        if (SelectedItem is ExchangeDetail exchangeDetail)
        {
          this.Image = exchangeDetail.Name.GetExchangeImage();
        }
      }

      BackColor = GetButtonBackColor(false);
      ForeColor = GetButtonForeColor(false);
      // Records whether the strip closed under the cursor, meaning the button itself was clicked,
      // so that OnClick can skip reopening.
      _wasOpen = ClientRectangle.Contains(PointToClient(Cursor.Position));
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "cms_Closed");
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Refreshes to change the border color.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private async void cms_VisibleChanged(object sender, EventArgs e)
  {
    try
    {
      // Repaints at once so the border color and arrow reflect the new state. DropDownOpen is
      // updated before the event so handlers read the current value.
      Refresh();
      DropDownOpen = _cms.Visible;
      DropDownVisibleChanged?.Invoke(this, e);
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "cms_VisibleChanged");
      }
      catch (Exception)
      {
      }
    }
  }

  protected override async void OnPaint(PaintEventArgs pevent)
  {
    try
    {
      base.OnPaint(pevent);

      var g = pevent.Graphics;

      // The rectangle is inset by one pixel, so DrawRectangle's 1 px outline stays inside the
      // client area.
      Rectangle bounds = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

      // An open strip always gets a solid line border; the gradient border applies only while
      // closed.
      if (_cms.Visible || _borderStyle == swBorderStyle.Line)
      {
        g.DrawRectangle(new Pen(GetButtonBorderColor()), bounds);
      }
      else if(_borderStyle == swBorderStyle.Gradient)
      {
        Utils.PaintGradientBorder(this, pevent, GetButtonBorderColor());
      }

      // The arrow appears only when the list can open, inside the rightmost 30 px, and points up
      // while the strip is open.
      if(CanOpenDropDown())
      {
        var text = _cms.Visible ? "▲" : "▼";
        Font downArrowFont = new Font(this.Font.FontFamily, Font.Size);
        Rectangle arrowBounds = new Rectangle(bounds.Width - 30, bounds.Y, 30, bounds.Height);

        Color arrowColor = GetButtonForeColor(_cms.Visible);

        if (_isError)
          arrowColor = Color.Red;

        TextRenderer.DrawText(g, text, downArrowFont, arrowBounds, arrowColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

        if (_isError)
        {
          // Left-aligned buttons show the message left-aligned; every other alignment centers it.
          TextFormatFlags flags = TextAlign == ContentAlignment.MiddleLeft ? TextFormatFlags.VerticalCenter : TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
          TextRenderer.DrawText(g, "Selection Required", Font, bounds, Color.Red, flags);
        }
      }
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "OnPaint");
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Opens the context menu.
  /// </summary>
  /// <param name="e"></param>
  protected override async void OnClick(EventArgs e)
  {
    try
    {
      base.OnClick(e);

      // A click that closed the strip clears the flag and does nothing more, so the strip toggles
      // shut instead of reopening.
      if (_wasOpen)
      {
        _wasOpen = false;
        return;
      }

      if(!CanOpenDropDown())
      {
        return;
      }

      // Rebuilding on every open picks up list, DisabledItems and selection changes. The theme is
      // applied after the build so new entries get it, and the strip opens at the button's
      // bottom-left corner in screen coordinates.
      UpdateDropDownItems();
      ThemeCustomDropDown.ApplyCustomDropDownTheme(_cms, StyleOption);
      var openPoint = new Point(0, Height);
      _cms.Show(PointToScreen(openPoint));
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "OnClick");
      }
      catch (Exception)
      {
      }
    }
  }

  protected override async void OnEnter(EventArgs e)
  {
    try
    {
      base.OnEnter(e);

      // Focusing the control clears any "Selection Required" error.
      _isError = false;
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "OnEnter");
      }
      catch (Exception)
      {
      }
    }
  }

  protected override async void OnBackColorChanged(EventArgs e)
  {
    try
    {
      base.OnBackColorChanged(e);

      // Hover and border colors are derived from the back color, so they are recomputed whenever
      // it changes.
      SetHoverColors();
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "OnBackColorChanged");
      }
      catch (Exception)
      {
      }
    }
  }

  protected override async void Dispose(bool disposing)
  {
    try
    {
      // Unsubscribing from the static event stops it keeping this control alive after disposal.
      ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

      if (_cms != null && !_cms.IsDisposed)
      {
        _cms.Opening -= cms_Opening;
        _cms.Closed -= cms_Closed;
        _cms.VisibleChanged -= cms_VisibleChanged;
      }

      base.Dispose(disposing);
    }
    catch (Exception exc)
    {
      try
      {
        await WinFormsServiceProvider.Logger.Error_UI(exc, "Dispose");
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Adds a new menu item if it doesn't already exist.
  /// </summary>
  /// <param name="item"></param>
  public void Add(object item)
  {
    // Duplicate keys are ignored, and a new key starts with an empty sub-item list.
    if (!_menuItemsDictionary.ContainsKey(item))
    {
      _menuItemsDictionary.Add(item, []);
    }

    UpdateSelectedItemMenuItemsChanged();
  }

  /// <summary>
  /// Add a range of items to the drop down value list.
  /// </summary>
  /// <param name="items"></param>
  public void AddRange(IEnumerable<object> items)
  {
    // Runs the update once after all items are added rather than once per item.
    foreach (var item in items)
    {
      if (!_menuItemsDictionary.ContainsKey(item))
      {
        _menuItemsDictionary.Add(item, []);
      }
    }

    UpdateSelectedItemMenuItemsChanged();
  }

  public void Clear()
  {
    // An empty list makes the update clear the selection.
    _menuItemsDictionary.Clear();
    UpdateSelectedItemMenuItemsChanged();
  }

  public void RemoveItem(object item)
  {
    // Removing the selected item leaves SelectedItem set unless the list becomes empty.
    if (_menuItemsDictionary.ContainsKey(item))
    {
      _menuItemsDictionary.Remove(item);
    }

    UpdateSelectedItemMenuItemsChanged();
  }

  public void AddSubItemToParent(object parentItem, object subItem)
  {
    if (!HasSubItems)
    {
      throw new Exception("Must set HasSubItems property to true");
    }

    // A missing parent is created while _isOperating suppresses the inner update. The flag is then
    // cleared so the single update below runs.
    if (!_menuItemsDictionary.ContainsKey(parentItem))
    {
      _isOperating = true;
      Add(parentItem);
    }

    _isOperating = false;
    // Appended to a List, so adding the same sub item twice shows it twice.
    _menuItemsDictionary[parentItem].Add(subItem);

    UpdateSelectedItemMenuItemsChanged();
  }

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

    // subItems is enumerated once here; the flag is cleared before the final update so that update
    // is not skipped.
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

    // Removes only the first equal sub item; an unknown parent is ignored.
    _menuItemsDictionary[parentItem].Remove(subItem);

    UpdateSelectedItemMenuItemsChanged();
  }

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

    // List.RemoveRange throws when index or count falls outside the list. For example, with three
    // sub items, index 1 and count 2 removes the second and third.
    _menuItemsDictionary[parentItem].RemoveRange(index, count);

    UpdateSelectedItemMenuItemsChanged();
  }

  /// <summary>
  /// Adds or overwrites a sub items range. Use this method only when you don't already care about what's being overwritten.
  /// </summary>
  /// <param name="parentItem"></param>
  /// <param name="subItems"></param>
  public void AddItemSubItemPair(object parentItem, IEnumerable<object> subItems)
  {
    if (_menuItemsDictionary.ContainsKey(parentItem))
    {
      // An existing parent's list is replaced by a new list built from subItems.
      _menuItemsDictionary[parentItem] = subItems.ToList();//overwrite
    }
    else
    {
      // A new parent is added with its update suppressed, then the range is appended;
      // AddSubItemRangeToParent throws unless HasSubItems is true.
      _isOperating = true;
      Add(parentItem);//add the parent
      AddSubItemRangeToParent(parentItem, subItems);//add new range
    }

    _isOperating = false;
    UpdateSelectedItemMenuItemsChanged();
  }

  public object FirstOrDefault()
  {
    // In sub-item mode, a parent with no sub items yields a pair holding a fresh placeholder
    // object as its sub item.
    if (_menuItemsDictionary.Count == 0)
    {
      return null;
    }

    var keyValuePair = _menuItemsDictionary.First();

    if (HasSubItems)
    {
      if (keyValuePair.Value.Count == 0)
      {
        return new SubItemObject(keyValuePair.Key, new object());
      }

      return new SubItemObject(keyValuePair.Key, keyValuePair.Value.FirstOrDefault());
    }

    return keyValuePair.Key;
  }

  public object LastOrDefault()
  {
    if (_menuItemsDictionary.Count == 0)
    {
      return null;
    }

    // Mirrors FirstOrDefault using the last entry and its last sub item.
    var keyValuePair = _menuItemsDictionary.Last();

    if (HasSubItems)
    {
      if (keyValuePair.Value.Count == 0)
      {
        return new SubItemObject(keyValuePair.Key, new object());
      }

      return new SubItemObject(keyValuePair.Key, keyValuePair.Value.LastOrDefault());
    }

    return keyValuePair.Key;
  }

  public List<object> ParentItems()
  {
    // Returns a new list of the keys, which is empty when there are none.
    var parentItems = new List<object>();

    if (_menuItemsDictionary.Count != 0)
    {
      parentItems.AddRange(_menuItemsDictionary.Keys);
    }

    return parentItems;
  }

  public Dictionary<object, List<object>> GetAllMenuItems()
  {
    // The dictionary is new but the sub-item lists are shared. Changing a returned list changes
    // the control's items without any update or recoloring.
    var newDict = new Dictionary<object, List<object>>();

    foreach (var kvp in _menuItemsDictionary)
    {
      newDict.Add(kvp.Key, kvp.Value);
    }

    return newDict;
  }

  public int Count()
  {
    // Counts top-level items only; sub items are not included.
    return _menuItemsDictionary.Count;
  }

  public bool Contains(object parentItem)
  {
    // Checks top-level keys only, so sub items are never found here.
    return _menuItemsDictionary.ContainsKey(parentItem);
  }
}
