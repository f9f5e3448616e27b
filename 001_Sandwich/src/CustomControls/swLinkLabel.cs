/*
 * Shows a link label whose colours, font and text follow the app's theme, label type and privacy
 * setting rather than designer values. SetColours copies the ThemeColors link colours into the
 * base properties and into private fields, at construction and on each ThemeChanged event;
 * LabelType and FontWeighting rebuild the font. Links added through AddTextAndLinks carry an
 * Action that OnLinkClicked runs. Dispose removes the two handlers that the constructor adds to
 * shared events.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.ComponentModel;

namespace Sandwich.CustomControls
{
    public class swLinkLabel : LinkLabel
    {
        swLabel.FontWeight _fontWeight;

        Color _foreColor = ThemeColors.LBL_PlainText;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor { get => _foreColor; }

        Color _backColor = Color.Empty;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => _backColor; }

        /// <summary>
        /// The link colour properties are read-only here. SetColours and SetLinkColor keep each
        /// field in step with the base property that actually paints the link.
        /// </summary>
        Color _linkColor = ThemeColors.LBL_LinkText;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color LinkColor { get => _linkColor; }

        Color _disabledLinkColor = ThemeColors.LBL_DisableLinkText;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        Color _visitedLinkColor = ThemeColors.LBL_LinkVisitedColor;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color VisitedLinkColor { get => _visitedLinkColor; }

        Color _activeLinkColor = ThemeColors.LBL_ActiveLinkColor;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ActiveLinkColor { get => _activeLinkColor; }

        /// <summary>
        /// This font is used until LabelType or FontWeighting is set. After that, SetLabelFont
        /// replaces it.
        /// </summary>
        Font _font = new Font("Segoe UI", 9F);

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Font Font { get => _font; }

        swLabel.Type _labelType = swLabel.Type.PlainText;
        public swLabel.Type LabelType
        { 
            get => _labelType;
            set {
                _labelType = value;
                SetLabelFont();
            }
        }

        public swLabel.FontWeight FontWeighting
        {
            get => _fontWeight;
            set
            {
                _fontWeight = value;
                SetLabelFont();
            }
        }

        /// <summary>
        /// Semibold is chosen by family name, whereas Bold is applied later as a FontStyle on the
        /// regular family. Any other weight gives the regular family.
        /// </summary>
        string GetFontFamily()
        {
            switch (_fontWeight)
            {
                case swLabel.FontWeight.Semibold:
                    return "Segoe UI Semibold";
                default:
                    return "Segoe UI";
            }
        }

        /// <summary>
        /// Builds _font from the current type and weight, then repaints. For example, Heading with
        /// Bold gives Segoe UI 14 bold, and SubText with Semibold gives Segoe UI Semibold 7
        /// regular. An unlisted type keeps 9 points.
        /// </summary>
        void SetLabelFont()
        {
            var size = (float)9.0;
            var fontFamily = GetFontFamily();
            switch (_labelType)
            {
                case swLabel.Type.Title:
                    size = (float)20.0;
                    break;
                case swLabel.Type.Heading:
                    size = (float)14.0;
                    break;
                case swLabel.Type.SubHeading:
                    size = (float)12.0;
                    break;
                case swLabel.Type.PlainText:
                    size = (float)9.0;
                    break;
                case swLabel.Type.SubText:
                    size = (float)7.0;
                    break;
                case swLabel.Type.SummaryData:
                    size = (float)12.0;
                    break;
                case swLabel.Type.WidgetLabel:
                    size = (float)9.0;
                    break;
                case swLabel.Type.Error:
                    size = (float)9.0;
                    break;
                case swLabel.Type.DMASub:
                case swLabel.Type.DMATitle:
                    size = (float)8.0;
                    break;
                default:
                    break;
            }
            _font = new Font(fontFamily, size, _fontWeight == swLabel.FontWeight.Bold ? FontStyle.Bold : FontStyle.Regular);
            Invalidate();
        }

        public bool HideInPrivacyMode { get; set; }

        public string PrivacyModeReplacementText { get; set; } = "***";
        /// <summary>
        /// The getter masks the text only when this control opts in and global privacy mode is on.
        /// The setter always stores the real text, so turning privacy mode off shows it again.
        /// </summary>
        public override string Text { get => HideInPrivacyMode && UserSettings.Instance.PrivacyMode ? PrivacyModeReplacementText : base.Text; set => base.Text = value; }

        public swLinkLabel()
        {
            // Both events outlive this control and hold a reference to it until Dispose removes
            // the handlers.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

            SetColours();
        }
        protected override void Dispose(bool disposing)
        {
            UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Privacy mode may have changed, so the control repaints to read Text again.
        /// </summary>
        private void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// The helper splits linkText into display text and link ranges. Text is set first because
        /// each range is an offset into it, and each callback becomes the link's LinkData.
        /// </summary>
        public void AddTextAndLinks(string linkText, Action[] callbacks)
        {
            var link = new LinkLabelHelper(linkText, callbacks);
            Text = link.GetDisplayText();
            foreach (var item in link.GetLinkData()) Links.Add(item.LinkStart, item.LinkLength, item.CallBack);
        }

        /// <summary>
        /// Changes only the normal and active colours, writing both the base property and the field
        /// behind the read-only property. The next theme change resets them.
        /// </summary>
        public void SetLinkColor(Color linkColor)
        {
            base.LinkColor = linkColor;
            _linkColor = linkColor;
            base.ActiveLinkColor = linkColor;
            _activeLinkColor = linkColor;
        }

        /// <summary>
        /// Only changes what ForeColor returns; no repaint is requested.
        /// </summary>
        public void SetForeColor(Color foreColor)
        {
            _foreColor = foreColor;
        }

        /// <summary>
        /// The base call raises LinkClicked before the link's own Action runs, and a link without
        /// an Action does nothing more. Exceptions are logged, and failures while logging are
        /// swallowed, so nothing escapes this async void handler.
        /// </summary>
        protected async override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                base.OnLinkClicked(e);
                if (e.Link.LinkData is not Action action) return;

                action();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnLinkClicked");
                }
                catch (Exception)
                {
                }
            }
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetColours();
        }

        /// <summary>
        /// Each theme colour goes to the base property, which paints the link, and to the field
        /// read by this class's getters.
        /// </summary>
        private void SetColours()
        {
            base.LinkColor = ThemeColors.LBL_LinkText;
            _linkColor = ThemeColors.LBL_LinkText;
            base.DisabledLinkColor = ThemeColors.LBL_DisableLinkText;
            _disabledLinkColor = ThemeColors.LBL_DisableLinkText;
            base.VisitedLinkColor = ThemeColors.LBL_LinkVisitedColor;
            _visitedLinkColor = ThemeColors.LBL_LinkVisitedColor;
            base.ActiveLinkColor = ThemeColors.LBL_ActiveLinkColor;
            _activeLinkColor = ThemeColors.LBL_ActiveLinkColor;
        }
    }
}
