/*
 * Collects one line of text from the user in a small dialog with a title, an input box and
 * Accept/Cancel buttons. The public properties pass straight through to the designer controls, so
 * the caller sets them before showing the form. Accept and the Enter key both go through
 * SetInputValue, which sets DialogResult to OK only when the box has text. Cancel and Escape set
 * DialogResult to Cancel, which closes the form when it was opened with ShowDialog.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using Sandwich.Theming;

#endregion

namespace Sandwich.SupportTools.Utilities;

public partial class frmInputBox : Form
{
    public string Title
    {
        get => this.lblTitle.Text;
        set => this.lblTitle.Text = value;
    }

    public string TextBoxIcon
    {
        get => this.ucTxtInputValue.Icon;
        set => this.ucTxtInputValue.Icon = value;
    }

    public bool ShowTextBoxIcon
    {
        get => this.ucTxtInputValue.ShowIcon;
        set => this.ucTxtInputValue.ShowIcon = value;
    }

    public string PlaceHolderText
    {
        get => this.ucTxtInputValue.PlaceHolderText;
        set => this.ucTxtInputValue.PlaceHolderText = value;
    }

    public string AcceptButtonText
    {
        get => this.ucFormFooter1.AcceptButtonText;
        set => this.ucFormFooter1.AcceptButtonText = value;
    }

    public string CancelButtonText
    {
        get => this.ucFormFooter1.CancelButtonText;
        set => this.ucFormFooter1.CancelButtonText = value;
    }

    /// <summary>
    /// Reads the text box live, so the caller reads it after an OK result; setting it beforehand
    /// prefills the box.
    /// </summary>
    public string Value
    {
        get => this.ucTxtInputValue.Text;
        set => this.ucTxtInputValue.Text = value;
    }

    public frmInputBox()
    {
        InitializeComponent();
        // Must come after InitializeComponent, since it overrides the white back colour set there.
        SetThemeColors();
    }

    private void SetThemeColors()
    {
        this.BackColor = ThemeColors.FRM_BackColor;
    }

    private void btnProceed_Click(object sender, EventArgs e)
    {
        try
        {
            SetInputValue();
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed; if no logger instance exists, the
            // null-conditional calls skip logging.
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "btnProceed_Click");
        }
    }

    private void frmInputBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        try
        {
            // This handler is wired to both the text box and the form.
            if (e.KeyChar == (char)Keys.Enter) SetInputValue();

            if (e.KeyChar == (char)Keys.Escape) this.DialogResult = DialogResult.Cancel;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "frmInputBox_KeyPress");
        }
    }

    private void SetInputValue()
    {
        // Empty text leaves DialogResult unchanged and keeps the dialog open with the box marked
        // as an error; text of only spaces is not empty and is accepted.
        if (string.IsNullOrEmpty(this.ucTxtInputValue.Text))
        {
            this.ucTxtInputValue.IsError = true;
            return;
        }

        this.DialogResult = DialogResult.OK;
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        try
        {
            this.DialogResult = DialogResult.Cancel;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "btnClose_Click");
        }
    }
}
