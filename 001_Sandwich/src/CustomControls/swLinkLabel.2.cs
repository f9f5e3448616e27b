/*
 * Provides a themed LinkLabel whose colours come from ThemeColors and are reapplied on every theme
 * change, and which can show PrivacyModeReplacementText instead of its real text while privacy
 * mode is on. The constructor subscribes to two static events and Dispose removes both handlers.
 * AddTextAndLinks takes its display text and link ranges from LinkLabelHelper and stores each
 * callback as a link's LinkData. OnLinkClicked later runs that callback and logs any exception.
 */
using Sandwich.Forms;
using Sandwich.Theming;
using System.ComponentModel;
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls;

public class swLinkLabel : LinkLabel
{
    public string PrivacyModeReplacementText { get; set; } = "***";
    /// <summary>
    /// These fields mirror the base LinkLabel colours. The overrides and new properties below
    /// report the fields, so every setter in this class writes both the field and the base value.
    /// </summary>
    private Color _foreColor = ThemeColors.LBL_PlainText;
    private Color _backColor = Color.Empty;
    private Color _linkColor = ThemeColors.LBL_LinkText;

    private Color _disabledLinkColor = ThemeColors.LBL_DisableLinkText;

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private Color _visitedLinkColor = ThemeColors.LBL_LinkVisitedColor;

    private Color _activeLinkColor = ThemeColors.LBL_ActiveLinkColor;

    /// <summary>
    /// The Font getter always returns this one instance.
    /// </summary>
    private Font _font = new("Segoe UI", 9f);


    /// <summary>
    /// Both events are static, so they hold a reference to this control until Dispose removes the
    /// handlers.
    /// </summary>
    public swLinkLabel()
    {
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

        SetColours();
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribing here stops the static events from keeping a disposed control alive and
        // calling into it.
        UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        base.Dispose(disposing);
    }

    private void Instance_OnSettingsChanged(object sender, EventArgs e)
    {
        // The masked text is worked out each time Text is read, so this handler only needs to
        // repaint.
        Invalidate();
    }


    /// <summary>
    /// Only the getter is overridden. Whatever is assigned through the inherited setter, this
    /// reports _foreColor, so SetForeColor is what changes the reported value.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color ForeColor => _foreColor;

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BackColor => _backColor;

    /// <summary>
    /// These properties use new rather than override. Code holding a LinkLabel reference reads the
    /// base value, while code holding a swLinkLabel reads the field.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Color LinkColor => _linkColor;

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Color VisitedLinkColor => _visitedLinkColor;

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Color ActiveLinkColor => _activeLinkColor;

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Font Font => _font;

    public bool HideInPrivacyMode { get; set; }

    public override string Text
    {
        // The mask applies only when both flags are true; base.Text always keeps the unmasked
        // value.
        get => HideInPrivacyMode && UserSettings.Instance.PrivacyMode ? PrivacyModeReplacementText : base.Text;
        set => base.Text = value;
    }


    /// <summary>
    /// Each callback is attached as the LinkData of its link range, and OnLinkClicked later invokes
    /// it.
    /// </summary>
    public void AddTextAndLinks(string linkText, Action[] callbacks)
    {
        var helper = new LinkLabelHelper(linkText, callbacks);

        Text = helper.GetDisplayText();

        foreach (var link in helper.GetLinkData())
        {
            Links.Add(link.LinkStart, link.LinkLength, link.CallBack);
        }
    }


    /// <summary>
    /// Link and active colours get the same value, so a pressed link keeps its colour. The next
    /// ThemeChanged call to SetColours overwrites both.
    /// </summary>
    public void SetLinkColor(Color linkColor)
    {
        base.LinkColor = linkColor;
        _linkColor = linkColor;
        base.ActiveLinkColor = linkColor;
        _activeLinkColor = linkColor;
    }


    public void SetForeColor(Color foreColor)
    {
        _foreColor = foreColor;
    }

    protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // The base call raises LinkClicked to subscribers before the stored callback runs.
            base.OnLinkClicked(e);

            // Links whose data is not an Action only raise the event.
            if (e.Link.LinkData is not Action callback)
            {
                return;
            }

            callback.Invoke();
        }
        catch (Exception ex)
        {
            // Exceptions from the handlers or the callback are logged and not rethrown.
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnLinkClicked");
        }
    }


    private void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        SetColours();
    }

    /// <summary>
    /// This runs from the constructor and on each theme change. It writes every colour to both the
    /// base property and its mirror field, and it resets LinkBehavior to HoverUnderline.
    /// </summary>
    private void SetColours()
    {
        base.LinkColor = ThemeColors.LBL_LinkText;
        _linkColor = ThemeColors.LBL_LinkText;
        DisabledLinkColor = ThemeColors.LBL_DisableLinkText;
        _disabledLinkColor = ThemeColors.LBL_DisableLinkText;
        base.VisitedLinkColor = ThemeColors.LBL_LinkVisitedColor;
        _visitedLinkColor = ThemeColors.LBL_LinkVisitedColor;
        base.ActiveLinkColor = ThemeColors.LBL_ActiveLinkColor;
        _activeLinkColor = ThemeColors.LBL_ActiveLinkColor;
        LinkBehavior = LinkBehavior.HoverUnderline;
    }
}
