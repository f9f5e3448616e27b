/*
 * Provides a themed label whose font and color come from a LabelType preset rather than being set
 * directly. LabelType, FontWeighting and WidgetLabelFontSize each rebuild the cached font through
 * SetLabelFont. LabelType and theme changes also reset the fore color through SetLabelForeColor,
 * and the Font and BackColor overrides return cached fields. Text can be masked while the user
 * settings' privacy mode is on, and a separate Enabled flag grays the text. The label subscribes
 * to settings and theme change events in its constructor and unsubscribes in Dispose.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.ComponentModel;

namespace Sandwich.CustomControls
{
    public class swLabel : Label
    {
        /// <summary>
        /// Each value picks both a font size in SetLabelFont and a color in SetLabelForeColor. A
        /// new value needs a case in both switches, or it falls back to 9 points and black.
        /// </summary>
        public enum Type
        {
            Title,
            Heading,
            SubHeading,
            PlainText,
            SubText,
            SummaryData,
            WidgetLabel,
            DMASub,
            DMATitle,
            Error
        }

        /// <summary>
        /// Semibold is a separate font family, Bold is a style of the regular family, and Default
        /// is regular.
        /// </summary>
        public enum FontWeight
        {
            Default,
            Bold,
            Semibold
        }

        #region fields
        private bool _enabled = true;
        /// <summary>
        /// Starts as the PlainText color, matching the default LabelType, since the constructor
        /// does not call SetLabelFontAndColor.
        /// </summary>
        private Color _foreColor = ThemeColors.LBL_PlainText;
        private FontWeight _fontWeight;
        #endregion

        /// <summary>
        /// Shown in place of the real text when masking applies.
        /// </summary>
        public string PrivacyModeReplacementText { get; set; } = "***";
        public swLabel() 
        {
            // These static events hold a reference to this label until Dispose removes the
            // handlers.
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        protected override async void Dispose(bool disposing)
        {
            try
            {
                // Unsubscribes before base disposal so the static events stop calling into a
                // disposed label.
                UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                base.Dispose(disposing);
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        private async void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            try
            {
                // Repainting re-reads Text, so a privacy mode switch masks or reveals the text at
                // once.
                Invalidate();
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps its own flag and repaints; the ForeColor getter and OnPaint read this flag.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;

                Invalidate();
            }
        }
        #region Bool mask

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Color ForeColor
        {
            get
            {
                // While disabled, reads return the disabled gray, but the stored color is kept for
                // when the label is enabled again.
                return Enabled ? _foreColor : ThemeColors.DisabledGray;
            }
            set
            {
                // A value set here lasts until a LabelType change or a theme change resets it
                // through SetLabelForeColor.
                _foreColor = value;
            }
        }

        /// <summary>
        /// This is for private info like EXP, Yield, Coins, honor, balance, etc.
        /// This boolean decides if the label hides its text while UserSettings.PrivacyMode is true.
        /// </summary>
        public bool HideInPrivacyMode { get; set; }
        /// <summary>
        /// Replaces the Text with the string in PrivacyModeReplacementText
        /// </summary>
        public override string Text
        {
            get
            {
                // Masks only when this label opts in and privacy mode is on; otherwise the stored
                // text is returned.
                if (HideInPrivacyMode && UserSettings.Instance.PrivacyMode)
                {
                    return PrivacyModeReplacementText;
                }
                return base.Text;
            }
            set
            {
                // Always stores the real text, so turning privacy mode off shows it again.
                base.Text = value;
            }
        }

        /// <summary>
        /// Used only by the WidgetLabel type; the default is 15 points.
        /// </summary>
        float _widgetLabelFontSize { get; set; } = 15;

        public float WidgetLabelFontSize 
        {
            get
            {
                return _widgetLabelFontSize;
            }
            set
            {
                // Rebuilds the font at once, even when LabelType is not WidgetLabel, in which case
                // the size is ignored.
                _widgetLabelFontSize = value;
                SetLabelFont();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Color BackColor
        {
            get
            {
                // Only the getter is overridden; reads return this field rather than the base back
                // color.
                return _backColor;
            }
        }

        Color _backColor = Color.Empty;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override Font Font
        {
            get
            {
                // Returns the font cached by SetLabelFont. It stays Segoe UI 9 until LabelType,
                // FontWeighting or WidgetLabelFontSize is set or the theme changes.
                return _font;
            }
        }

        Font _font = new Font("Segoe UI", 9);

        #endregion

        Type _labelType = Type.PlainText;
        public Type LabelType 
        {
            get
            {
                return _labelType;
            }
            set
            {
                _labelType = value;
                // Changes both font and color, whereas FontWeighting changes only the font, since
                // color does not depend on weight.
                SetLabelFontAndColor();
            }
        }

        public FontWeight FontWeighting
        {
            get
            {
                return _fontWeight;
            }
            set
            {
                _fontWeight = value;

                SetLabelFont();
            }
        }

        #region event handlers

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                // Re-reads the ThemeColors values for the current type, discarding any color set
                // through ForeColor.
                SetLabelFontAndColor();
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion

        #region private methods

        private string GetFontFamily()
        {
            switch (_fontWeight)
            {
                case FontWeight.Semibold:
                    return "Segoe UI Semibold";
                default:
                    return "Segoe UI";
            }
        }

        /// <summary>
        /// Sets the font first, then the color; each step invalidates on its own.
        /// </summary>
        private void SetLabelFontAndColor()
        {
            SetLabelFont();
            SetLabelForeColor();
        }

        private void SetLabelFont()
        {
            // The default of 9 only matters for values outside the enum, since every defined Type
            // has a case.
            float sz = 9;
            string fontFamily = GetFontFamily();

            switch (_labelType)
            {
                case Type.Title:
                    sz = 20;
                    break;
                case Type.Heading:
                    sz = 14;
                    break;
                case Type.SubHeading:
                    sz = 12;
                    break;
                case Type.PlainText:
                    sz = 9;
                    break;
                case Type.SubText:
                    sz = 7;
                    break;
                case Type.SummaryData:
                    sz = 12;
                    break;
                case Type.WidgetLabel:
                    sz = _widgetLabelFontSize;
                    break;
                case Type.Error:
                    sz = 9;
                    break;
                case Type.DMATitle:
                case Type.DMASub:
                    sz = 8;
                    break;
            }

            // Example: Heading with Bold gives Segoe UI 14 bold, and SubText with Semibold gives
            // Segoe UI Semibold 7 regular.
            _font = new Font(fontFamily, sz, _fontWeight == FontWeight.Bold ? FontStyle.Bold : FontStyle.Regular);

            Invalidate();
        }

        private void SetLabelForeColor()
        {
            // Black applies only to values outside the enum, since each defined Type sets a color.
            Color color = Color.Black;
            switch (_labelType)
            {
                case Type.Title:
                    color = ThemeColors.LBL_TitleColor;
                    break;
                case Type.Heading:
                    color = ThemeColors.LBL_HeaderColor;
                    break;
                case Type.SubHeading:
                    color = ThemeColors.LBL_SubHeaderColor;
                    break;
                case Type.PlainText:
                    color = ThemeColors.LBL_PlainText;
                    break;
                case Type.SubText:
                    color = ThemeColors.LBL_SubText;
                    break;
                case Type.SummaryData:
                    color = ThemeColors.White;
                    break;
                case Type.WidgetLabel:
                    color = ThemeColors.LBL_HeaderColor;
                    break;
                case Type.Error:
                    color = ThemeColors.LBL_ErrorText;
                    break;
                case Type.DMATitle:
                    color = ThemeColors.LBL_DMATitle;
                    break;
                case Type.DMASub:
                    color = ThemeColors.LBL_DMASubText;
                    break;
            }

            _foreColor = color;

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!Enabled)
            {
                // The stored color is swapped only for the duration of base painting and restored
                // afterward, so the type's color survives while the label is disabled.
                var oldColor = _foreColor;
                _foreColor = ThemeColors.LBL_DisableLinkText;
                base.OnPaint(e);
                _foreColor = oldColor;
            }
            else
            {
                base.OnPaint(e);
            }
        }
        #endregion
    }
}
