/*
 * Recolours bitmap icons across the running main form at run time from a JSON file of per-role
 * colours, and hands out cached loading animations. The static constructor resolves the icon file
 * for the selected theme through ThemeManager and loads it into one shared IconColors instance.
 * The SetColours overloads then optionally reload that file and walk the control tree with
 * ColorPictures, which picks a colour by control type and name and rewrites the image through
 * ChangeColor. SetIconColorColour, SaveAs and GetColor edit, persist and read that same shared
 * instance, so a change made by any of them is seen by the next repaint.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Properties;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.Theming
{
    /// <summary>
    /// Can be used to manage the icons in the application by setting them in code rather than at design time.
    /// </summary>
    public static class ThemeIcons
    {
        /// <summary>
        /// Holds the information to be serialised so the colours of the icons are saved between
        /// sessions.
        /// </summary>
        private class IconColors
        {
            #region Properties

            /// <summary>
            /// Color.Empty means no colour for this role. ChangeColor leaves an image unchanged for
            /// an empty colour, and LoadColoursFromFile treats an empty loaded value as missing
            /// rather than as a reset to default.
            /// </summary>
            public Color TabIcon { get; set; } = Color.Empty;

            public Color MenuStripEnabled { get; set; } = Color.Empty;

            public Color MenuStripDisabled { get; set; } = Color.Empty;

            public Color ButtonOption1Enabled { get; set; } = Color.Empty;

            public Color ButtonOption1Disabled { get; set; } = Color.Empty;

            public Color ButtonOption2Enabled { get; set; } = Color.Empty;

            public Color ButtonOption2Disabled { get; set; } = Color.Empty;

            public Color ButtonOption2Pressed { get; set; } = Color.Empty;

            public Color SandwichLogoOption1 { get; set; } = Color.Empty;

            public Color SandwichLogoOption2 { get; set; } = Color.Empty;

            public Color SandwichLogoTextOption1 { get; set; } = Color.Empty;

            public Color SandwichLogoTextOption2 { get; set; } = Color.Empty;

            public Color SWMessageBoxIcon { get; set; } = Color.Empty;

            #endregion Properties
        }

        #region Fields

        /// <summary>
        /// Created once in the static constructor and never reassigned afterwards; only its
        /// properties change, and every recolouring pass reads from it.
        /// </summary>
        private static IconColors _iconColors;
        /// <summary>
        /// Path of the icon colour file last resolved, loaded or saved. Reloads through
        /// SetColours(true) read from here, and SetColours(string) and SaveAs replace it.
        /// </summary>
        private static string _iconFilePath;
        /// <summary>
        /// Per-type cache filled lazily by GetGif; entries are never removed, so each type's image
        /// is chosen once per process.
        /// </summary>
        private static Dictionary<ThemeGifTypes, Image> _gifImages;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Runs on first use of any member. Any failure while resolving or reading the file is
        /// logged and swallowed, leaving every colour empty, so later recolouring passes leave
        /// images as they are.
        /// </summary>
        static ThemeIcons()
        {
            _iconColors = new IconColors();
            _iconFilePath = string.Empty;
            _gifImages = new Dictionary<ThemeGifTypes, Image>();
            try
            {
                // The path was just set to empty, so this branch is always taken and the path
                // comes from the currently selected theme; when that theme is Custom, resolving it
                // can create and load the custom theme files first.
                if ((string.IsNullOrEmpty(_iconFilePath)) || (!System.IO.File.Exists(_iconFilePath)))
                {
                    _iconFilePath = ThemeManager.GetAppColorFileLocation(ThemeType.Icons);
                }
                LoadColoursFromFile();
            }
            catch (Exception exc)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(exc, ".cctor");
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Merges the file into the current colours rather than replacing them: a non-empty value
        /// from the file overwrites, while an empty or absent one keeps the current colour. A null
        /// result from deserialising leaves everything unchanged.
        /// </summary>
        private static void LoadColoursFromFile()
        {
            // Read and parse errors are not caught here and reach the caller; the path must be set
            // before calling, since whatever _iconFilePath holds is read.
            var newIconColors = JsonConvert.DeserializeObject<IconColors>(System.IO.File.ReadAllText(_iconFilePath));
            if (newIconColors != null)
            {
                // Collects the names of roles the file leaves empty while a colour is already set,
                // because those roles keep the old colour instead of returning to a default.
                string unloadedOptions = "";

                // Same pattern for every property below. Example: TabIcon is currently set and the
                // file has none, so TabIcon keeps its colour and "TabIcon, " is appended; if both
                // are empty, nothing is recorded.
                if (!newIconColors.TabIcon.IsEmpty)
                {
                    _iconColors.TabIcon = newIconColors.TabIcon;
                }
                else if (!_iconColors.TabIcon.IsEmpty)
                {
                    unloadedOptions += "TabIcon, ";
                }
                if (!newIconColors.MenuStripEnabled.IsEmpty)
                {
                    _iconColors.MenuStripEnabled = newIconColors.MenuStripEnabled;
                }
                else if (!_iconColors.MenuStripEnabled.IsEmpty)
                {
                    unloadedOptions += "MenuStripEnabled, ";
                }
                if (!newIconColors.MenuStripDisabled.IsEmpty)
                {
                    _iconColors.MenuStripDisabled = newIconColors.MenuStripDisabled;
                }
                else if (!_iconColors.MenuStripDisabled.IsEmpty)
                {
                    unloadedOptions += "MenuStripDisabled, ";
                }
                if (!newIconColors.ButtonOption1Enabled.IsEmpty)
                {
                    _iconColors.ButtonOption1Enabled = newIconColors.ButtonOption1Enabled;
                }
                else if (!_iconColors.ButtonOption1Enabled.IsEmpty)
                {
                    unloadedOptions += "ButtonOption1Enabled, ";
                }
                if (!newIconColors.ButtonOption1Disabled.IsEmpty)
                {
                    _iconColors.ButtonOption1Disabled = newIconColors.ButtonOption1Disabled;
                }
                else if (!_iconColors.ButtonOption1Disabled.IsEmpty)
                {
                    unloadedOptions += "ButtonOption1Disabled, ";
                }
                if (!newIconColors.ButtonOption2Enabled.IsEmpty)
                {
                    _iconColors.ButtonOption2Enabled = newIconColors.ButtonOption2Enabled;
                }
                else if (!_iconColors.ButtonOption2Enabled.IsEmpty)
                {
                    unloadedOptions += "ButtonOption2Enabled, ";
                }
                if (!newIconColors.ButtonOption2Disabled.IsEmpty)
                {
                    _iconColors.ButtonOption2Disabled = newIconColors.ButtonOption2Disabled;
                }
                else if (!_iconColors.ButtonOption2Disabled.IsEmpty)
                {
                    unloadedOptions += "ButtonOption2Disabled, ";
                }
                if (!newIconColors.ButtonOption2Pressed.IsEmpty)
                {
                    _iconColors.ButtonOption2Pressed = newIconColors.ButtonOption2Pressed;
                }
                else if (!_iconColors.ButtonOption2Pressed.IsEmpty)
                {
                    unloadedOptions += "ButtonOption2Pressed, ";
                }
                if (!newIconColors.SandwichLogoOption1.IsEmpty)
                {
                    _iconColors.SandwichLogoOption1 = newIconColors.SandwichLogoOption1;
                }
                else if (!_iconColors.SandwichLogoOption1.IsEmpty)
                {
                    unloadedOptions += "SandwichLogoOption1, ";
                }
                if (!newIconColors.SandwichLogoOption2.IsEmpty)
                {
                    _iconColors.SandwichLogoOption2 = newIconColors.SandwichLogoOption2;
                }
                else if (!_iconColors.SandwichLogoOption2.IsEmpty)
                {
                    unloadedOptions += "SandwichLogoOption2, ";
                }
                if (!newIconColors.SandwichLogoTextOption1.IsEmpty)
                {
                    _iconColors.SandwichLogoTextOption1 = newIconColors.SandwichLogoTextOption1;
                }
                else if (!_iconColors.SandwichLogoTextOption1.IsEmpty)
                {
                    unloadedOptions += "SandwichLogoTextOption1, ";
                }
                if (!newIconColors.SandwichLogoTextOption2.IsEmpty)
                {
                    _iconColors.SandwichLogoTextOption2 = newIconColors.SandwichLogoTextOption2;
                }
                else if (!_iconColors.SandwichLogoTextOption2.IsEmpty)
                {
                    unloadedOptions += "SandwichLogoTextOption2, ";
                }
                if (!newIconColors.SWMessageBoxIcon.IsEmpty)
                {
                    _iconColors.SWMessageBoxIcon = newIconColors.SWMessageBoxIcon;
                }
                else if (!_iconColors.SWMessageBoxIcon.IsEmpty)
                {
                    unloadedOptions += "SWMessageBoxIcon, ";
                }

                // Example: "TabIcon, MenuStripEnabled, " is trimmed to "TabIcon, MenuStripEnabled"
                // and logged as a warning; the load itself still counts as done.
                if (unloadedOptions != string.Empty)
                {
                    unloadedOptions = unloadedOptions.TrimEnd(' ', ',');
                    Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Warn($"The following properties are not set to default and the new icon theme you have loaded does not have values for them{Environment.NewLine}{unloadedOptions}{Environment.NewLine}{Environment.NewLine}If you want them to be set to their default values please reset defaults, restart the app and then load the icon theme back in.");
                }
            }
        }

        /// <summary>
        /// Sets one role's colour and repaints the main form's controls from memory without
        /// rereading the file. With no running main form it returns before storing anything. Types
        /// with no case here, such as ButtonOption1Pressed, change nothing but still trigger the
        /// repaint.
        /// </summary>
        public static void SetIconColorColour(ThemeIconTypes iconColorsToSet, Color color)
        {
            if (frmSandwich.RunningInstance == null)
            {
                return;
            }

            switch (iconColorsToSet)
            {
                case ThemeIconTypes.TabIcon:
                    {
                        _iconColors.TabIcon = color;
                    }
                    break;

                case ThemeIconTypes.MenuStripEnabled:
                    {
                        _iconColors.MenuStripEnabled = color;
                    }
                    break;

                case ThemeIconTypes.MenuStripDisabled:
                    {
                        _iconColors.MenuStripDisabled = color;
                    }
                    break;

                case ThemeIconTypes.ButtonOption1Enabled:
                    {
                        _iconColors.ButtonOption1Enabled = color;
                    }
                    break;

                case ThemeIconTypes.ButtonOption1Disabled:
                    {
                        _iconColors.ButtonOption1Disabled = color;
                    }
                    break;

                case ThemeIconTypes.ButtonOption2Enabled:
                    {
                        _iconColors.ButtonOption2Enabled = color;
                    }
                    break;

                case ThemeIconTypes.ButtonOption2Disabled:
                    {
                        _iconColors.ButtonOption2Disabled = color;
                    }
                    break;

                case ThemeIconTypes.ButtonOption2Pressed:
                    {
                        _iconColors.ButtonOption2Pressed = color;
                    }
                    break;

                case ThemeIconTypes.SandwichLogoOption1:
                    {
                        _iconColors.SandwichLogoOption1 = color;
                    }
                    break;

                case ThemeIconTypes.SandwichLogoOption2:
                    {
                        _iconColors.SandwichLogoOption2 = color;
                    }
                    break;

                case ThemeIconTypes.SandwichLogoTextOption1:
                    {
                        _iconColors.SandwichLogoTextOption1 = color;
                    }
                    break;

                case ThemeIconTypes.SandwichLogoTextOption2:
                    {
                        _iconColors.SandwichLogoTextOption2 = color;
                    }
                    break;

                case ThemeIconTypes.SWMessageBox:
                    {
                        _iconColors.SWMessageBoxIcon = color;
                    }
                    break;
            }
            // Passing false keeps the new colour in memory only; SaveAs is what writes it to a
            // file.
            SetColours(frmSandwich.RunningInstance.Controls, false);
            frmSandwich.RunningInstance.Refresh();
        }

        /// <summary>
        /// Returns false without touching state if the path is empty or does not exist. Otherwise
        /// it adopts the path as the current icon file before reloading, so the path is kept even
        /// when no main form exists to repaint.
        /// </summary>
        public static bool SetColours(string fileToLoad)
        {
            if (string.IsNullOrEmpty(fileToLoad) || !System.IO.File.Exists(fileToLoad))
            {
                return false;
            }

            _iconFilePath = fileToLoad;
            return SetColours(true);
        }

        /// <summary>
        /// Returns false when no main form is running; otherwise it works on that form's top-level
        /// controls.
        /// </summary>
        public static bool SetColours(bool reloadFromFile)
        {
            if (frmSandwich.RunningInstance == null)
            {
                return false;
            }
            else
            {
                return SetColours(frmSandwich.RunningInstance.Controls, reloadFromFile);
            }
        }

        /// <summary>
        /// Returns true whenever it finishes; a failure in the optional reload surfaces as an
        /// exception instead. The reload comes before the walk so the new colours apply in the same
        /// pass.
        /// </summary>
        public static bool SetColours(Control.ControlCollection controls, bool reloadFromFile)
        {
            if (reloadFromFile)
            {
                LoadColoursFromFile();
            }
            if (_iconColors != null)
            {
                // Only this collection is iterated here; ColorPictures reaches all descendants
                // itself.
                foreach (Component control in controls)
                {
                    ColorPictures(control);
                }
            }

            return true;
        }

        /// <summary>
        /// Produces a same-size copy in which each pixel keeps its own alpha but takes the RGB of
        /// newColor, so the icon's shape and smooth edges survive while its hue is replaced.
        /// Example: a pixel (A 128, R 10, G 20, B 30) with newColor (255, 0, 0) becomes (128, 255,
        /// 0, 0). Because only alpha is kept, recolouring an already recoloured image gives the
        /// same result as recolouring the first one.
        /// </summary>
        public static Bitmap ChangeColor(this Bitmap scrBitmap, Color newColor)
        {
            // An empty colour returns the very same bitmap object, not a copy, so callers that
            // assign the result back leave the image unchanged.
            if (newColor.IsEmpty)
            {
                return scrBitmap;
            }
            Color c;
            //make an empty bitmap the same size as scrBitmap
            Bitmap newBitmap = new Bitmap(scrBitmap.Width, scrBitmap.Height);
            // y walks the horizontal axis and x the vertical, and both calls take them as (y, x),
            // so every pixel is visited once.
            for (int y = 0; y < scrBitmap.Width; y++)
            {
                for (int x = 0; x < scrBitmap.Height; x++)
                {
                    //Get Pixel
                    c = scrBitmap.GetPixel(y, x);
                    Color newPixelColor = Color.FromArgb(c.A, newColor.R, newColor.G, newColor.B);
                    newBitmap.SetPixel(y, x, newPixelColor);
                }
            }

            return newBitmap;
        }

        /// <summary>
        /// Recurses first into child controls, menu strip items and submenu items, then recolours
        /// this item by its type and, for most types, its name. Items that match no rule are left
        /// untouched. Several type checks are separate ifs, so one item can be handled by more than
        /// one branch.
        /// </summary>
        private static void ColorPictures(Component item)
        {
            if (item is Control control)
            {
                foreach (Component c in control.Controls)
                {
                    ColorPictures(c);
                }
            }

            if (item is MenuStrip menuStrip)
            {
                foreach (Component c in menuStrip.Items)
                {
                    ColorPictures(c);
                }
            }

            if (item is swToolStripMenuItem toolStripItem)
            {
                foreach (Component component in toolStripItem.DropDownItems)
                {
                    ColorPictures(component);
                }

                // These three menu items take the button colours instead of the menu colours, for
                // both their enabled and disabled images.
                if (toolStripItem.Name == "miUser" || toolStripItem.Name == "miTransfers" || toolStripItem.Name == "miSettings")
                {
                    if (toolStripItem.Image is Bitmap enabledBitmap)
                    {
                        toolStripItem.Image = ChangeColor(enabledBitmap, _iconColors.ButtonOption1Enabled);
                    }
                    if (toolStripItem.ImageDisabled is Bitmap disabledBitmap)
                    {
                        toolStripItem.ImageDisabled = ChangeColor(disabledBitmap, _iconColors.ButtonOption1Disabled);
                    }
                }
                else
                {
                    if (toolStripItem.Image != null)
                    {
                        if (toolStripItem.Image is Bitmap enabledBitmap)
                        {
                            toolStripItem.Image = ChangeColor(enabledBitmap, _iconColors.MenuStripEnabled);
                        }
                    }

                    if (toolStripItem.ImageDisabled != null)
                    {
                        if (toolStripItem.ImageDisabled is Bitmap disabledBitmap)
                        {
                            toolStripItem.ImageDisabled = ChangeColor(disabledBitmap, _iconColors.MenuStripDisabled);
                        }
                    }
                }
            }

            if (item is swLabel outBoundLinkLabel)
            {
                // Only swLabels whose name contains "Info" are recoloured here.
                if (outBoundLinkLabel.Image is Bitmap imageB && imageB != null && outBoundLinkLabel.Name.Contains("Info"))
                {
                    outBoundLinkLabel.Image = ChangeColor(imageB, _iconColors.ButtonOption1Enabled);
                }
            }

            // Plain labels are recoloured only when named lblSearch or when the name contains
            // "Info"; both cases use the first button option's enabled colour.
            if (item is Label label)
            {
                if (label.Image is Bitmap imageB && imageB != null)
                {
                    if (label.Name == "lblSearch")
                    {
                        label.Image = ChangeColor(imageB, _iconColors.ButtonOption1Enabled);
                    }
                    else if (label.Name.Contains("Info"))
                    {
                        label.Image = ChangeColor(imageB, _iconColors.ButtonOption1Enabled);
                    }
                }
            }

            // Every swLinkLabel with a bitmap image is recoloured, whatever its name.
            if (item is swLinkLabel linkLabel)
            {
                if (linkLabel.Image is Bitmap imageB && imageB != null)
                {
                    linkLabel.Image = ChangeColor(imageB, _iconColors.ButtonOption1Enabled);
                }
            }

            if (item is PictureBox picBox)
            {
                if (picBox.Image is Bitmap imageB && imageB != null)
                {
                    // The name decides the role; a name that matches none of the cases leaves
                    // colorToUse empty.
                    Color colorToUse = Color.Empty;
                    if (picBox.Name == "picSandwichLogo")
                    {
                        colorToUse = _iconColors.SandwichLogoOption1;
                    }
                    else if (picBox.Name == "picSandwich")
                    {
                        colorToUse = _iconColors.SandwichLogoTextOption1;
                    }
                    else if (picBox.Name == "picBoxIcon")
                    {
                        colorToUse = _iconColors.SWMessageBoxIcon;
                    }
                    else if (picBox.Name == "picNoKeyFile")
                    {
                        colorToUse = _iconColors.SandwichLogoTextOption1;
                    }
                    else if (picBox.Name.Contains("Info"))
                    {
                        colorToUse = _iconColors.ButtonOption2Enabled;
                    }

                    // Both returns end the handling of this item. Its children were already
                    // processed at the top, so nothing is skipped for them.
                    if (colorToUse == Color.Empty)
                    {
                        return;
                    }

                    var newBitmap = ChangeColor(imageB, colorToUse);
                    picBox.Image = newBitmap;
                    return;
                }
            }

            // Plain buttons are recoloured only for the listed names. Because of the else, any
            // Button with a bitmap image never reaches the swButton branch, even when its name
            // matches no case.
            if (item is Button btn && btn.Image is Bitmap buttonImage)
            {
                if (btn.Name == "btnHamburger" || btn.Name == "btnSettings")
                {
                    btn.Image = ChangeColor(buttonImage, _iconColors.ButtonOption2Enabled);
                }
                if (btn.Name == "btnExposureInfo" || btn.Name == "btnRiskMetricInfo" || btn.Name == "btnSwap" || btn.Name == "btnCancelSearch")
                {
                    btn.Image = ChangeColor(buttonImage, _iconColors.ButtonOption1Enabled);
                }
                if (btn.Name == "btnImportBrowse" || btn.Name == "btnOpenBrowse")
                {
                    btn.Image = ChangeColor(buttonImage, _iconColors.ButtonOption1Enabled);
                }
            }
            else if (item is swButton sandwichButton)
            {
                // The enabled and disabled images are both derived from the current image. The
                // button's style picks the colour pair: StyleOptionTwo uses the second pair, and
                // any other style uses the first.
                if (sandwichButton.Image is Bitmap imageB)
                {
                    Color colorToUse = _iconColors.ButtonOption1Enabled;
                    Color disabledColorToUse = _iconColors.ButtonOption1Disabled;
                    if (sandwichButton.Style == ThemeStyleOption.StyleOptionTwo)
                    {
                        colorToUse = _iconColors.ButtonOption2Enabled;
                        disabledColorToUse = _iconColors.ButtonOption2Disabled;
                    }
                    sandwichButton.Image = ChangeColor(imageB, colorToUse);
                    sandwichButton.ImageDisabled = ChangeColor(imageB, disabledColorToUse);
                }
            }

            // Only the normal-state image of table controller buttons is recoloured.
            if (item is swTableControllerButton swTableButton)
            {
                if (swTableButton.A_ImageNormal is Bitmap imageB)
                {
                    swTableButton.A_ImageNormal = ChangeColor(imageB, _iconColors.ButtonOption1Enabled);
                }
            }

            // Sets the window icon of each docked document that provides a tab icon, except trade
            // DMA forms, to that tab icon recoloured with TabIcon. The source comes from
            // GetTabIcon on every pass rather than from the current icon.
            if (item is DockPanel dp)
            {
                var iconProviders = dp.Documents.Where(x => x is IIconProvider);
                foreach (var formX in iconProviders.Cast<IIconProvider>())
                {
                    if (!(formX is frmSWTradeDMA))
                    {
                        (formX as Form).Icon = Forms.Utils.IconFromImage(ThemeIcons.ChangeColor(formX.GetTabIcon().ToBitmap(), _iconColors.TabIcon));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the in-memory colours to filePath, makes it the current icon file, then reloads
        /// from it and repaints. The path is adopted before the write, so if writing throws, later
        /// reloads still target filePath. With no main form the file is still written and the
        /// repaint step just returns false.
        /// </summary>
        public static void SaveAs(string filePath)
        {
            _iconFilePath = filePath;
            System.IO.File.WriteAllText(filePath, JsonConvert.SerializeObject(_iconColors));
            SetColours(true);
        }

        /// <summary>
        /// Maps each icon type to its stored colour. ButtonOption1Pressed has no property of its
        /// own and returns the enabled colour; any type without a case throws.
        /// </summary>
        public static Color GetColor(ThemeIconTypes iconType)
        {
            switch (iconType)
            {
                case ThemeIconTypes.TabIcon:
                    {
                        return _iconColors.TabIcon;
                    }

                case ThemeIconTypes.MenuStripEnabled:
                    {
                        return _iconColors.MenuStripEnabled;
                    }

                case ThemeIconTypes.MenuStripDisabled:
                    {
                        return _iconColors.MenuStripDisabled;
                    }

                case ThemeIconTypes.ButtonOption1Enabled:
                    {
                        return _iconColors.ButtonOption1Enabled;
                    }

                case ThemeIconTypes.ButtonOption1Disabled:
                    {
                        return _iconColors.ButtonOption1Disabled;
                    }

                case ThemeIconTypes.ButtonOption1Pressed:
                    {
                        return _iconColors.ButtonOption1Enabled;
                    }

                case ThemeIconTypes.ButtonOption2Enabled:
                    {
                        return _iconColors.ButtonOption2Enabled;
                    }

                case ThemeIconTypes.ButtonOption2Disabled:
                    {
                        return _iconColors.ButtonOption2Disabled;
                    }

                case ThemeIconTypes.ButtonOption2Pressed:
                    {
                        return _iconColors.ButtonOption2Pressed;
                    }

                case ThemeIconTypes.SandwichLogoOption1:
                    {
                        return _iconColors.SandwichLogoOption1;
                    }

                case ThemeIconTypes.SandwichLogoOption2:
                    {
                        return _iconColors.SandwichLogoOption2;
                    }

                case ThemeIconTypes.SandwichLogoTextOption1:
                    {
                        return _iconColors.SandwichLogoTextOption1;
                    }

                case ThemeIconTypes.SandwichLogoTextOption2:
                    {
                        return _iconColors.SandwichLogoTextOption2;
                    }

                case ThemeIconTypes.SWMessageBox:
                    {
                        return _iconColors.SWMessageBoxIcon;
                    }
            }
            throw new Exception($"Unknown icon type {iconType}");
        }

        /// <summary>
        /// Returns a shared, cached animation for the type. The light or dark variant is picked
        /// from the selected theme only on the first request for that type, so later theme switches
        /// get the image already cached. The red and green rolling images have no theme variant.
        /// </summary>
        public static System.Drawing.Image GetGif(ThemeGifTypes gifType)
        {
            var lightTheme = UserSettings.Instance.SelectedTheme == Theme.Light;
            if (!_gifImages.ContainsKey(gifType))
            {
                switch (gifType)
                {
                    case ThemeGifTypes.LoadingOption1_32:
                        {
                            if (lightTheme)
                            {
                                _gifImages.Add(gifType, Resources.Message32px);
                            }
                            else
                            {
                                _gifImages.Add(gifType, Resources.Message32px_Dark);
                            }
                        }
                        break;

                    case ThemeGifTypes.LoadingOption1_128:
                        {
                            if (lightTheme)
                            {
                                _gifImages.Add(gifType, Resources.Message128px);
                            }
                            else
                            {
                                _gifImages.Add(gifType, Resources.Message128px_Dark);
                            }
                        }
                        break;

                    case ThemeGifTypes.LoadingOption2_18:
                        {
                            _gifImages.Add(gifType, Resources.Rolling_Red);
                        }
                        break;

                    case ThemeGifTypes.LoadingOption3_18:
                        {
                            _gifImages.Add(gifType, Resources.Rolling_Green);
                        }
                        break;

                    case ThemeGifTypes.LoadingOption4_32:
                        {
                            if (lightTheme)
                            {
                                _gifImages.Add(gifType, Resources.Loading);
                            }
                            else
                            {
                                _gifImages.Add(gifType, Resources.Loading_Dark);
                            }
                        }
                        break;

                    case ThemeGifTypes.LoadingOption5_16:
                        {
                            if (lightTheme)
                            {
                                _gifImages.Add(gifType, Resources.Reload16px);
                            }
                            else
                            {
                                _gifImages.Add(gifType, Resources.Reload_Dark);
                            }
                        }
                        break;
                }
            }
            // This is false only for types the switch does not handle, which then throw.
            if (_gifImages.ContainsKey(gifType))
            {
                return _gifImages[gifType];
            }
            throw new Exception($"Unknown gif type {gifType}");
        }

        #endregion Methods
    }
}
