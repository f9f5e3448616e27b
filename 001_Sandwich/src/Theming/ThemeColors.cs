/*
 * Serves every themed colour in the UI from a JSON theme file, loaded once into a name-keyed
 * dictionary of FileColor entries. Each colour property asks GetFileColor for its own member name;
 * the entry's Color is returned, or one step through its ReferenceName. A name the file lacks gets
 * a fixed fallback colour that is stored in the map. SetTheme checks a new file, stores its path,
 * clears the cache and raises ThemeChanged, so the next property read reloads from that file.
 * Helpers derive midpoint and percentage-shifted colours for button hover and press, and look up
 * fixed or random colours for exchanges and coins.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using System.Runtime.CompilerServices;
using static Sandwich.Theming.ThemeManager;

namespace Sandwich.Theming
{
    /// <summary>
    /// All members are static, so the loaded map, the current theme path and the exchange and coin
    /// tables are shared by the whole process; there is no per-instance theme.
    /// </summary>
    public class ThemeColors
    {
        /// <summary>
        /// CallerFilePath makes the compiler pass the path of the source file that holds the call.
        /// Called here with no argument, it yields this file's path as it was at build time, which
        /// lets the designer find the theme folder from the source tree rather than from the
        /// running executable.
        /// </summary>
        private static string GetMyPath([CallerFilePath] string? from = null) => from!;

        /// <summary>
        /// Path of the theme file to load; empty until SetTheme stores one or the FileColors getter
        /// picks a default on its first load. Once set it is kept, so reloads after a cleared cache
        /// reuse it and do not choose a default again.
        /// </summary>
        static string _filePath = "";
        /// <summary>
        /// Cached name-to-colour map; null means not loaded yet or cleared by SetTheme.
        /// GetFileColor adds entries to it, so it can hold names that the file never had.
        /// </summary>
        static Dictionary<string, FileColor>? _fileColors = null;
        /// <summary>
        /// Returns the same live dictionary on every access until SetTheme clears it, so an entry
        /// added or changed through it affects every later colour lookup.
        /// </summary>
        public static Dictionary<string, FileColor> FileColors
        {
            get
            {
                if (_fileColors == null) //only read from file once
                {
                    // With no stored path, design mode reads the dark theme from the source tree.
                    // At run time the path comes from GetAppColorFileLocation for
                    // ThemeType.AppColours, and whichever is chosen stays in _filePath for later
                    // reloads.
                    if (string.IsNullOrEmpty(_filePath)) //app isn't using codegen to set theme
                    {
                        if (ThemingGlobals.DesignMode)
                        {
                            _filePath = GetThemeLocationFromResourcesFolder(Theme.Dark);
                        }
                        else
                        {
                            _filePath = GetAppColorFileLocation(ThemeType.AppColours);
                        }
                    }

                    // A missing file is not treated as an error: loading is skipped, the fallback
                    // below leaves an empty map, and every property then gets the fixed fallback
                    // colour from GetFileColor.
                    if (File.Exists(_filePath))
                    {
                        var data = File.ReadAllText(_filePath);
                        // A zero-length file skips parsing. Any other text goes to Json.NET, and a
                        // parse exception on malformed JSON is not caught here, so it reaches the
                        // caller of the getter. _fileColors then stays null and the next access
                        // tries the file again.
                        if (data != "")
                        {
                            _fileColors = JsonConvert.DeserializeObject<Dictionary<string, FileColor>>(data);
                        }
                    }

                    // Covers a missing file, an empty file and JSON that parses to null. After
                    // this, _fileColors is non-null, so the getter never returns null and does not
                    // read the file again until SetTheme clears the cache.
                    if (_fileColors == null)
                        _fileColors = new Dictionary<string, FileColor>();
                }

                return _fileColors;
            }
        }

        /// <summary>
        /// Builds the design-time theme path from the build-time location of this source file.
        /// Example: ...\Sandwich\src\Theming\ThemeColors.cs gives ...\Sandwich\src\Theming, then
        /// ...\Sandwich\src, then ...\Sandwich, where the walk stops. Theme.Dark then yields
        /// ...\Sandwich\Resources\Themes\Dark.theme.
        /// </summary>
        private static string GetThemeLocationFromResourcesFolder(Theme theme)
        {
            // GetDirectoryName strips the file name, so the walk starts at the folder that holds
            // this source file.
            var filePath = Path.GetDirectoryName(GetMyPath()!)!;
            // The walk stops at the first folder whose path ends in \Sandwich. It stops at once if
            // the current folder does not exist, as on a machine without the source tree, and the
            // theme path is then built under that missing folder.
            while ((!filePath.EndsWith(@"\Sandwich")) && Directory.Exists(filePath))
                filePath = Directory.GetParent(filePath)!.FullName;

            // The separators are hard-coded backslashes, so the result is a Windows-style path
            // whatever the folder found above.
            filePath += @"\Resources\Themes";
            // Only Light and Dark append a file name. Any other value leaves the path pointing at
            // the Themes folder itself, which File.Exists reports as absent, so the warning below
            // is shown.
            switch (theme)
            {
                case Theme.Light:
                    filePath += @"\Light.theme";
                    break;
                case Theme.Dark:
                    filePath += @"\Dark.theme";
                    break;
                default:
                    break;
            }

            // The message box is the only failure signal. The path is still returned, and the
            // FileColors getter then finds no file and ends with an empty map.
            if (!File.Exists(filePath))
                MessageBox.Show($"Could not find file {filePath}. Designer will not work properly");

            return filePath;
        }

        #region Color picker events
        /// <summary>
        /// In this class only SetTheme raises it, after the cache is cleared and with a null sender
        /// because the class is static. Handlers that read colour properties therefore get values
        /// from the new file.
        /// </summary>
        public static event EventHandler? ThemeChanged;
        #endregion

        /// <summary>
        /// Averages each RGB channel with integer division: (10, 20, 31) and (11, 40, 0) give (10,
        /// 30, 15). Alpha is not averaged; the three-argument Color.FromArgb returns a fully opaque
        /// colour.
        /// </summary>
        public static Color GetMidColor(Color color1, Color color2)
        {
            var red = (color1.R + color2.R) / 2;
            var green = (color1.G + color2.G) / 2;
            var blue = (color1.B + color2.B) / 2;

            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// CallerMemberName supplies the calling member's name, so a property getter passes its own
        /// property name, such as TST_BackColor, and that name is the dictionary key. Renaming a
        /// property therefore changes which theme entry it reads.
        /// </summary>
        private static Color GetFileColor([CallerMemberName] string propertyName = "")
        {
            // An explicit empty argument gets a fixed colour without touching the map.
            if (propertyName == "")
                return Color.FromArgb(210, 210, 0);


            // A name missing from the theme is added with a fixed fallback colour and an empty
            // ReferenceName. The next read of that property finds this entry instead of adding it
            // again, so the map ends up listing every property read so far.
            if (FileColors.ContainsKey(propertyName) == false)
            {
                var col = Color.FromArgb(210, 40, 210);
                FileColors.Add(propertyName, new FileColor { Name = propertyName, Color = col, ReferenceName = ""});
                return col;
            }
            var refName = FileColors[propertyName].ReferenceName;
            // ReferenceName redirects one step only: the referenced entry's own Color is returned
            // even if that entry has a ReferenceName of its own. Example: DGV_BackColor with
            // ReferenceName Black returns Black's Color, and if Black is not a key,
            // DGV_BackColor's own Color is used.
            if (!string.IsNullOrEmpty(refName) && FileColors.ContainsKey(refName))
            {
                return FileColors[refName].Color;
            }
            return FileColors[propertyName].Color;
        }

        /// <summary>
        /// Checks the file by parsing all of it and discarding the result. A null parse returns
        /// false and leaves the current path and cache unchanged. A missing file or malformed JSON
        /// throws from File.ReadAllText or the parser instead of returning false.
        /// </summary>
        public static bool SetTheme(string filePath)
        {
            if (JsonConvert.DeserializeObject<Dictionary<string, FileColor>>(File.ReadAllText(filePath)) == null)
                return false;

            // The file is not loaded here. Storing the path and nulling the cache makes the next
            // FileColors access read it again, so the file is read twice per switch, and fallback
            // names added for the old theme are dropped.
            _filePath = filePath;
            _fileColors = null;
            
            //flush the color list
            ThemeChanged?.Invoke(null, EventArgs.Empty);

            // True only once the path is stored, the cache cleared and ThemeChanged raised.
            return true;
        }

        #region Colour Properties
        // *****************************
        // WELCOME TO OUR COLOUR UNIVERSE
        // *****************************
        // Explanation: We can set colours for any application in our system using this file. The FileColor dictionary always calls back here first
        // to find the colour. Each app has it's own .theme file, which contains the colour as stored here, if stored here. If a colour is not in the
        // theme file then FileColors has items that look like this:
        //
        //      FileColors.Add(propertyName, new FileColor { Name = propertyName, Color = col, ReferenceName = "" });
        //
        // We look for the following:
        //
        // - Color (You can change this to a specific colour in the .theme file for the app. You can also assign a ReferenceName below
        // - ReferenceName (If not empty, we will go look for another FileColor with the same propertyName as the one we are looking for the colour for
        //
        // *********************************************************************************************************************************************


        //
        // Technical Chart colouring
        //
        public static Color TST_BackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Each property here is only a name: the getter passes no argument, so GetFileColor
        /// receives the property name as the key. Nothing is cached per property, and every read
        /// resolves again against the current map, so a read after SetTheme reflects the new file.
        /// </summary>
        public static Color TST_HeaderForeColor
        { get { return GetFileColor(); } }
        public static Color TST_MessageForeColor
        { get { return GetFileColor(); } }
        public static Color TST_BorderColor
        { get { return GetFileColor(); } }

        /// <summary>
        /// Properties in a group share a name prefix. Adding a colour needs only a new property of
        /// this form: until the theme file gains that key, it resolves to the fallback entry.
        /// </summary>
        public static Color OB_DotColor
        { get { return GetFileColor(); } }
        public static Color OB_GroupBtnBorderColor
        { get { return GetFileColor(); } }
        public static Color OB_GroupBtnDownColor
        { get { return GetFileColor(); } }
        public static Color OB_GroupBtnFontColor
        { get { return GetFileColor(); } }
        public static Color OB_GroupBtnHoverColor
        { get { return GetFileColor(); } }
        public static Color OB_HeaderBackColor
        { get { return GetFileColor(); } }
        public static Color OB_HeaderForeColor
        { get { return GetFileColor(); } }
        public static Color OB_HoverBackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Read from the theme like the others; GetMidColor is not used to compute it.
        /// </summary>
        public static Color OB_MidColor
        { get { return GetFileColor(); } }
        public static Color OB_MouseDownColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Numbered names such as RowColor1 and RowColor2 are separate keys. The theme file must
        /// supply each one, or point one at the other through ReferenceName.
        /// </summary>
        public static Color OB_RowColor1
        { get { return GetFileColor(); } }
        public static Color OB_RowColor2
        { get { return GetFileColor(); } }
        public static Color OB_SpreadFontColor
        { get { return GetFileColor(); } }
        public static Color OB_TextBuyColor
        { get { return GetFileColor(); } }
        public static Color OB_TextSellColor
        { get { return GetFileColor(); } }
        public static Color OB_TextTotalColor
        { get { return GetFileColor(); } }
        public static Color OB_TextQtyColor
        { get { return GetFileColor(); } }
        public static Color OB_TitleBarColor
        { get { return GetFileColor(); } }
        public static Color OB_ViewMouseOverColor
        { get { return GetFileColor(); } }


        //DataGridView
        //======================
        public static Color DGV_SortColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// The _NotTradeable variants are keys of their own, separate from the plain Selected and
        /// DeSelected symbol colours. One does not fall back to the other unless the theme links
        /// them through ReferenceName.
        /// </summary>
        public static Color DGV_ForeColorSelectedSymbol_NotTradeable
        { get { return GetFileColor(); } }
        public static Color DGV_ForeColorDeSelectedSymbol_NotTradeable
        { get { return GetFileColor(); } }
        public static Color DGV_ForeColorSelectedSymbol
        { get { return GetFileColor(); } }
        public static Color DGV_ForeColorDeSelectedSymbol
        { get { return GetFileColor(); } }
        /// <summary>
        /// Upnl0, UpnLPositive and UpnLNegative differ in letter case. Keys match exactly under the
        /// default string comparer, so the theme file must use the same casing for each.
        /// </summary>
        public static Color DGV_ForeColorUpnl0
        { get { return GetFileColor(); } }
        public static Color DGV_ForeColorUpnLPositive
        { get { return GetFileColor(); } }
        public static Color DGV_ForeColorUpnLNegative
        { get { return GetFileColor(); } }
        public static Color DGV_ForeColorQuantityNegative
        { get { return GetFileColor(); } }
        public static Color DGV_ForeColorQuantityPositive
        { get { return GetFileColor(); } }
        public static Color DGV_SeparatorColor
        { get { return GetFileColor(); } } //The grey border around a section of columns
        public static Color DGV_HeaderSeparatorHoverColor
        { get { return GetFileColor(); } } //The light grey when you hover over the separator
        public static Color DGV_ForeColorCurrency
        { get { return GetFileColor(); } }

        /// <summary>
        /// The DGV_ and DMADGV_ pairs are distinct keys. A theme can keep a pair identical by
        /// giving one entry a ReferenceName that names the other.
        /// </summary>
        public static Color DGV_BackColourGroup
        { get { return GetFileColor(); } }
        public static Color DGV_BackColourGroupData
        { get { return GetFileColor(); } }
        public static Color DGV_SelectionBackColorGroup
        { get { return GetFileColor(); } }
        public static Color DMADGV_BackColourGroup
        { get { return GetFileColor(); } }
        public static Color DMADGV_SelectionBackColorGroup
        { get { return GetFileColor(); } }

        public static Color DGV_ForeColorIsBusy
        { get { return GetFileColor(); } }
        public static Color DGV_CancelButtonColour
        { get { return GetFileColor(); } }

        /// <summary>
        /// The lookup key is the property name exactly as spelled here, so the theme file entry
        /// must match CollapeGlyphHoverColor letter for letter.
        /// </summary>
        public static Color DGV_CollapeGlyphHoverColor
        { get { return GetFileColor(); } }

        public static Color DGV_AlternatingRowsBackColor
        { get { return GetFileColor(); } }

        public static Color DGV_BackgroundColor
        { get { return GetFileColor(); } }
		public static Color DGV_HeaderBackColor
        { get { return GetFileColor(); } }
		public static Color DGV_ActionCellMouseOverBackColor
		{ get { return GetFileColor(); } }
		public static Color DMADGV_AlternatingRowsBackColor
        { get { return GetFileColor(); } }
        public static Color DMADGV_BackgroundColor
        { get { return GetFileColor(); } }
        public static Color DMADGV_HeaderBackColor
        { get { return GetFileColor(); } }

        public static Color DGV_HeaderForeColor
        { get { return GetFileColor(); } }
        public static Color DMADGV_HeaderForeColor
        { get { return GetFileColor(); } }

        public static Color DGV_HeaderSelectionBackColor
        { get { return GetFileColor(); } }
        public static Color DMADGV_HeaderSelectionBackColor
        { get { return GetFileColor(); } }

        public static Color DGV_HeaderSelectionForeColor
        { get { return GetFileColor(); } }

        public static Color DGV_BackColor
        { get { return GetFileColor(); } }
        public static Color DMADGV_BackColor
        { get { return GetFileColor(); } }

        public static Color DGV_ForeColor
        { get { return GetFileColor(); } }

        public static Color DGV_SelectionForeColor
        { get { return GetFileColor(); } }
        public static Color DGV_SelectionBackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Like the other DGV_ keys it is read fresh on each access, so code that copies it into a
        /// control keeps the old value after SetTheme until it reads it again.
        /// </summary>
        public static Color DGV_ColumnHeaderDragColor
        { get { return GetFileColor(); } }


        public static Color DMADGV_SelectionBackColor
        { get { return GetFileColor(); } }
		

		public static Color DGV_EditValueTextIconColor
		{ get { return GetFileColor(); } }
		public static Color DGV_EditColumnGear
		{ get { return GetFileColor(); } }
		public static Color DGV_EditColumnGearHover
		{ get { return GetFileColor(); } }
		public static Color DGV_CellEditBackColor
		{ get { return GetFileColor(); } }

		
		//TabGroupMain
		//======================
		public static Color TGM_SpacerConnector
        { get { return GetFileColor(); } }
        public static Color TGM_SpacerHover
        { get { return GetFileColor(); } }
        /// <summary>
        /// Each TGM_ button state (back, over, down) is its own theme key; none is derived from
        /// another, unlike ShiftColorForHover, which computes a hover colour from a back colour.
        /// </summary>
        public static Color TGM_ButtonBorder
        { get { return GetFileColor(); } }
        public static Color TGM_ButtonBackColor
        { get { return GetFileColor(); } }
        public static Color TGM_ButtonOverColor
        { get { return GetFileColor(); } }
        public static Color TGM_ButtonDownColor
        { get { return GetFileColor(); } }
        public static Color TGM_ButtonForeColor
        { get { return GetFileColor(); } }
        public static Color TGM_CloseBorderColor
        { get { return GetFileColor(); } }
        public static Color TGM_CloseForeColor
        { get { return GetFileColor(); } }
        public static Color TGM_CloseOverColor
        { get { return GetFileColor(); } }
        public static Color TGM_CloseDownColor
        { get { return GetFileColor(); } }


        //TabListControl
        public static Color TL_ActionItemBarBackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Splitter and splitter-header back colours are independent keys with no derivation
        /// between them.
        /// </summary>
        public static Color TL_SplitterBackColor
        { get { return GetFileColor(); } }
        public static Color TL_SplitterHeaderBackColor
        { get { return GetFileColor(); } }
        public static Color TL_ActionItemSelectedBackColor
        { get { return GetFileColor(); } }
        public static Color TL_ActionItemSelectedForeColor
        { get { return GetFileColor(); } }
        public static Color TL_GroupingNotAllowedColor
        { get { return GetFileColor(); } }

        //QuickFilterContainer
        public static Color QF_Container_HeaderBackColour
        { get { return GetFileColor(); } }
        /// <summary>
        /// The _MouseOver variants are separate keys, not shifted versions of the base colour, so a
        /// theme that omits them gets the fallback colour on hover.
        /// </summary>
        public static Color QF_Container_HeaderForeColour
        { get { return GetFileColor(); } }
        public static Color QF_Container_HeaderForeColour_MouseOver
        { get { return GetFileColor(); } }
        public static Color QF_Container_HeaderClearButtonColour
        { get { return GetFileColor(); } }
        public static Color QF_Container_HeaderClearButtonColour_MouseOver
        { get { return GetFileColor(); } }
        public static Color QF_CollectionPanel_HeaderForeColor
        { get { return GetFileColor(); } }
        public static Color QF_CollectionPanel_HeaderHoverForeColor
        { get { return GetFileColor(); } }
        public static Color QF_CollectionPanel_BackColor
        { get { return GetFileColor(); } }
        public static Color QF_CollectionPanel_ContentPanelBackColor
        { get { return GetFileColor(); } }
        public static Color QF_Container_BackColour
        { get { return GetFileColor(); } }

        //ContextMenuStrip
        //======================
        public static Color CMS_SelectedItemBackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Disabled fore colour is a separate entry; nothing in this class dims CMS_ForeColor to
        /// produce it.
        /// </summary>
        public static Color CMS_ForeColor
        { get { return GetFileColor(); } }
        public static Color CMS_ForeColorDisabled
        { get { return GetFileColor(); } }
        public static Color CMS_SeparatorLight
        { get { return GetFileColor(); } }
        public static Color CMS_SeparatorDark
        { get { return GetFileColor(); } }
        public static Color CMS_MenuItemBorder
        { get { return GetFileColor(); } }
        public static Color CMS_MenuItemSelected
        { get { return GetFileColor(); } }
        public static Color CMS_ToolStripDropDownBackground
        { get { return GetFileColor(); } }
        /// <summary>
        /// Begin, Middle and End gradient stops are each read on their own. If a theme supplies
        /// only Begin, the others get the fallback colour, not a copy of Begin.
        /// </summary>
        public static Color CMS_ImageMarginGradientBegin
        { get { return GetFileColor(); } }
        public static Color CMS_ImageMarginGradientMiddle
        { get { return GetFileColor(); } }
        public static Color CMS_ImageMarginGradientEnd
        { get { return GetFileColor(); } }
        public static Color CMS_MenuBorder
        { get { return GetFileColor(); } }
        public static Color CMS_MenuItemSelectedGradientBegin
        { get { return GetFileColor(); } }
        public static Color CMS_MenuItemSelectedGradientEnd
        { get { return GetFileColor(); } }
        public static Color CMS_MenuItemPressedGradientBegin
        { get { return GetFileColor(); } }
        public static Color CMS_MenuItemPressedGradientEnd
        { get { return GetFileColor(); } }
        public static Color CMS_ButtonSelectedBorder
        { get { return GetFileColor(); } }
        public static Color CMS_ButtonSelectedGradientBegin
        { get { return GetFileColor(); } }
        public static Color CMS_ButtonSelectedGradientEnd
        { get { return GetFileColor(); } }
        public static Color CMS_VerticleSeparator
        { get { return GetFileColor(); } }
        /// <summary>
        /// VerticleSeparator and HorizontalSeparator are matched as spelled, so theme keys must
        /// follow these exact names.
        /// </summary>
        public static Color CMS_HorizontalSeparator
        { get { return GetFileColor(); } }

        //ToolStrip
        //======================
        public static Color TS_BackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// TS_BackColor_APIManager is a separate key, not a variant that falls back to
        /// TS_BackColor.
        /// </summary>
        public static Color TS_ForeColor
        { get { return GetFileColor(); } }
        public static Color TS_BackColor_APIManager
        { get { return GetFileColor(); } }

        //TabControl
        //======================
        public static Color TAB_SelectedForeColor
        { get { return GetFileColor(); } }
        public static Color TAB_DeselectedForeColor
        { get { return GetFileColor(); } }

        //ComboBox
        //======================
        public static Color CB_SelectedForeColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// CB_ keys and the CMB_ keys further down are unrelated entries; the code links no prefix
        /// to another.
        /// </summary>
        public static Color CB_DeselectedForeColor
        { get { return GetFileColor(); } }
        public static Color CB_LightDeselectedForeColor
        { get { return GetFileColor(); } }


        //============================================================================
        // Weifen Luo Dock Colours
        //============================================================================
        public static Color WFL_BackgroundColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Looked up like every other property; the key includes the WFL_ prefix.
        /// </summary>
        public static Color WFL_TabColor
        { get { return GetFileColor(); } }

        //================== WINDOWS ===================
        //Used for Tab Controls, notifcations
        // =====================
        public static Color WB_BackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Border, header and grip colours for this group are all independent keys; a theme can
        /// share values only through ReferenceName.
        /// </summary>
        public static Color WB_BorderColor
        { get { return GetFileColor(); } }
        public static Color WB_CloseForeColor
        { get { return GetFileColor(); } }
        public static Color WB_CloseHoverColor
        { get { return GetFileColor(); } }
        public static Color WB_GripBackColor
        { get { return GetFileColor(); } }
        public static Color WB_GripForeColor
        { get { return GetFileColor(); } }
        public static Color WB_HeaderBackColor
        { get { return GetFileColor(); } }
        public static Color WB_HeaderForeColor
        { get { return GetFileColor(); } }
        public static Color WB_HeaderLineColor
        { get { return GetFileColor(); } }

        //Price widget
        //======================
        public static Color PW_BuyColor
        { get { return GetFileColor(); } }
        public static Color PW_SellColor
        { get { return GetFileColor(); } }
        public static Color PW_TextColor
        { get { return GetFileColor(); } }

        public static Color PW_PriceBackColor
        { get { return GetFileColor(); } }
        public static Color PW_BorderColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// PW_HovorColor and, below, NVC_NumbrColor are looked up under those exact spellings.
        /// </summary>
        public static Color PW_HovorColor
        { get { return GetFileColor(); } }
        public static Color PW_LineBreakColour
        { get { return GetFileColor(); } }
        public static Color PW_SpreadColour
        { get { return GetFileColor(); } }
        public static Color PW_PrimaryRowColor
        { get { return GetFileColor(); } }
        public static Color PW_SecondaryRowColor
        { get { return GetFileColor(); } }

        public static Color NVC_NumbrColor
        { get { return GetFileColor(); } }
        public static Color NVC_BackColor
        { get { return GetFileColor(); } }
        public static Color NVC_PaddingFillColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// This key sits among the NVC_ entries but is an ordinary PW_ key; where a property
        /// appears in the class has no effect on lookup.
        /// </summary>
        public static Color PW_HeaderForeColor
        { get { return GetFileColor(); } }


        //Hot key panel 
        //==============
        public static Color HP_BackColor
        { get { return GetFileColor(); } }
        public static Color HP_ForeColor
        { get { return GetFileColor(); } }

        //Buttons
        //==============
        public static Color BTN_BorderColor1
        { get { return GetFileColor(); } }
        /// <summary>
        /// Numbered variants 1 to 6 are separate keys; this class attaches no meaning to the
        /// numbers.
        /// </summary>
        public static Color BTN_BorderColor2
        { get { return GetFileColor(); } }
        public static Color BTN_BorderColor3
        { get { return GetFileColor(); } }

        public static Color BTN_BorderColor4
        { get { return GetFileColor(); } }
        public static Color BTN_BorderColor5
        { get { return GetFileColor(); } }
        public static Color BTN_BorderColor6
        { get { return GetFileColor(); } }

        public static Color BTN_ForeColor1
        { get { return GetFileColor(); } }
        public static Color BTN_ForeColor2
        { get { return GetFileColor(); } }
        public static Color BTN_ForeColor3
        { get { return GetFileColor(); } }

        public static Color BTN_ForeColor4
        { get { return GetFileColor(); } }
        public static Color BTN_ForeColor5
        { get { return GetFileColor(); } }
        public static Color BTN_ForeColor6
        { get { return GetFileColor(); } }

        public static Color BTN_BackColor1
        { get { return GetFileColor(); } }
        public static Color BTN_BackColor2
        { get { return GetFileColor(); } }
        public static Color BTN_BackColor3
        { get { return GetFileColor(); } }

        public static Color BTN_BackColor4
        { get { return GetFileColor(); } }
        public static Color BTN_BackColor5
        { get { return GetFileColor(); } }
        public static Color BTN_BackColor6
        { get { return GetFileColor(); } }

        /// <summary>
        /// The disabled fore colour is its own key rather than a ShiftColor result of a normal fore
        /// colour.
        /// </summary>
        public static Color BTN_DisabledForeColor
        { get { return GetFileColor(); } }

        //Labels
        //==============
        public static Color LBL_TitleColor
        { get { return GetFileColor(); } } //Used for the titles of the app, i.e over Login email Registration etc
        /// <summary>
        /// The LBL_DMA keys further down are separate entries; LBL_DMAPlainText does not fall back
        /// to LBL_PlainText unless the theme names it as a ReferenceName.
        /// </summary>
        public static Color LBL_HeaderColor
        { get { return GetFileColor(); } }
        public static Color LBL_SubHeaderColor
        { get { return GetFileColor(); } }
        public static Color LBL_PlainText
        { get { return GetFileColor(); } }
        public static Color LBL_ErrorText
        { get { return GetFileColor(); } } //Used over error labels ontop Input fields
        public static Color LBL_SubText
        { get { return GetFileColor(); } } //Used for the sub title, i.e. Registration

        /// <summary>
        /// Link, disabled-link, visited and active link colours are four independent keys.
        /// </summary>
        public static Color LBL_LinkText
        { get { return GetFileColor(); } }
        public static Color LBL_DisableLinkText
        { get { return GetFileColor(); } }
        public static Color LBL_LinkVisitedColor
        { get { return GetFileColor(); } }
        public static Color LBL_ActiveLinkColor
        { get { return GetFileColor(); } }
        public static Color LBL_DMAPlainText
        { get { return GetFileColor(); } }
        public static Color LBL_DMATitle
        { get { return GetFileColor(); } }
        public static Color LBL_DMASubText
        { get { return GetFileColor(); } }

        //Input Text boxes
        //==============
        public static Color TXT_UnderlineColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Focused and unfocused underline colours are separate keys, and nothing here switches
        /// between them.
        /// </summary>
        public static Color TXT_FocusUnderlineColor
        { get { return GetFileColor(); } }
        public static Color TXT_ForeColor
        { get { return GetFileColor(); } }
        public static Color TXT_BackColor
        { get { return GetFileColor(); } }
        public static Color TXT_PlaceHolderTextColor
        { get { return GetFileColor(); } }
        public static Color TXT_ErrorColor
        { get { return GetFileColor(); } }

        //ComboBox
        //==============
        public static Color CMB_SelectedItemForeColor1
        { get { return GetFileColor(); } }
        /// <summary>
        /// The numbered CMB_ keys run 1 to 3 for each part; every number must exist in the theme,
        /// or it gets the fallback colour.
        /// </summary>
        public static Color CMB_SelectedItemForeColor2
        { get { return GetFileColor(); } }
        public static Color CMB_SelectedItemForeColor3
        { get { return GetFileColor(); } }

        public static Color CMB_ButtonForeColor1
        { get { return GetFileColor(); } }
        public static Color CMB_ButtonForeColor2
        { get { return GetFileColor(); } }
        public static Color CMB_ButtonForeColor3
        { get { return GetFileColor(); } }

        public static Color CMB_ButtonBorderColor1
        { get { return GetFileColor(); } }
        public static Color CMB_ButtonBorderColor2
        { get { return GetFileColor(); } }
        public static Color CMB_ButtonBorderColor3
        { get { return GetFileColor(); } }

        public static Color CMB_ButtonBackColor1
        { get { return GetFileColor(); } }
        public static Color CMB_ButtonBackColor2
        { get { return GetFileColor(); } }
        public static Color CMB_ButtonBackColor3
        { get { return GetFileColor(); } }

        public static Color CMB_MenuStripBackColor1
        { get { return GetFileColor(); } }
        public static Color CMB_MenuStripBackColor2
        { get { return GetFileColor(); } }
        public static Color CMB_MenuStripBackColor3
        { get { return GetFileColor(); } }

        public static Color CMB_MenuStripForeColor1
        { get { return GetFileColor(); } }
        public static Color CMB_MenuStripForeColor2
        { get { return GetFileColor(); } }
        public static Color CMB_MenuStripForeColor3
        { get { return GetFileColor(); } }



        //Radio buttons
        //==============
        public static Color RBTN_ForeColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Checked and unchecked colours are separate keys; neither is computed from
        /// RBTN_ForeColor.
        /// </summary>
        public static Color RBTN_BackColor
        { get { return GetFileColor(); } }
        public static Color RBTN_CheckedColor
        { get { return GetFileColor(); } }
        public static Color RBTN_UncheckedColor
        { get { return GetFileColor(); } }
        public static Color RBTN_DisabledForeColor
        { get { return GetFileColor(); } }

        //DateTimePicker
        //==============
        public static Color DTP_BackColor
        { get { return GetFileColor(); } }
        public static Color DTP_ForeColor
        { get { return GetFileColor(); } }
        public static Color DTP_BorderColor
        { get { return GetFileColor(); } }

        //Check List Box
        //==============
        public static Color CLB_ForeColor1
        { get { return GetFileColor(); } }
        /// <summary>
        /// Each of the four CLB_ kinds has three numbered keys, twelve entries in all.
        /// </summary>
        public static Color CLB_ForeColor2
        { get { return GetFileColor(); } }
        public static Color CLB_ForeColor3
        { get { return GetFileColor(); } }

        public static Color CLB_SelectionBackColor1
        { get { return GetFileColor(); } }
        public static Color CLB_SelectionBackColor2
        { get { return GetFileColor(); } }
        public static Color CLB_SelectionBackColor3
        { get { return GetFileColor(); } }

        public static Color CLB_NonSelectionBackColor1
        { get { return GetFileColor(); } }
        public static Color CLB_NonSelectionBackColor2
        { get { return GetFileColor(); } }
        public static Color CLB_NonSelectionBackColor3
        { get { return GetFileColor(); } }

        public static Color CLB_BorderColor1
        { get { return GetFileColor(); } }
        public static Color CLB_BorderColor2
        { get { return GetFileColor(); } }
        public static Color CLB_BorderColor3
        { get { return GetFileColor(); } }

        //Footer
        //==============
        public static Color FTR_SeparatorLineColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Buy, sell, cancel and edit colours here are separate from the PW_ and TC_ buy and sell
        /// keys.
        /// </summary>
        public static Color FTR_BuyColor
        { get { return GetFileColor(); } }
        public static Color FTR_SellColor
        { get { return GetFileColor(); } }
        public static Color FTR_CancelColor
        { get { return GetFileColor(); } }
        public static Color FTR_EditColor
        { get { return GetFileColor(); } }

        //Loading screen
        //==============
        public static Color LOAD_LoadingBarColor
        { get { return GetFileColor(); } }

        //Slider switch ALGO ON
        //==============
        public static Color SLD_DisabledColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Each SLD_ kind (back, bar, bar highlight, grip, grip hit, increment, increment hit) has
        /// three numbered keys, twenty-one plus SLD_DisabledColor.
        /// </summary>
        public static Color SLD_BackColor1
        { get { return GetFileColor(); } }
        public static Color SLD_BackColor2
        { get { return GetFileColor(); } }
        public static Color SLD_BackColor3
        { get { return GetFileColor(); } }

        public static Color SLD_BarColor1
        { get { return GetFileColor(); } }
        public static Color SLD_BarColor2
        { get { return GetFileColor(); } }
        public static Color SLD_BarColor3
        { get { return GetFileColor(); } }

        public static Color SLD_BarHighlightColor1
        { get { return GetFileColor(); } }
        public static Color SLD_BarHighlightColor2
        { get { return GetFileColor(); } }
        public static Color SLD_BarHighlightColor3
        { get { return GetFileColor(); } }

        public static Color SLD_GripColor1
        { get { return GetFileColor(); } }
        public static Color SLD_GripColor2
        { get { return GetFileColor(); } }
        public static Color SLD_GripColor3
        { get { return GetFileColor(); } }

        public static Color SLD_GripHitColor1
        { get { return GetFileColor(); } }
        public static Color SLD_GripHitColor2
        { get { return GetFileColor(); } }
        public static Color SLD_GripHitColor3
        { get { return GetFileColor(); } }

        public static Color SLD_IncrementColor1
        { get { return GetFileColor(); } }
        public static Color SLD_IncrementColor2
        { get { return GetFileColor(); } }
        public static Color SLD_IncrementColor3
        { get { return GetFileColor(); } }

        public static Color SLD_IncrementHitColor1
        { get { return GetFileColor(); } }
        public static Color SLD_IncrementHitColor2
        { get { return GetFileColor(); } }
        public static Color SLD_IncrementHitColor3
        { get { return GetFileColor(); } }


        //Toggle switch Connections
        //==============
        public static Color TGL_BarColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// TGL_ keys have no numbered variants, unlike the SLD_ group above.
        /// </summary>
        public static Color TGL_BackColor
        { get { return GetFileColor(); } }
        public static Color TGL_GripColor
        { get { return GetFileColor(); } }
        public static Color TGL_GripHitColor
        { get { return GetFileColor(); } }
        public static Color TGL_BarHighlightColor
        { get { return GetFileColor(); } }
        public static Color TGL_TextColor
        { get { return GetFileColor(); } }


        //Online Monitor
        //==============
        public static Color OM_Online
        { get { return GetFileColor(); } }
        /// <summary>
        /// Four state keys with no link to the OnlineGreen or OfflineRed generic keys unless the
        /// theme connects them through ReferenceName.
        /// </summary>
        public static Color OM_Offline
        { get { return GetFileColor(); } }
        public static Color OM_Loading
        { get { return GetFileColor(); } }
        public static Color OM_Unstable
        { get { return GetFileColor(); } }

        //Trading confirmation panel
        //==============
        public static Color TC_BuyColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Buy and sell colours exist separately under PW_, FTR_ and TC_. A theme can point them at
        /// one shared entry through ReferenceName so that they change together.
        /// </summary>
        public static Color TC_SellColor
        { get { return GetFileColor(); } }
        public static Color TC_AmendColor
        { get { return GetFileColor(); } }
        public static Color TC_CancelColor
        { get { return GetFileColor(); } }

        //Form
        //==============
        public static Color FRM_BackColor
        { get { return GetFileColor(); } }
        public static Color FRM_BackColor_DMA
        { get { return GetFileColor(); } } //The DMA forms use this for the ever slightly more visible back colour

        //Command Line Terminal
        //==============
        public static Color CLI_TerminalBackgroundColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// The terminal's colour keys are read the same way as the rest; none is derived from
        /// CLI_TerminalBackgroundColor.
        /// </summary>
        public static Color CLI_TerminalForeColor
        { get { return GetFileColor(); } }
        public static Color CLI_LogoColor
        { get { return GetFileColor(); } }
        public static Color CLI_ExchangeColor
        { get { return GetFileColor(); } }
        public static Color CLI_AccountColor
        { get { return GetFileColor(); } }
        public static Color CLI_InstrumentColor
        { get { return GetFileColor(); } }

        //Algomertics
        //======================
        public static Color AlgoMetrics_BackColor
        { get { return GetFileColor(); } }
        /// <summary>
        /// Longer prefixes work the same way: the key is the whole property name, prefix included.
        /// </summary>
        public static Color AlgoMetrics_BlockBackColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_PlainLabelNameForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_PlainLabelValueForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_AverageExecutionPriceForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_ArrivalPriceForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_LastPriceForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_SweepPriceForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_SweepRemainingPriceForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_MarketVWAPForeColor
        { get { return GetFileColor(); } }
        public static Color AlgoMetrics_MarketTWAPForeColor
        { get { return GetFileColor(); } }

        //Automation
        public static Color Automation_DisplayLabelBackColor
        { get { return GetFileColor(); } }

        //DOM
        public static Color DOM_BrightCellBackColor
        { get { return GetFileColor(); } } //Ask cells

        //Generic Colours
        //======================
        public static Color Empty
        { get { return GetFileColor(); } }
        /// <summary>
        /// These generic names are properties of ThemeColors, so ThemeColors.White and
        /// ThemeColors.Empty are theme lookups, while Color.White and Color.Empty remain the fixed
        /// System.Drawing values. ShiftColorForHover compares against the System.Drawing one.
        /// </summary>
        public static Color White
        { get { return GetFileColor(); } }
        public static Color WhiteSmoke
        { get { return GetFileColor(); } }
        public static Color GraySmoke
        { get { return GetFileColor(); } }
        public static Color Gainsboro
        { get { return GetFileColor(); } }
        public static Color LightGray
        { get { return GetFileColor(); } }
        public static Color Silver
        { get { return GetFileColor(); } }
        public static Color Gray
        { get { return GetFileColor(); } }
        public static Color DisabledGray
        { get { return GetFileColor(); } }
        public static Color DimGray
        { get { return GetFileColor(); } }
        public static Color PlainTextGray
        { get { return GetFileColor(); } }
        public static Color OffBlack
        { get { return GetFileColor(); } }
        public static Color Black
        { get { return GetFileColor(); } }
        public static Color GrayDMASubHeading
        { get { return GetFileColor(); } }

        /// <summary>
        /// Generic keys are ordinary entries, so component keys can name them as ReferenceName
        /// targets and take their Color.
        /// </summary>
        public static Color SWDarkGreen
        { get { return GetFileColor(); } }
        public static Color DarkGreenSplitter
        { get { return GetFileColor(); } }
        public static Color DarkGreenBorder
        { get { return GetFileColor(); } }
        public static Color HoverLightGreen
        { get { return GetFileColor(); } }
        public static Color PositiveGreen
        { get { return GetFileColor(); } }
        public static Color OnlineGreen
        { get { return GetFileColor(); } }
        public static Color SWLightGreenBackColor
        { get { return GetFileColor(); } }

        /// <summary>
        /// Gold and goldenrod keys resolve from the theme like the rest, not from the
        /// System.Drawing named colours of similar names.
        /// </summary>
        public static Color SWGold
        { get { return GetFileColor(); } }
        public static Color HoverLightGold
        { get { return GetFileColor(); } }
        public static Color DarkGoldenrod
        { get { return GetFileColor(); } }
        public static Color Firebrick
        { get { return GetFileColor(); } }

        /// <summary>
        /// Red, NegativeRed, CancelRed and OfflineRed are four independent keys; the theme decides
        /// whether they share a value.
        /// </summary>
        public static Color Red
        { get { return GetFileColor(); } }
        public static Color NegativeRed
        { get { return GetFileColor(); } }
        public static Color CancelRed
        { get { return GetFileColor(); } }
        public static Color OfflineRed
        { get { return GetFileColor(); } }

        /// <summary>
        /// Like the other generic keys, these get the fallback colour when absent from the theme.
        /// </summary>
        public static Color WarningOrange
        { get { return GetFileColor(); } }
        public static Color LoadingBlue
        { get { return GetFileColor(); } }

        //==========================================================================

        private static int _shiftIncrement = 10;


        /// <summary>
        /// Scales each RGB channel by 1 + percentMove/100 and truncates. With 10, (100, 50, 0)
        /// becomes (110, 55, 0); with -10, (255, 255, 255) becomes (229, 229, 229). Results stay
        /// within 0 to 255, black stays black at any percentage, and alpha is dropped because the
        /// three-argument FromArgb returns an opaque colour.
        /// </summary>
        public static Color ShiftColor(Color baseColor, int percentMove)
        {
            double multipier = ((double)percentMove / 100) + 1;

            int r, g, b;
            // positive
            if (percentMove >= 1)
            {
                // Only brightening can pass 255, so this branch clamps the top; a channel times a
                // multiplier above 1 cannot go below 0.
                r = (int)Math.Min(baseColor.R * multipier, 255);
                g = (int)Math.Min(baseColor.G * multipier, 255);
                b = (int)Math.Min(baseColor.B * multipier, 255);
            }
            else
            {
                // A percentMove of 0 lands here with multiplier 1 and returns the same RGB. Below
                // -100 the multiplier is negative, and every channel clamps to 0.
                r = (int)Math.Max(baseColor.R * multipier, 0);
                g = (int)Math.Max(baseColor.G * multipier, 0);
                b = (int)Math.Max(baseColor.B * multipier, 0);
            }

            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Sets the flat-style hover and pressed backgrounds from the button's BackColor at the
        /// time of the call, so a later BackColor change needs another call. A null button is
        /// ignored.
        /// </summary>
        public static void ShiftButtonHoverColors(Button btn)
        {
            if (btn == null)
                return;

            btn.FlatAppearance.MouseOverBackColor = ShiftColorForHover(btn.BackColor);
            btn.FlatAppearance.MouseDownBackColor = ShiftColorForMouseDown(btn.BackColor);
        }

        /// <summary>
        /// Brightens by _shiftIncrement percent. White would stay white when brightened, since
        /// every channel is already at the 255 clamp, so white is darkened instead: 255 × 0.9 gives
        /// (229, 229, 229).
        /// </summary>
        public static Color ShiftColorForHover(Color backColor)
        {
            int shift = _shiftIncrement;
            if (backColor == Color.White)
                shift = -1 * shift;

            return ShiftColor(backColor, shift);
        }

        /// <summary>
        /// Uses the same +10% as hover for ordinary colours, so hover and pressed look the same
        /// except on white. There the shift is -20%: 255 × 0.8 gives (204, 204, 204).
        /// </summary>
        public static Color ShiftColorForMouseDown(Color backColor)
        {
            int shift = _shiftIncrement;
            if (backColor == Color.White)
                shift = -2 * shift;

            return ShiftColor(backColor, shift);
        }


        #endregion

        /// <summary>
        /// Fixed colour per exchange value. The one entry chosen by
        /// UserSettings.Instance.SelectedTheme is evaluated once, when the class's static fields
        /// are initialized, so a later SetTheme does not change it.
        /// </summary>
        static Dictionary<ExchangeName, Color> _exchangeColors = new Dictionary<ExchangeName, Color>()
        {
            { ExchangeName.Binance, Color.FromArgb(236,103,106) },  // Pale Red
            { ExchangeName.Gemini, Color.FromArgb(41,177,155) },    // Pale Green
            { ExchangeName.SimExchange, ((Theme)UserSettings.Instance.SelectedTheme == Theme.Dark) ? Color.FromArgb(30, 30, 30) : Color.FromArgb(230, 230, 230) },      // Grey
            { ExchangeName.OKX, Color.FromArgb(232, 138, 16) },     // Orange
            { ExchangeName.FTX, Color.FromArgb(127,127,127) },        // Grey
            { ExchangeName.GateIO, Color.Pink },
            { ExchangeName.Coinbase, Color.RoyalBlue },
            { ExchangeName.Bitstamp, Color.Black },
            { ExchangeName.HTX, Color.FromArgb(64, 64, 64)},
            { ExchangeName.Bitfinex, Color.FromArgb(88, 65, 216)},
            { ExchangeName.UPbit, Color.FromArgb(105,102,255)},
            { ExchangeName.Deribit, Color.FromArgb(0,240,255)},
            { ExchangeName.Ig, Color.FromArgb(0, 69, 255) },
        };

        /// <summary>
        /// Keyed by coin symbol with the default case-sensitive comparer, so a lookup must match
        /// the stored case exactly. The Other entry is returned only when that exact key is passed.
        /// </summary>
        static Dictionary<string, Color> _coinColors = new Dictionary<string, Color>()
        {
            { "BTC", Color.FromArgb(242,169,0) },
            { "ETH", Color.FromArgb(60, 60, 61) },
            { "USD", Color.FromArgb(107,128,104) },
            { "USDT", Color.FromArgb(80, 175, 149) },
            { "XRP", Color.FromArgb(148, 148, 148) },
            { "LTC", Color.FromArgb(0, 174, 255) },
            { "BNB", Color.FromArgb(252, 212, 52) },
            { "USDC", Color.FromArgb(39, 117, 202) },
            { "SOL", Color.FromArgb(0, 255, 163) },
            { "DOT", Color.FromArgb(230, 0, 122) },
            { "Other", Color.FromArgb(127,127,127) },
        };


        /// <summary>
        /// An unknown exchange gets a random RGB, each channel from Random.Next(255), that is 0 to
        /// 254. The colour is stored on first request, so the exchange keeps it for the rest of the
        /// process, but it can differ between runs.
        /// </summary>
        public static Color GetExchangeColor(ExchangeName exchangeName)
        {
            if (!_exchangeColors.ContainsKey(exchangeName))
            {
                Random rand = new Random();
                _exchangeColors.Add(exchangeName, Color.FromArgb(rand.Next(255), rand.Next(255), rand.Next(255)));
            }

            return _exchangeColors[exchangeName];
        }
        /// <summary>
        /// Same rule as GetExchangeColor: an unlisted coin gets and keeps its own random colour
        /// rather than the Other entry.
        /// </summary>
        public static Color GetCoinColor(string coin)
        {
            if (!_coinColors.ContainsKey(coin))
            {
                Random rand = new Random();
                _coinColors.Add(coin, Color.FromArgb(rand.Next(255), rand.Next(255), rand.Next(255)));
            }

            return _coinColors[coin];
        }


    }
}
