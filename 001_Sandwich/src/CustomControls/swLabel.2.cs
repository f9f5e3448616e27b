using System.ComponentModel;
using Sandwich.Forms;
using Sandwich.Theming;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// A <see cref="Label"/> with custom theming and the option to replace its text with anonymized text when privacy mode is turned on.
    /// </summary>
    public class swLabel : Label
    {
        /// <summary>
        /// Gets or sets the text to display while in privacy mode. The default value is '***'.
        /// </summary>
        /// <value>The <see cref="string"/> to display while in privacy mode.</value>
        public string PrivacyModeReplacementText { get; set; } = "***";

        /// <summary>
        /// The enabled
        /// </summary>
        private bool _enabled = true;
        /// <summary>
        /// Gets or sets a value indicating whether the control can respond to user interaction.
        /// </summary>
        /// <value><c>true</c> if control is enabled; otherwise, <c>false</c>.</value>
        public new bool Enabled
        {
            // Hides Control.Enabled with new, so the base control stays enabled and still receives
            // mouse events; only the colour changes.
            get => _enabled;
            set
            {
                _enabled = value;
                // Repaint so the ForeColor getter's disabled grey takes effect.
                Invalidate();
            }
        }

        /// <summary>
        /// The foreColor
        /// </summary>
        private Color _foreColor = ThemeColors.LBL_PlainText;
        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        /// <value>The color of the foreground.</value>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            // When disabled the stored colour is kept but not shown, so re-enabling restores it.
            get => Enabled ? _foreColor : ThemeColors.DisabledGray;
            // Any value set here is replaced the next time the label type or theme changes.
            set => _foreColor = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is modified while in privacy mode.
        /// </summary>
        /// <value><c>true</c> if text is modified; otherwise, <c>false</c>.</value>
        public bool HideInPrivacyMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <value>The text associated with this control.</value>
        public override string Text
        {
            get
            {
                // Both the per-label flag and the global setting must be on; the stored base text
                // is never changed, so turning privacy mode off shows it again.
                if (HideInPrivacyMode && UserSettings.Instance.PrivacyMode)
                {
                    return PrivacyModeReplacementText;
                }

                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Only used by the WidgetLabel type; changing it for other types rebuilds the font at the
        /// type's fixed size.
        /// </summary>
        private float _widgetLabelFontSize { get; set; } = 15f;
        /// <summary>
        /// Gets or sets the size, in points, of the text.
        /// </summary>
        /// <value>The size of the label text.</value>
        public float WidgetLabelFontSize
        {
            get => _widgetLabelFontSize;
            set
            {
                _widgetLabelFontSize = value;
                SetLabelFont();
            }
        }

        /// <summary>
        /// Gets the background color for the control.
        /// </summary>
        /// <value>The background <see cref="Color"/> for the control.</value>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            // No setter, so BackColor always returns Color.Empty and the label uses its parent's
            // background.
            get => _backColor;
        }

        /// <summary>
        /// The backColor
        /// </summary>
        private Color _backColor = Color.Empty;

        /// <summary>
        /// The font
        /// </summary>
        private Font _font = new Font("Segoe UI", 9f);
        /// <summary>
        /// Gets the font of the text displayed by the control.
        /// </summary>
        /// <value>The font to apply to the text displayed by the control.</value>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Font Font => _font;

        private Type _labelType = Type.PlainText;

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public Type LabelType
        {
            get => _labelType;
            set
            {
                _labelType = value;
                // Type drives both size and colour, so both are recomputed.
                SetLabelFontAndColor();
            }
        }

        private FontWeight _fontWeight;

        /// <summary>
        /// Gets or sets the font weight.
        /// </summary>
        /// <value>The font weight.</value>
        public FontWeight FontWeighting
        {
            get => _fontWeight;
            set
            {
                _fontWeight = value;
                // Weight only changes the font, not the colour.
                SetLabelFont();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="swLabel"/> class.
        /// </summary>
        public swLabel()
        {
            // Subscribes to static events, so the label stays reachable until Dispose removes
            // these handlers.
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing here lets a disposed label be collected and stops invalidation of a
            // disposed control.
            UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Redraws the label when the settings change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            // Redraws so the Text getter re-reads the privacy mode setting.
            Invalidate();
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                // A theme change swaps the colour table, so the colour is recomputed from the
                // current type; exceptions are logged, not thrown.
                SetLabelFontAndColor();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private string GetFontFamily()
        {
            // Semibold is a separate family name rather than a FontStyle; Bold uses the regular
            // family with FontStyle.Bold.
            return _fontWeight == FontWeight.Semibold ? "Segoe UI Semibold" : "Segoe UI";
        }

        private void SetLabelFontAndColor()
        {
            SetLabelFont();
            SetLabelForeColor();
        }

        private void SetLabelFont()
        {
            // Default size for any Type value not listed below.
            float size = 9.0f;
            string fontFamily = GetFontFamily();

            switch (_labelType)
            {
                case Type.Title:
                    size = 20.0f;
                    break;
                case Type.Heading:
                    size = 14.0f;
                    break;
                case Type.SubHeading:
                    size = 12.0f;
                    break;
                case Type.PlainText:
                    size = 9.0f;
                    break;
                case Type.SubText:
                    size = 7.0f;
                    break;
                case Type.SummaryData:
                    size = 12.0f;
                    break;
                case Type.WidgetLabel:
                    size = WidgetLabelFontSize;
                    break;
                case Type.Error:
                    size = 9.0f;
                    break;
            }

            // The previous font is replaced without being disposed here.
            _font = new Font(fontFamily, size, FontWeighting == FontWeight.Bold ? FontStyle.Bold : FontStyle.Regular);
            Invalidate();
        }

        private void SetLabelForeColor()
        {
            // Black is used only for a Type value not listed below.
            Color foreColor = Color.Black;

            switch (_labelType)
            {
                case Type.Title:
                    foreColor = ThemeColors.LBL_TitleColor;
                    break;
                case Type.Heading:
                    foreColor = ThemeColors.LBL_HeaderColor;
                    break;
                case Type.SubHeading:
                    foreColor = ThemeColors.LBL_SubHeaderColor;
                    break;
                case Type.PlainText:
                    foreColor = ThemeColors.LBL_PlainText;
                    break;
                case Type.SubText:
                    foreColor = ThemeColors.LBL_SubText;
                    break;
                case Type.SummaryData:
                    foreColor = ThemeColors.White;
                    break;
                case Type.WidgetLabel:
                    foreColor = ThemeColors.LBL_HeaderColor;
                    break;
                case Type.Error:
                    foreColor = ThemeColors.LBL_ErrorText;
                    break;
            }

            _foreColor = foreColor;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The stored colour is swapped and then restored before painting, so it is unchanged
            // when base.OnPaint runs.
            if (!Enabled)
            {
                Color loadLinkColor = _foreColor;
                _foreColor = ThemeColors.LBL_DisableLinkText;
                (_foreColor) = loadLinkColor;
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Enum Type
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// The title
            /// </summary>
            Title = 0,
            /// <summary>
            /// The heading
            /// </summary>
            Heading = 1,
            /// <summary>
            /// The sub heading
            /// </summary>
            SubHeading = 2,
            /// <summary>
            /// The plain text
            /// </summary>
            PlainText = 3,
            /// <summary>
            /// The sub text
            /// </summary>
            SubText = 4,
            /// <summary>
            /// The summary data
            /// </summary>
            SummaryData = 5,
            /// <summary>
            /// The widget label
            /// </summary>
            WidgetLabel = 6,
            /// <summary>
            /// The error
            /// </summary>
            Error = 7
        }

        /// <summary>
        /// Enum FontWeight
        /// </summary>
        public enum FontWeight
        {
            /// <summary>
            /// The default
            /// </summary>
            Default = 0,
            /// <summary>
            /// The bold
            /// </summary>
            Bold = 1,
            /// <summary>
            /// The semibold
            /// </summary>
            Semibold = 2
        }
    }
}
