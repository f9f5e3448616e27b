/*
 * Resolves and applies one of three theme sets (Light, Dark or a user Custom set), each made of
 * three files: a docking-panel palette JSON, an icon-colour JSON and an app colour file.
 * GetAppColorFileLocation and LoadTheme both map a theme to those paths, and anything not Light or
 * Custom falls back to Dark. Custom paths come from a small JSON record on disk, which
 * SetupOrCreateCustomTheme reads or, failing that, seeds from copies of the Light files. Changing
 * any custom path rewrites the record and at once reloads Custom through LoadTheme, with a static
 * flag forcing that reload. SetupWFTheme installs the dock panel theme and its palette.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using System;
using System.IO;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;
using WeifenLuo.WinFormsUI.ThemeVS2015;

namespace Sandwich.Theming
{
    public class ThemeManager
    {
        #region Fields

        /// <summary>
        /// Record of the three custom file paths, written to and read from the record file by
        /// Json.NET using property names, so renaming a property stops saved records from mapping
        /// onto it.
        /// </summary>
        private class CustomThemeDetails
        {
            public string WLThemeFileLocation { get; set; }
            public string IconThemeFileLocation { get; set; }
            public string AppThemeFileLocation { get; set; }
        }

        /// <summary>
        /// All three paths stay null until SetupOrCreateCustomTheme or a setter assigns them, and
        /// the Custom* properties return whatever is held here.
        /// </summary>
        private static CustomThemeDetails _customThemeDetails = new();

        /// <summary>
        /// Relative path resolved against the process's current directory, so the record sits one
        /// folder up, beside the Custom.* copies created in SetupOrCreateCustomTheme.
        /// </summary>
        private const string _customThemeDetailsFileLocation = @"..\customThemeLoad.txt";

        /// <summary>
        /// Set while saved custom details are being reapplied, so LoadTheme reloads Custom even
        /// when it is the selected setting.
        /// </summary>
        private static bool _reloadCustomTheme;

        private const string _lightWLTheme = "Resources/Themes/Light.json";
        private const string _lightIconTheme = "Resources/Themes/LightThemeIcons.json";
        private const string _lightAppTheme = "Resources/Themes/Light.theme";

        private const string _darkWLTheme = "Resources/Themes/Dark.json";
        private const string _darkIconTheme = "Resources/Themes/DarkThemeIcons.json";
        private const string _darkAppTheme = "Resources/Themes/Dark.theme";

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Chooses by the saved SelectedTheme setting, not by a parameter. With Custom selected,
        /// each call reads or creates the record, which can copy files and trigger a reload. An
        /// unrecognised ThemeType throws.
        /// </summary>
        public static string GetAppColorFileLocation(ThemeType type)
        {
            var setting = UserSettings.Instance.SelectedTheme;
            string? wlTheme = _darkWLTheme;
            string? iconTheme = _darkIconTheme;
            string? appTheme = _darkAppTheme;

            if (setting == Theme.Light)
            {
                wlTheme = _lightWLTheme;
                iconTheme = _lightIconTheme;
                appTheme = _lightAppTheme;
            }
            else if (setting == Theme.Custom)
            {
                SetupOrCreateCustomTheme();
                wlTheme = _customThemeDetails.WLThemeFileLocation;
                iconTheme = _customThemeDetails.IconThemeFileLocation;
                appTheme = _customThemeDetails.AppThemeFileLocation;
            }

            return type switch
            {
                ThemeType.AppColours => appTheme,
                ThemeType.WL => wlTheme,
                ThemeType.Icons => iconTheme,
                _ => throw new Exception($"Unknown theme type {type}")
            };
        }

        public static bool LoadTheme(Theme themeToLoad)
        {
            // Compares against the saved setting, not against what was last applied. While
            // _reloadCustomTheme is set, the call goes ahead even for the selected theme.
            if (!_reloadCustomTheme && themeToLoad == UserSettings.Instance.SelectedTheme) //already loaded
            {
                return false;
            }

            try
            {
                string? wlTheme = _darkWLTheme;
                string? iconTheme = _darkIconTheme;
                string? appTheme = _darkAppTheme;

                if (themeToLoad == Theme.Light)
                {
                    wlTheme = _lightWLTheme;
                    iconTheme = _lightIconTheme;
                    appTheme = _lightAppTheme;
                }
                else if (themeToLoad == Theme.Custom)
                {
                    SetupOrCreateCustomTheme();
                    wlTheme = _customThemeDetails.WLThemeFileLocation;
                    iconTheme = _customThemeDetails.IconThemeFileLocation;
                    appTheme = _customThemeDetails.AppThemeFileLocation;
                }

                // The palette is applied only when the main form is running and its dock panel
                // holds this exact theme class. A missing WL file makes ReadAllText throw into the
                // catch, which also skips the icon and app colours.
                if (Sandwich.PortfolioManager.Forms.frmSandwich.RunningInstance?.GetMainDockPanel() is DockPanel dockPanel
                    && dockPanel.Theme is VS2015SandwichLightGreenTheme theme)
                {
                    if (ReadWLPalette(File.ReadAllText(wlTheme)) is DockPanelColorPalette newPalette)
                    {
                        theme.SetPalette(newPalette);
                    }
                    else
                    {
                        WinFormsServiceProvider.Logger?.Error($"Could not deserialize WL palette in {wlTheme}", "LoadTheme");
                    }
                }

                // A failed step is logged and loading carries on, so a true result means the load
                // ran, not that every part was applied.
                if (!ThemeIcons.SetColours(iconTheme))
                {
                    WinFormsServiceProvider.Logger?.Error($"Could not deserialize icon colours in {iconTheme}", "LoadTheme");
                }

                if (!ThemeColors.SetTheme(appTheme))
                {
                    WinFormsServiceProvider.Logger?.Error($"Could not deserialize app colours in {appTheme}", "LoadTheme");
                }

                return true;
            }
            catch (Exception e)
            {
                WinFormsServiceProvider.Logger?.Error(e, "LoadTheme");
                return false;
            }
        }

        /// <summary>
        /// A missing record file, or one that deserializes to null, leads to new Custom files
        /// copied from Light, overwriting any files already at those paths. Malformed JSON throws
        /// from DeserializeObject instead, which inside LoadTheme ends in its catch.
        /// </summary>
        private static void SetupOrCreateCustomTheme()
        {
            CustomThemeDetails? customThemeDetails = null;
            if (File.Exists(_customThemeDetailsFileLocation))
            {
                customThemeDetails = JsonConvert.DeserializeObject<CustomThemeDetails>(File.ReadAllText(_customThemeDetailsFileLocation));
            }

            if (customThemeDetails is not null)
            {
                _customThemeDetails = customThemeDetails;
            }
            else
            {
                WinFormsServiceProvider.Logger?.Warn($@"Could not load custom theme from {_customThemeDetailsFileLocation}. Creating new custom theme based on light theme.");
                _customThemeDetails.AppThemeFileLocation = @"..\Custom.theme";
                _customThemeDetails.WLThemeFileLocation = @"..\Custom.json";
                _customThemeDetails.IconThemeFileLocation = @"..\Custom.Icons.json";
                File.Copy(_lightWLTheme, _customThemeDetails.WLThemeFileLocation, overwrite: true);
                File.Copy(_lightIconTheme, _customThemeDetails.IconThemeFileLocation, overwrite: true);
                File.Copy(_lightAppTheme, _customThemeDetails.AppThemeFileLocation, overwrite: true);
                // The save calls LoadTheme(Custom), which calls this method again. By then the
                // record exists, so the inner call reads it instead of recreating it, then the
                // outer LoadTheme applies the same paths once more.
                SaveCustomThemeDetails();
            }
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// These return null until the record has been loaded or created.
        /// </summary>
        public static string CustomWLThemeFileLocation => _customThemeDetails.WLThemeFileLocation;
        public static string CustomIconThemeFileLocation => _customThemeDetails.IconThemeFileLocation;
        public static string CustomAppThemeFileLocation => _customThemeDetails.AppThemeFileLocation;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Each setter stores the path as given, then persists and reapplies Custom at once,
        /// whatever theme is selected.
        /// </summary>
        public static void SetCustomWLThemeFileLocation(string location)
        {
            _customThemeDetails.WLThemeFileLocation = location;
            SaveCustomThemeDetails();
        }

        public static void SetCustomIconThemeFileLocation(string location)
        {
            _customThemeDetails.IconThemeFileLocation = location;
            SaveCustomThemeDetails();
        }

        public static void SetCustomAppThemeFileLocation(string location)
        {
            _customThemeDetails.AppThemeFileLocation = location;
            SaveCustomThemeDetails();
        }

        #endregion Public Methods

        /// <summary>
        /// DockPanelColorPalette has no parameterless constructor, so Json.NET cannot create one:
        /// the file's colours are read into a new theme's palette instead.
        /// </summary>
        public static DockPanelColorPalette? ReadWLPalette(string json)
        {
            // A fresh theme's palette supplies the defaults. PopulateObject overwrites only the
            // members present in the JSON, so absent entries keep that theme's colours.
            var palette = new VS2015SandwichLightGreenTheme().ColorPalette;
            JsonConvert.PopulateObject(json, palette);
            return palette;
        }

        private static void SaveCustomThemeDetails()
        {
            File.WriteAllText(_customThemeDetailsFileLocation, JsonConvert.SerializeObject(_customThemeDetails));
            // The flag is cleared in finally, so an exception cannot leave it set and make every
            // later LoadTheme call reload.
            _reloadCustomTheme = true;
            try
            {
                LoadTheme(Theme.Custom);
            }
            finally
            {
                _reloadCustomTheme = false;
            }
        }

        /// <summary>
        /// Setup and apply theme to dockpanel
        /// </summary>
        /// <param name="dockPanel">
        /// Dockpanel to apply theme to.
        /// </param>

        public static void SetupWFTheme(DockPanel dockPanel)
        {
            // A null panel is ignored and nothing is loaded.
            if (dockPanel == null) return;

            VS2015SandwichLightGreenTheme _VS2015SandwichDarkBlueTheme = new()
            {
                //A new ToolStipRenderer for ContestMenuStripes.
                ToolStripRenderer = new ThemeCMS(ThemeStyleOption.StyleOptionOne)
            };

            // The theme is assigned before its palette is set, so the palette change reaches the
            // instance the panel holds. With no palette file, the theme's built-in colours stay.
            dockPanel.Theme = _VS2015SandwichDarkBlueTheme;
            var path = ThemeManager.GetAppColorFileLocation(ThemeType.WL);
            if(File.Exists(path))
            {
                if(ReadWLPalette(System.IO.File.ReadAllText(path)) is DockPanelColorPalette palette)
                {
                    _VS2015SandwichDarkBlueTheme.SetPalette(palette);
                }
            }
        }
    }
}
