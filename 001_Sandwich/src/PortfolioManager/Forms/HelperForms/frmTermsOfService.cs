/*
 * Shows the agreement text, loaded from an RTF resource, in a read-only rich text box and returns
 * OK or Cancel through DialogResult. The "have read" check box starts disabled and is only enabled
 * once scrolling brings the last line into view; ticking it then turns the Agree button on, and
 * unticking turns it off again. Every public constructor chains to the private one, which loads
 * the text and applies the theme before any options are applied.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.HelperForms;

public partial class frmTermsOfService : Form
{
    private frmTermsOfService()
    {
        InitializeComponent();

        // The box is empty at this point, so setting SelectedRtf inserts the formatted agreement
        // as its whole content.
        richTextBox1.SelectedRtf = Properties.Resources.SANDWICH_END_USER_SERVICES_AGREEMENT;

        panel2.Dock = DockStyle.Fill;

        // Runs after InitializeComponent so the theme colours replace the designer colours,
        // including the greyed-out look of the Agree button.
        SetTheme();
    }

    public frmTermsOfService(bool frmAbout = false)
        : this()
    {
        // When true, the agreement is read-only: only the Cancel button stays visible.
        if (frmAbout)
        {
            btnAgree.Visible = false;
            cbTOS.Visible = false;
        }
    }

    /// <summary>
    ///     Create the form with the given title
    /// </summary>
    public frmTermsOfService(string title = "End User Services Agreement")
        : this() =>
        lblTitle.Text = title;

    /// <summary>
    /// Sets the title first through the title constructor, then shows or hides the billing control
    /// that shares the form's area.
    /// </summary>
    public frmTermsOfService(string title = "End User Services Agreement", bool showBillingUpdate = false)
        : this(title) => ucBillingInfo1.Visible = showBillingUpdate;

    /// <summary>
    ///     Set the theme colors for this form
    /// </summary>
    private void SetTheme()
    {
        BackColor = ThemeColors.FRM_BackColor;
        btnClose.BackColor = ThemeColors.BTN_BackColor1;
        btnClose.ForeColor = ThemeColors.BTN_ForeColor1;
        btnClose.FlatAppearance.BorderColor = ThemeColors.BTN_BorderColor1;
        EnableAgreeButton(false);
        richTextBox1.BackColor = ThemeColors.TXT_BackColor;
        richTextBox1.ForeColor = ThemeColors.TXT_ForeColor;
        panel3.BackColor = panel4.BackColor = ThemeColors.FTR_SeparatorLineColor;
        ucBillingInfo1.BackColor = ThemeColors.FRM_BackColor;
    }

    ///<summary>
    /// Set the Agree button to "glowing" or "shadowed" color,
    /// base on bool enable property.
    ///</summary>
    private void EnableAgreeButton(bool enable)
    {
        // Enabled and colour change together, so the button looks active only while it can be
        // clicked.
        if (enable)
        {
            btnAgree.FlatAppearance.BorderColor = ThemeColors.BTN_BorderColor2;
            btnAgree.BackColor = ThemeColors.BTN_BackColor2;
            btnAgree.ForeColor = ThemeColors.BTN_ForeColor2;
            btnAgree.Enabled = true;
        }
        else
        {
            btnAgree.FlatAppearance.BorderColor = ThemeColors.Silver;
            btnAgree.BackColor = ThemeColors.Silver;
            btnAgree.ForeColor = ThemeColors.DisabledGray;
            btnAgree.Enabled = false;
        }
    }

    private async void btnAgree_Click(object sender, EventArgs e)
    {
        try
        {
            // On a form shown with ShowDialog, assigning DialogResult closes it and returns OK to
            // the caller.
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            // A logging failure is swallowed so that an exception never escapes the async void
            // handler.
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "btnAgree_Click");
            }
            catch (Exception)
            {
            }
        }
    }

    private async void btnClose_Click(object sender, EventArgs e)
    {
        try
        {
            DialogResult = DialogResult.Cancel;
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "btnClose_Click");
            }
            catch (Exception)
            {
            }
        }
    }

    private async void richTextBox1_VScroll(object sender, EventArgs e)
    {
        try
        {
            // The character at the bottom-right corner is the last visible one. For example, with
            // 200 lines the last line index is 199, so the check box is enabled once the visible
            // bottom line reaches 199. Nothing here disables it again.
            var botRgtCorner = new Point(richTextBox1.Width, richTextBox1.Height);
            var chrIdx = richTextBox1.GetCharIndexFromPosition(botRgtCorner);
            var currentLine = richTextBox1.GetLineFromCharIndex(chrIdx);
            var txtLength = richTextBox1.Text.Length;
            var txtLinesCnt = richTextBox1.GetLineFromCharIndex(txtLength - 1);

            if (txtLinesCnt <= currentLine)
                cbTOS.Enabled = true;
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "richTextBox1_VScroll");
            }
            catch (Exception)
            {
            }
        }
    }

    private async void cbTOS_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            EnableAgreeButton(cbTOS.Checked);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "cbTOS_CheckedChanged");
            }
            catch (Exception)
            {
            }
        }
    }
}
