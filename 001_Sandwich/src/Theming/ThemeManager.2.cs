/*
 * Chooses and applies the dock panel palette, icon colours and app colours for the light, dark or
 * custom theme. Each theme is a set of three files: built-in relative paths for light and dark,
 * and paths recorded in a JSON details file for custom. GetAppColorFileLocation and LoadTheme make
 * the same choice, with dark as the fallback for any theme that is neither Light nor Custom.
 * Custom setup and the three path setters all end by force-loading the custom theme, so a changed
 * path takes effect at once.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using MITEVEX.Engine.Logging;
using System;
using System.Windows.Forms;
using System.IO;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.Theming
{
    /// <summary>
    /// Holds only static state; _customThemeDetails is shared by every method and replaced whole
    /// when the details file is read.
    /// </summary>
    public class ThemeManager
    {
        #region Fields

        /// <summary>
        /// Every path here is relative, so it resolves against the process's current directory; the
        /// details file and the generated custom files sit one folder above it.
        /// </summary>
        private const string _customThemeDetailsFileLocation = @"..\customThemeLoad.txt";
        private const string _lightWLTheme = @"Resources\Themes\Light.json";
        private const string _lightIconTheme = @"Resources\Themes\LightThemeIcons.json";
        private const string _lightAppTheme = @"Resources\Themes\Light.theme";
        private const string _darkWLTheme = @"Resources\Themes\Dark.json";
        private const string _darkIconTheme = @"Resources\Themes\DarkThemeIcons.json";
        private const string _darkAppTheme = @"Resources\Themes\Dark.theme";
        /// <summary>
        /// Starts with all paths null, which EnsureCustomThemeDetails treats as custom theme not
        /// yet set up.
        /// </summary>
        private static CustomThemeDetails _customThemeDetails = new CustomThemeDetails();

        #endregion Fields

        #region Properties

        public static string CustomWLThemeFileLocation => _customThemeDetails.WLThemeFileLocation;

        public static string CustomIconThemeFileLocation => _customThemeDetails.IconThemeFileLocation;

        public static string CustomAppThemeFileLocation => _customThemeDetails.AppThemeFileLocation;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the file of the given type for the currently selected theme. For Custom it first
        /// loads or creates the details, which may force-load the custom theme as a side effect. A
        /// type with no case throws.
        /// </summary>
        public static string GetAppColorFileLocation(ThemeType type)
        {
            Theme theme = UserSettings.Instance.SelectedTheme;
            string wlFile = _darkWLTheme;
            string iconFile = _darkIconTheme;
            string appFile = _darkAppTheme;

            if (theme == Theme.Light)
            {
                wlFile = _lightWLTheme;
                iconFile = _lightIconTheme;
                appFile = _lightAppTheme;
            }
            else if (theme == Theme.Custom)
            {
                SetupOrCreateCustomTheme();
                wlFile = _customThemeDetails.WLThemeFileLocation;
                iconFile = _customThemeDetails.IconThemeFileLocation;
                appFile = _customThemeDetails.AppThemeFileLocation;
            }

            switch (type)
            {
                case ThemeType.AppColours: return appFile;
                case ThemeType.WL: return wlFile;
                case ThemeType.Icons: return iconFile;
            }
            throw new Exception($"Unknown theme type {type}");
        }

        /// <summary>
        /// Loads a theme of the given type.
        /// Returns false if the theme is already loaded.
        /// </summary>
        /// <param name="themeToLoad"></param>
        /// <returns></returns>
        public static bool LoadTheme(Theme themeToLoad)
        {
            return LoadTheme(themeToLoad, false);
        }

        /// <summary>
        /// force skips the already-selected check; the selected theme setting is only read here,
        /// never written. Applies the dock palette, then icon colours, then app colours. A failed
        /// icon or app step is logged and still returns true, while any exception stops the
        /// remaining steps and returns false.
        /// </summary>
        private static bool LoadTheme(Theme themeToLoad, bool force)
        {
            if (!force && themeToLoad == UserSettings.Instance.SelectedTheme)
            {
                return false;
            }

            try
            {
                string wlFile = _darkWLTheme;
                string iconFile = _darkIconTheme;
                string appFile = _darkAppTheme;

                if (themeToLoad == Theme.Light)
                {
                    wlFile = _lightWLTheme;
                    iconFile = _lightIconTheme;
                    appFile = _lightAppTheme;
                }
                else if (themeToLoad == Theme.Custom)
                {
                    SetupOrCreateCustomTheme();
                    wlFile = _customThemeDetails.WLThemeFileLocation;
                    iconFile = _customThemeDetails.IconThemeFileLocation;
                    appFile = _customThemeDetails.AppThemeFileLocation;
                }

                var dockpanel = frmSandwich.RunningInstance?.GetMainDockPanel();
                if (dockpanel != null)
                {
                    // The palette is applied only when the dock panel already uses the theme class
                    // that SetupWFTheme installs.
                    if (dockpanel.Theme is VS2015SandwichLightGreenTheme color)
                    {
                        var colors = JsonConvert.DeserializeObject<DockPanelColorPalette>(System.IO.File.ReadAllText(wlFile));
                        if (colors != null)
                        {
                            color.SetPalette(colors);
                        }
                        else
                        {
                            Loggers.Instance?.LoggerSync?.Error($"Could not deserialize WL palette in {wlFile}", nameof(LoadTheme));
                        }
                    }
                }

                if (!ThemeIcons.SetColours(iconFile))
                {
                    Loggers.Instance?.LoggerSync?.Error($"Could not deserialize icon colours in {iconFile}", nameof(LoadTheme));
                }

                if (!ThemeColors.SetTheme(appFile))
                {
                    Loggers.Instance?.LoggerSync?.Error($"Could not deserialize app colours in {appFile}", nameof(LoadTheme));
                }

                return true;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(LoadTheme));
                return false;
            }
        }

        /// <summary>
        /// Adopts the details file when it parses to a non-null object. Otherwise it points the
        /// custom paths at new files one folder up, copies the light theme files over them
        /// (replacing any existing ones) and saves. Read and copy errors reach the caller.
        /// </summary>
        private static void SetupOrCreateCustomTheme()
        {
            CustomThemeDetails items = null;

            //load from file
            if (File.Exists(_customThemeDetailsFileLocation))
            {
                var loadedItem = JsonConvert.DeserializeObject<CustomThemeDetails>(File.ReadAllText(_customThemeDetailsFileLocation));
                if (loadedItem!=null)
                {
                    items = loadedItem;
                }
            }

            //create
            if (items!=null)
            {
                _customThemeDetails = items;
                return;
            }

            Loggers.Instance?.LoggerSync?.Warn("Could not load custom theme from ..\\customThemeLoad.txt. Creating new custom theme based on light theme.");

            _customThemeDetails.AppThemeFileLocation = $@"..\Custom.theme";
            _customThemeDetails.WLThemeFileLocation = $@"..\Custom.json";
            _customThemeDetails.IconThemeFileLocation = $@"..\Custom.Icons.json";
            System.IO.File.Copy(_lightWLTheme, _customThemeDetails.WLThemeFileLocation, true);
            System.IO.File.Copy(_lightIconTheme, _customThemeDetails.IconThemeFileLocation, true);
            System.IO.File.Copy(_lightAppTheme, _customThemeDetails.AppThemeFileLocation, true);

            // Saving also loads the custom theme, even if Custom is already the selected theme.
            SaveCustomThemeDetails();
        }

        /// <summary>
        /// Serialised as the content of the details file; a null path means the custom theme is not
        /// set up.
        /// </summary>
        private class CustomThemeDetails
        {
            #region Properties

            public string WLThemeFileLocation { get; set; }
            public string IconThemeFileLocation { get; set; }
            public string AppThemeFileLocation { get; set; }

            #endregion Properties
        }

        /// <summary>
        /// Ensures every path exists before replacing this one, then saves, which applies the
        /// custom theme even if another theme is selected. When setup had to create the theme
        /// first, the theme is loaded twice.
        /// </summary>
        public static void SetCustomWLThemeFileLocation(string location)
        {
            EnsureCustomThemeDetails();
            _customThemeDetails.WLThemeFileLocation = location;

            SaveCustomThemeDetails();

        }

        public static void SetCustomIconThemeFileLocation(string location)
        {
            EnsureCustomThemeDetails();
            _customThemeDetails.IconThemeFileLocation = location;

            SaveCustomThemeDetails();
        }

        public static void SetCustomAppThemeFileLocation(string location)
        {
            EnsureCustomThemeDetails();
            _customThemeDetails.AppThemeFileLocation = location;

            SaveCustomThemeDetails();
        }


        /// <summary>
        /// Persists the paths, then force-loads Custom so that first-time setup and each setter
        /// apply their changes immediately.
        /// </summary>
        private static void SaveCustomThemeDetails()
        {
            File.WriteAllText(_customThemeDetailsFileLocation, JsonConvert.SerializeObject(_customThemeDetails));
            LoadTheme(Theme.Custom, true);
        }

        /// <summary>
        /// Any single null path triggers the full load-or-create, which can replace all three
        /// paths.
        /// </summary>
        private static void EnsureCustomThemeDetails()
        {
            if (_customThemeDetails.WLThemeFileLocation == null || _customThemeDetails.IconThemeFileLocation == null || _customThemeDetails.AppThemeFileLocation == null)
            {
                SetupOrCreateCustomTheme();
            }
        }

        /// <summary>
        /// Installs a new instance of the themed dock style with the StyleOptionOne tool strip
        /// renderer, then applies the WL palette for the selected theme if that file exists; a
        /// missing file leaves the style's own palette. A null panel is ignored.
        /// </summary>
        public static void SetupWFTheme(DockPanel dockPanel)
        {
            if (dockPanel == null)
            {
                return;
            }

            var vsToolStripExtender = new VS2015SandwichLightGreenTheme()
            {
                ToolStripRenderer = new ThemeCMS(ThemeStyleOption.StyleOptionOne)
            };

            dockPanel.Theme = vsToolStripExtender;
            var wlFile = GetAppColorFileLocation(ThemeType.WL);
            if (!System.IO.File.Exists(wlFile))
            {
                return;
            }
            var colors = JsonConvert.DeserializeObject<DockPanelColorPalette>(System.IO.File.ReadAllText(wlFile));
            if (colors != null)
            {
                vsToolStripExtender.SetPalette(colors);
            }
        }

        #endregion Methods
    }
}
