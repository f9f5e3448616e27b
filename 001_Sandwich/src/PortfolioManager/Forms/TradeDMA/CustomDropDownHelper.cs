/*
 * Turns a Button into a themed drop-down opener. The supplied control is hosted inside a
 * ContextMenuStrip, and that pop-up is shown under the button when the button is clicked. The
 * button face is owner-painted with a main line, a sub line and a coin or exchange image. The text
 * and image come from SelectNewAccountOrExchange or SelectNewInstrument, while fonts, back colour
 * and layout follow Purpose. When the pop-up opens or closes, the button is recoloured and its
 * arrow flips, and the _wasOpen flag stops the click that dismissed the pop-up from reopening it
 * at once.
 */
namespace Sandwich.PortfolioManager.Forms.TradeDMA;
using Newtonsoft.Json;

using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;

using MITEVEX.WebService.Models;

using System;
using System.Drawing;
using System.Windows.Forms;


public class CustomDropDownHelper
{
    #region -- Changing DropDown Purpose --

    /// <summary>
    /// Selection state that SetOpenButtonImage reads: a selected instrument wins over the exchange
    /// when choosing the image.
    /// </summary>
    ExchangeName _selectedExchange;
    ISWExchange? _selectedAccount;
    SWInstrument_Display? _selectedInstrument;

    /// <summary>
    /// Set true when the pop-up hides while the cursor is over the button, meaning that click
    /// closed it. OpenButton_Click consumes the flag instead of reopening, and ShowDropDown(false)
    /// clears it.
    /// </summary>
    bool _wasOpen = false;

    DropDownPurpose _purpose;
    /// <summary>
    /// Setting Purpose recolours the button and swaps fonts, but does not resize it; the width is
    /// only measured again on the next Select call.
    /// </summary>
    public DropDownPurpose Purpose
    {
        get => _purpose;
        set
        {
            _purpose = value;
            SetButtonColors();
            SetFonts();
        }
    }
    /// <summary>
    /// Picks the main/sub font pair for the current purpose; any unlisted purpose gets the same
    /// pair as DMA.
    /// </summary>
    void SetFonts()
    {
        switch (_purpose)
        {
            case DropDownPurpose.DMA:
                _textFont = new Font("Segoe UI", 10f, FontStyle.Bold);
                _subTextFont = new Font("Segoe UI Semibold", 8f);
                break;
            case DropDownPurpose.PriceCondition:
                _textFont = new Font("Segoe UI", 9f);
                _subTextFont = new Font("Segoe UI", 8f);
                break;
            case DropDownPurpose.DOM:
                _textFont = new Font("Segoe UI", 8f);
                _subTextFont = new Font("Segoe UI", 7f);
                break;
            default:
                _textFont = new Font("Segoe UI", 10f, FontStyle.Bold);
                _subTextFont = new Font("Segoe UI Semibold", 8f);
                break;
        }
    }

    #endregion

    /// <summary>
    /// In the DMA and DOM layouts _subText is the upper line and _text the lower one; in
    /// PriceCondition they sit side by side on one row.
    /// </summary>
    string _text = "";
    string _subText = "";
    Font _textFont = new Font("Segoe UI", 10f, FontStyle.Bold);
    Font _subTextFont = new Font("Segoe UI Semibold", 8f);
    
    ContextMenuStrip _cms = new ContextMenuStrip();

    /// <summary>
    /// Wires paint, click and disposal on the button, then wraps the control in a fixed-size
    /// tool-strip host inside the pop-up.
    /// </summary>
    public CustomDropDownHelper(Button openBtn, Control dropDown)
    {
        OpenButton = openBtn;
        OpenButton.Paint += OpenButton_Paint;
        OpenButton.Click += OpenButton_Click;
        // The pop-up and the control it hosts are not the owner's children, so they are disposed
        // with its button (left to their finalizers, they ran after Mono had closed its display).
        OpenButton.Disposed += (s, e) => _cms.Dispose();

        DropDownControl = dropDown;
        _cms.VisibleChanged += CMS_VisibleChanged;
        _cms.Opened += _cms_Opened;



        // Gives the account selector a minimum width of 175 px, which SetDropDownWidth treats as a
        // floor.
        if (DropDownControl is ucAccountSelection ucAs)
        {
            DropDownControl.MinimumSize = new Size(175, 0);
        }

        ThemeCMS.ApplyToolstripTheme(_cms, ThemeStyleOption.StyleOptionOne);
        var tcHost = new ToolStripControlHost(DropDownControl);
        tcHost.Padding = new Padding(0);
        tcHost.Margin = new Padding(0);
        _cms.ShowCheckMargin = false;
        _cms.ShowImageMargin = false;
        _cms.Padding = new Padding(0);
        _cms.Margin = new Padding(0);
        // AutoSize is off on both the menu and the host, so sizes come from the hosted control
        // plus a 10 px allowance. ShowDropDown takes the height again on each opening.
        _cms.AutoSize = false;
        tcHost.AutoSize = false;

        tcHost.Height = DropDownControl.Height;
        tcHost.Width = DropDownControl.Width;
        _cms.Height = tcHost.Height + 10;
        _cms.Width = tcHost.Width + 10;
        _cms.Items.Add(tcHost);

        // ThemeChanged is reached through the ThemeColors type, so the handler is removed on
        // button disposal; otherwise that event would keep this helper reachable.
        SetDropDownWidth(OpenButton);
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        OpenButton.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
    }

    /// <summary>
    /// Once the pop-up has opened, focus moves into the instrument selector's search box so that
    /// typing goes straight to search; other hosted controls are left alone.
    /// </summary>
    async void _cms_Opened(object? sender, EventArgs e)
    {
        try
        {
            if (DropDownControl is not ucInstrumentSelection ucInst)
                return;

            ucInst.SearchBox.Focus();


        }
        catch (Exception E)
        {
            // Errors from logging are swallowed, so this async void handler never rethrows on the
            // UI thread.
            try { await WinFormsServiceProvider.Logger.Error_UI(E, nameof(_cms_Opened)); } catch (Exception) { }

        }

    }

    public bool IsInstrumentSelection => DropDownControl is ucInstrumentSelection;

    public Button OpenButton { get; private set; }
    public bool OpenButtonEnabled { get; set; }

    public Control DropDownControl { get; private set; }

    /// <summary>
    /// Opens the pop-up at the button's bottom-left corner in screen coordinates. Either way the
    /// button is invalidated so the arrow and border are redrawn.
    /// </summary>
    public void ShowDropDown(bool show)
    {
        if (show)
        {
            _cms.Height = DropDownControl.Height + 10;
            SetDropDownWidth(OpenButton);
            _cms.Show(OpenButton.PointToScreen(new Point(0, OpenButton.Height)));
        }
        else
        {
            _cms.Hide();
            // Hiding raises VisibleChanged, which may set _wasOpen when the cursor is on the
            // button. This programmatic close clears it afterwards so the next click opens the
            // pop-up.
            _wasOpen = false;
        }
        OpenButton.Invalidate();
    }

    /// <summary>
    /// A non-null account wins, and its exchange comes from the account. For example, account null
    /// and exchange X gives the text "SELECT ACCOUNT" and the sub text "X". If both are empty, it
    /// throws.
    /// </summary>
    public void SelectNewAccountOrExchange(ISWExchange? account, ExchangeName exchangeName)
    {
        if (account != null)
        {
            _selectedAccount = account;
            _selectedExchange = account.SWExchangeInfo.KeyDTO.ExchangeName;

            _text = _selectedAccount.SWExchangeInfo.KeyDTO.AccountName;
        }
        else if (exchangeName != ExchangeName.None && exchangeName != ExchangeName.None)
        {
            _selectedAccount = null;
            _selectedExchange = exchangeName;

            _text = "SELECT ACCOUNT";
        }
        else
        {
            throw new Exception("DMA Header Account Selection... Account and Exchange can't both be empty");
        }

        // The sub text is always the exchange enum name in upper case.
        _subText = _selectedExchange.ToString().ToUpper();

        SetOpenButtonImage(16);
        ResizeButton(OpenButton);

    }
    /// <summary>
    /// A null instrument is allowed and shows placeholders. DMA shows "INSTRUMENTS" over
    /// "loading...", while PriceCondition and DOM show "loading..." with an empty main line. Any
    /// other purpose leaves the text unchanged and uses a 24 px image.
    /// </summary>
    public void SelectNewInstrument(SWInstrument_Display instrument)
    {

        _selectedInstrument = instrument;

        int imgSize = 24;
        if (Purpose == DropDownPurpose.DMA)
        {
            _subText = instrument == null ? "INSTRUMENTS" : instrument.DisplayInstrumentKind;
            _text = instrument == null ? "loading..." : instrument.SymbolExchange.ToUpper();
            imgSize = 24;

        }
        else if (Purpose == DropDownPurpose.PriceCondition)
        {
            _subText = instrument == null ? "loading..." : instrument.DisplayInstrumentKind;
            _text = instrument == null ? "" : instrument.SymbolExchange.ToUpper();
            imgSize = 16;

        }
        else if (Purpose == DropDownPurpose.DOM)
        {
            _subText = instrument == null ? "loading..." : instrument.DisplayInstrumentKind;
            _text = instrument == null ? "" : instrument.SymbolExchange.ToUpper();
            imgSize = 16;

        }


        SetOpenButtonImage(imgSize);
        ResizeButton(OpenButton);
    }

    /// <summary>
    /// Width is the wider of the two measured lines plus 82 px, capped at 250. For example, lines
    /// of 100 and 60 px give 182, and a 200 px line gives 250.
    /// </summary>
    void ResizeButton(Control ctrl)
    {
        int tx1 = TextRenderer.MeasureText(_text, _textFont).Width;
        int tx2 = TextRenderer.MeasureText(_subText, _subTextFont).Width;
        var tWidth = Math.Max(tx1, tx2);

        ctrl.Width = Math.Min(250, tWidth + 42 + 40);
        ctrl.Refresh();
    }
    /// <summary>
    /// Only the account selector is sized. For a 200 px button with a 175 px minimum, 175 &lt; 190,
    /// so the pop-up is 200 and the control 190. For a 150 px button, 175 &gt;= 140, so the pop-up
    /// is 185 and the control 175.
    /// </summary>
    void SetDropDownWidth(Control ctrl)
    {
        if (DropDownControl is ucAccountSelection ucAS)
        {
            if (ucAS.MinimumSize.Width >= ctrl.Width - 10)
            {
                _cms.Width = ucAS.MinimumSize.Width + 10;
                DropDownControl.Width = ucAS.MinimumSize.Width;
            }

            else
            {
                _cms.Width = ctrl.Width;
                DropDownControl.Width = _cms.Width - 10;
            }
        }
    }

    Color GetButtonBackColor()
    {
        switch (Purpose)
        {
            case DropDownPurpose.DMA:
                return ThemeColors.Empty;
            case DropDownPurpose.PriceCondition:
                return ThemeColors.OB_RowColor2;
            case DropDownPurpose.DOM:
                return ThemeColors.WB_BackColor;
            default:
                return ThemeColors.Empty;
        }
    }
    /// <summary>
    /// Main text is gray while the pop-up is closed and uses the menu foreground while it is open.
    /// </summary>
    Color GetMainTextForeColor()
    {
        if (!_cms.Visible)
        {
            return ThemeColors.PlainTextGray;
        }

        return ThemeColors.CMS_ForeColor;
    }
    Color GetSubTextForeColor()
    {
        return ThemeColors.LBL_DMASubText;
    }

    /// <summary>
    /// While the pop-up is open, the button takes the menu's background and border so the two look
    /// joined.
    /// </summary>
    void SetButtonColors()
    {
        if (_cms.Visible)
        {
            OpenButton.BackColor = ThemeColors.CMS_ToolStripDropDownBackground;
            OpenButton.FlatAppearance.BorderColor = ThemeColors.CMS_ToolStripDropDownBackground;
            OpenButton.FlatAppearance.MouseOverBackColor = ThemeColors.CMS_MenuItemSelected;
            OpenButton.FlatAppearance.MouseDownBackColor = ThemeColors.CMS_MenuItemSelected;
        }
        else
        {
            OpenButton.BackColor = GetButtonBackColor();
            ThemeColors.ShiftButtonHoverColors(OpenButton);
            // Records whether the cursor is on the button as the pop-up hides; OpenButton_Click
            // reads this.
            _wasOpen = OpenButton.ClientRectangle.Contains(OpenButton.PointToClient(System.Windows.Forms.Cursor.Position));
        }
        OpenButton.Invalidate();
    }

    /// <summary>
    /// Uses the instrument's base-currency coin if one is selected, otherwise the exchange image,
    /// otherwise no image.
    /// </summary>
    void SetOpenButtonImage(int size)
    {
        if (_selectedInstrument != null)
        {
            OpenButton.Image = ImageUtils.GetCoinImage(_selectedInstrument.BaseCurrency, size, size);
            return;
        }
        else if (_selectedExchange != ExchangeName.None && _selectedExchange != ExchangeName.None)
        {
            OpenButton.Image = ImageUtils.GetExchangeImage(_selectedExchange);
            return;
        }

        OpenButton.Image = null;

    }

    #region -- Events --
    /// <summary>
    /// Runs on both opening and closing of the pop-up.
    /// </summary>
    async void CMS_VisibleChanged(object? sender, EventArgs e)
    {
        try
        {
            SetButtonColors();

        }
        catch (Exception E)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(E, nameof(CMS_VisibleChanged)); } catch (Exception) { }

        }
    }
    /// <summary>
    /// Skips exactly one click after the pop-up was closed by clicking the button, so that click
    /// does not reopen it.
    /// </summary>
    async void OpenButton_Click(object? sender, EventArgs e)
    {
        try
        {
            if (_wasOpen)
            {
                _wasOpen = false;
                return;
            }

            ShowDropDown(true);


        }
        catch (Exception E)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(E, nameof(OpenButton_Click)); } catch (Exception) { }

        }

    }
    /// <summary>
    /// Draws the text according to Purpose, then the arrow, then the open-state border.
    /// </summary>
    async void OpenButton_Paint(object? sender, PaintEventArgs e)
    {
        try
        {
            Graphics graphics = e.Graphics;
            Color textForeColor = GetMainTextForeColor();
            Color subTextForeColor = GetSubTextForeColor();
            Color borderPenColor = ThemeColors.CMS_MenuBorder;

            var AreaRect = new Rectangle(0, 0, OpenButton.Width, OpenButton.Height);

            if (Purpose == DropDownPurpose.DMA)
            {
                // DMA puts the sub text in the top half and the main text in the bottom half, both
                // starting 42 px in. The main line loses a further 20 px on the right for the
                // arrow and is ellipsised.
                int round = 42;

                Rectangle subTextRectangle = new Rectangle(AreaRect.X + round, AreaRect.Y, AreaRect.Width + round, AreaRect.Height / 2);
                TextRenderer.DrawText(e.Graphics, _subText, _subTextFont, subTextRectangle, subTextForeColor, TextFormatFlags.Left | TextFormatFlags.Bottom);

                Rectangle mainTextRectangle = new Rectangle(AreaRect.X + round, subTextRectangle.Bottom, (AreaRect.Width - (round + 20)), AreaRect.Height / 2);
                TextRenderer.DrawText(e.Graphics, _text, _textFont, mainTextRectangle, textForeColor, TextFormatFlags.EndEllipsis);


            }
            else if (Purpose == DropDownPurpose.PriceCondition)
            {
                // PriceCondition draws on one vertically centred row: the main text starts 24 px
                // in and the sub text starts where the measured main text ends.
                int imgSize = 24;
                int x1 = AreaRect.Left + imgSize + TextRenderer.MeasureText(_text, _textFont).Width;
                Rectangle mainTextRectangle = new Rectangle(AreaRect.Left + imgSize, AreaRect.Top, x1, AreaRect.Height);
                TextRenderer.DrawText(e.Graphics, _text, _textFont, mainTextRectangle, textForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);


                int pxx = TextRenderer.MeasureText(_subText, _subTextFont).Width;
                mainTextRectangle = new Rectangle(x1, AreaRect.Top, (x1 + pxx), AreaRect.Height);
                TextRenderer.DrawText(e.Graphics, _subText, _subTextFont, mainTextRectangle, subTextForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            else if (Purpose == DropDownPurpose.DOM)
            {
                // DOM uses the same two-line layout as DMA with a 24 px left offset.
                int round = 24;
                Rectangle subTextRectangle = new Rectangle(AreaRect.X + round, AreaRect.Y, AreaRect.Width + round, AreaRect.Height / 2);
                TextRenderer.DrawText(e.Graphics, _subText, _subTextFont, subTextRectangle, subTextForeColor, TextFormatFlags.Left | TextFormatFlags.Bottom);

                Rectangle mainTextRectangle = new Rectangle(AreaRect.X + round, subTextRectangle.Bottom, AreaRect.Width - round, AreaRect.Height / 2);
                TextRenderer.DrawText(e.Graphics, _text, _textFont, mainTextRectangle, textForeColor, TextFormatFlags.EndEllipsis);
            }

            if (OpenButton.Enabled)
            {
                // The arrow is drawn only while the button is enabled: ▲ while the pop-up is open,
                // ▼ otherwise, in a 12×15 box 20 px from the right edge.
                string a = _cms.Visible ? "▲" : "▼";
                Rectangle mainTextRectangle = new Rectangle(AreaRect.Width - 20, (AreaRect.Height / 2) - 8, 12, 15);
                TextRenderer.DrawText(e.Graphics, a, _textFont, mainTextRectangle, textForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.Right);

            }




            // The border is drawn only while open, on the left, top and right sides; the bottom is
            // left open so the button merges into the pop-up below it.
            if (!_cms.Visible)
                return;

            Point[] bottomBorderPoints = new[]
            {
                new Point(AreaRect.Left, AreaRect.Bottom), //Bottom Left
                new Point(AreaRect.Left, AreaRect.Top), // Top Left
                new Point(AreaRect.Right - 1, AreaRect.Top) //Top Right
                , new Point(AreaRect.Right - 1, AreaRect.Bottom) // Bottom right
            };

            graphics.DrawLines(new Pen(borderPenColor), bottomBorderPoints);

        }
        catch (Exception E)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(E, nameof(OpenButton_Paint)); } catch (Exception) { }

        }
    }
    /// <summary>
    /// Re-themes the pop-up and repaints the button, since its colours are read from ThemeColors on
    /// each paint.
    /// </summary>
    void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        ThemeCMS.ApplyToolstripTheme(_cms, ThemeStyleOption.StyleOptionOne);
        OpenButton.Invalidate();
    }

    /// <summary>
    /// Removes the theme handler when the helper is finalized; the Disposed handler in the
    /// constructor does the same when the button is disposed.
    /// </summary>
    ~CustomDropDownHelper()
    {
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
    }
    #endregion

}
