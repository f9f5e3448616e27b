/*
 * Turns a WinForms Button into an owner-drawn drop-down selector. The button shows a title, a
 * smaller subtitle, an image and an arrow, and clicking it opens a ContextMenuStrip that hosts the
 * supplied control. The constructor wires the button's Paint and Click events, the strip's Opened
 * and VisibleChanged events and the theme-change event, then sizes the strip around the hosted
 * control. Callers pick an account, exchange or instrument through the Select methods, which set
 * the text and image and then resize the button to fit. StyleOption chooses the fonts, colours and
 * paint layout, while the strip's visibility drives the button colours, the arrow direction and
 * the border.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class CustomDropDownHelper
    {
        /// <summary>
        /// Last values passed to the Select methods. The exchange also serves as the fallback
        /// button image when no instrument is selected.
        /// </summary>
        ExchangeName _selectedExchange;
        SandwichManager_Account _selectedAccount;
        SWInstrument_Display _selectedInstrument;


        /// <summary>
        /// Set by SetButtonColors when the strip closes while the cursor is over the button. A
        /// click on the button first closes the strip, so the following Click only clears this flag
        /// instead of reopening the strip.
        /// </summary>
        bool _wasOpen = false;
        /// <summary>
        /// Drawn by OpenButton_Paint and measured by ResizeButton. Both stay empty until a Select
        /// method runs.
        /// </summary>
        string _text = "";
        string _subText = "";
        /// <summary>
        /// These defaults match StyleOptionOne and are replaced by SetFonts whenever StyleOption is
        /// assigned.
        /// </summary>
        Font _textFont = new Font("Segoe UI", 10f, FontStyle.Bold);
        Font _subTextFont = new Font("Segoe UI", 8f);
        ContextMenuStrip _cms = new ContextMenuStrip();

        /// <summary>
        /// Set this before calling a Select method, because ResizeButton measures with the current
        /// fonts and SelectNewInstrument branches on the style.
        /// </summary>
        public ThemeStyleOption StyleOption
        {
            get => _styleOption;
            set
            {
                _styleOption = value;
                SetButtonColors();
                SetFonts();
            }
        }

        ThemeStyleOption _styleOption;
        /// <summary>
        /// StyleOptionTwo uses a 9pt regular title. Every other style uses a 10pt bold title, and
        /// all styles use an 8pt subtitle.
        /// </summary>
        void SetFonts()
        {
            switch (_styleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    _textFont = new Font("Segoe UI", 10f, FontStyle.Bold);
                    _subTextFont = new Font("Segoe UI", 8f);
                    break;
                case ThemeStyleOption.StyleOptionTwo:
                    _textFont = new Font("Segoe UI", 9f);
                    _subTextFont = new Font("Segoe UI", 8f);
                    break;
                case ThemeStyleOption.StyleOptionFive:
                default:
                    _textFont = new Font("Segoe UI", 10f, FontStyle.Bold);
                    _subTextFont = new Font("Segoe UI", 8f);
                    break;
            }
        }
        /// <summary>
        /// Keeps the hosted control at its own size: the host item matches it exactly, and the
        /// strip is 10 px larger in each dimension. AutoSize is off so these fixed sizes are not
        /// recalculated.
        /// </summary>
        public CustomDropDownHelper(Button openBtn, Control dropDown)
        {
            OpenButton = openBtn;
            OpenButton.Paint += OpenButton_Paint;
            OpenButton.Click += OpenButton_Click;


            DropDownControl = dropDown;
            _cms.VisibleChanged += CMS_VisibleChanged;
            _cms.Opened += _cms_Opened;

            // Gives the account selector the 175 px floor that SetDropDownWidth enforces.
            if (DropDownControl is ucAccountSelection)
                DropDownControl.MinimumSize = new Size(175, 0);

            // The strip is always themed with StyleOptionOne, whatever StyleOption is set to
            // later.
            ThemeCMS.ApplyToolstripTheme(_cms, ThemeStyleOption.StyleOptionOne);

            ToolStripControlHost hostItemHandle = new ToolStripControlHost(DropDownControl);
            hostItemHandle.Padding = new Padding(0);
            hostItemHandle.Margin = new Padding(0);

            _cms.ShowCheckMargin = false;
            _cms.ShowImageMargin = false;
            _cms.Padding = new Padding(0);
            _cms.Margin = new Padding(0);
            _cms.AutoSize = false;
            hostItemHandle.AutoSize = false;
            hostItemHandle.Height = DropDownControl.Height;
            hostItemHandle.Width = DropDownControl.Width;
            _cms.Height = hostItemHandle.Height + 10;
            _cms.Width = hostItemHandle.Width + 10;
            _cms.Items.Add(hostItemHandle);
            SetDropDownWidth(OpenButton);

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Removes the theme handler when the button is disposed, so the theme event no longer
            // holds a reference to this helper.
            OpenButton.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Puts focus in the instrument selector's search box as soon as the strip opens, so typing
        /// filters right away. Other hosted controls are left unchanged.
        /// </summary>
        private void _cms_Opened(object sender, EventArgs e)
        {
            try
            {
                if (DropDownControl is ucInstrumentSelection ins == false)
                    return;

                ins.SearchBox.Focus();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, "_cms_Opened"); }
        }

        public bool IsInstrumentSelection => DropDownControl is ucInstrumentSelection;
        public Button OpenButton { get; private set; }
        public bool OpenButtonEnabled { get; set; }
        public Control DropDownControl { get; private set; }
        /// <summary>
        /// On show, the height is recomputed from the hosted control's current height and the width
        /// from the button. The strip then opens directly under the button's bottom-left corner, in
        /// screen coordinates. Invalidate redraws the arrow and border for the new state.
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
                _wasOpen = false;
            }
            OpenButton.Invalidate();
        }

        /// <summary>
        /// An account takes precedence and supplies both the exchange and the title. With a null
        /// account and a usable exchange, the title becomes "SELECT ACCOUNT" and the subtitle is
        /// the exchange name in upper case. NONE or USERS_ALL without an account throws.
        /// </summary>
        public void SelectNewAccountOrExchange(SandwichManager_Account account, ExchangeName exchangeName)
        {
            if (account != null)
            {
                _selectedAccount = account;
                _selectedExchange = account.ExchangeName;
                _text = _selectedAccount.AccountName;
            }
            else if (exchangeName != ExchangeName.NONE && exchangeName != ExchangeName.USERS_ALL)
            {
                _selectedAccount = null;
                _selectedExchange = exchangeName;
                _text = "SELECT ACCOUNT";
            }
            else
                throw new Exception($"DMA Header Account Selection... Account and Exchange can't both be empty");

            _subText = _selectedExchange.ToString().ToUpper();
            OpenButton.Image = ImageUtils.GetExchangeImage(_selectedExchange);
            ResizeButton(OpenButton);


        }

        /// <summary>
        /// A null instrument shows a placeholder. In StyleOptionTwo, the subtitle reads
        /// "loading..." and the title is empty. Otherwise, the subtitle reads "INSTRUMENTS" and the
        /// title "loading...". StyleOptionTwo also uses a 16 px coin image instead of 24 px.
        /// </summary>
        public void SelectNewInstrument(SWInstrument_Display instrument)
        {
            _selectedInstrument = instrument;
            int imgSize = 24;
            if (StyleOption == ThemeStyleOption.StyleOptionTwo)
            {
                _subText = instrument == null ? "loading..." : instrument.InstrumentKind.ToString();
                _text = instrument == null ? "" : instrument.SymbolExchange.ToUpper();
                imgSize = 16;
            }
            else
            {
                _subText = (instrument == null) ? "INSTRUMENTS" : InstrumentKindSW_NiceText(instrument.InstrumentKindSW);
                _text = (instrument == null) ? "loading..." : instrument.SymbolExchange.ToUpper();
                imgSize = 24;
            }
            SetInstrumentButtonImage(imgSize);
            ResizeButton(OpenButton);
        }

        /// <summary>
        /// Width is the wider of the two texts plus 82, capped at 250. For example, a 120 px title
        /// and a 90 px subtitle give 202, while a 200 px title gives 282, which is capped to 250.
        /// Refresh repaints immediately with the new size.
        /// </summary>
        void ResizeButton(Control ctrl)
        {
            var title_W = TextRenderer.MeasureText(_text, _textFont).Width;
            var sub_W = TextRenderer.MeasureText(_subText, _subTextFont).Width;
            var textWidth = Math.Max(title_W, sub_W);
            ctrl.Width = Math.Min(250, textWidth + 42 + 40);
            ctrl.Refresh();
        }
        /// <summary>
        /// Only the account selector is resized here. The strip is at least the minimum width plus
        /// 10. With the 175 minimum and a 150 px button, 175 ≥ 140, so the strip is 185 and the
        /// control 175. With a 250 px button, the strip is 250 and the control 240.
        /// </summary>
        void SetDropDownWidth(Control ctrl)
        {
            if (DropDownControl is ucAccountSelection ac)
            {
                if (ac.MinimumSize.Width >= ctrl.Width - 10)
                {
                    _cms.Width = ac.MinimumSize.Width + 10;
                    DropDownControl.Width = ac.MinimumSize.Width;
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
            switch (StyleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    return ThemeColors.Empty;
                case ThemeStyleOption.StyleOptionTwo:
                    return ThemeColors.OB_RowColor2;
                case ThemeStyleOption.StyleOptionFive:
                default:
                    return ThemeColors.Empty;
            }
        }
        /// <summary>
        /// Depends only on whether the strip is open: grey while closed, the menu text colour while
        /// open.
        /// </summary>
        Color GetMainTextForeColor()
        {
            var so = StyleOption;
            if (!_cms.Visible)
                return ThemeColors.PlainTextGray;
            else
                return ThemeColors.CMS_ForeColor;
        }
        /// <summary>
        /// StyleOptionTwo uses a fixed mid-grey whether the strip is open or not.
        /// </summary>
        Color GetSubTextForeColor()
        {

            switch (StyleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    if (!_cms.Visible)
                        return ThemeColors.LBL_DMAPlainText;
                    else
                        return ThemeColors.Silver;
                case ThemeStyleOption.StyleOptionTwo:
                    return Color.FromArgb(160, 160, 160);
                case ThemeStyleOption.StyleOptionFive:
                default:
                    if (!_cms.Visible)
                        return ThemeColors.LBL_DMAPlainText;
                    else
                        return ThemeColors.Silver;
            }
        }
        /// <summary>
        /// While the strip is open, the button takes the strip's background so the two look joined.
        /// When it closes, the normal colours return and _wasOpen records whether the cursor is
        /// over the button.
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
                _wasOpen = OpenButton.ClientRectangle.Contains(OpenButton.PointToClient(Cursor.Position));
            }

            OpenButton.Invalidate();
        }


        /// <summary>
        /// Image precedence is the coin image of the instrument's base currency, then the exchange
        /// image, then no image.
        /// </summary>
        void SetInstrumentButtonImage(int size)
        {
            if (_selectedInstrument != null)
                OpenButton.Image = ImageUtils.GetCoinImage(_selectedInstrument.BaseCurrency, size, size);
            else
            {
                if (_selectedExchange != ExchangeName.NONE && _selectedExchange != ExchangeName.USERS_ALL)
                {
                    OpenButton.Image = ImageUtils.GetExchangeImage(_selectedExchange);
                }
                else
                {
                    OpenButton.Image = null;
                }
            }

        }

        #region Control Event Handlers
        /// <summary>
        /// Runs on both show and hide, keeping the button colours and _wasOpen in step with the
        /// strip.
        /// </summary>
        private void CMS_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                SetButtonColors();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, "CMS_VisibleChanged"); }

        }
        /// <summary>
        /// Turns the four perpetual and future kinds into spaced labels. All other kinds go through
        /// the default branch.
        /// </summary>
        string InstrumentKindSW_NiceText(InstrumentKindSW kind)
        {
            switch (kind)
            {
                case InstrumentKindSW.CoinPerpetual:
                    return "COIN PERPETUAL";
                case InstrumentKindSW.CoinFuture:
                    return "COIN FUTURE";
                case InstrumentKindSW.UsdtPerpetual:
                    return "USD\u24C8 PERPETUAL";
                case InstrumentKindSW.UsdtFuture:
                    return "USD\u24C8 FUTURE";


                case InstrumentKindSW.Spot:
                case InstrumentKindSW.Option:
                case InstrumentKindSW.Unknown:
                default:
                    return _selectedInstrument.InstrumentKindSW.ToString().ToUpper();

            }
        }

        /// <summary>
        /// Swallows the click that follows closing the strip by clicking the button, so the strip
        /// does not immediately reopen.
        /// </summary>
        private void OpenButton_Click(object sender, EventArgs e)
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
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, "OpenButton_Click"); }
        }

        /// <summary>
        /// Colours are read fresh on every paint, so a theme change needs only an Invalidate.
        /// </summary>
        private void OpenButton_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics graph = e.Graphics;
                Color mainText = GetMainTextForeColor();
                Color subText = GetSubTextForeColor();
                var borderColor = ThemeColors.CMS_MenuBorder;

                Rectangle r = new Rectangle(0, 0, OpenButton.Width, OpenButton.Height);

                // Draws the title and subtitle side by side on one vertically centred line,
                // starting 24 px in.
                if (_styleOption == ThemeStyleOption.StyleOptionTwo)
                {
                    var imgSize = 24;
                    var startWidth = r.Left + imgSize + TextRenderer.MeasureText(_text, _textFont).Width;
                    var r3 = new Rectangle(r.Left + imgSize, r.Top, startWidth, r.Height);
                    TextRenderer.DrawText(e.Graphics, _text, _textFont, r3, mainText, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

                    var startSnd = TextRenderer.MeasureText(_subText, _subTextFont).Width;
                    r3 = new Rectangle(startWidth, r.Top, startWidth + startSnd, r.Height);
                    TextRenderer.DrawText(e.Graphics, _subText, _subTextFont, r3, subText, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                }
                else
                {
                    // Draws the subtitle in the top half, aligned to its bottom, and the title in
                    // the bottom half. Both start 42 px in, the same offset ResizeButton allows
                    // for.
                    var rect1 = new Rectangle(r.X + 42, r.Y, r.Width + 42, r.Height / 2);
                    TextRenderer.DrawText(e.Graphics, _subText, _subTextFont, rect1, subText, TextFormatFlags.Bottom);

                    var rect2 = new Rectangle(r.X + 42, rect1.Bottom, r.Width - 62, r.Height / 2);
                    TextRenderer.DrawText(e.Graphics, _text, _textFont, rect2, mainText, TextFormatFlags.EndEllipsis);
                }



                // The arrow is drawn only on an enabled button, 20 px from the right edge,
                // pointing up while the strip is open.
                if (OpenButton.Enabled)
                {
                    string arrow = _cms.Visible ? "▲" : "▼";
                    Rectangle arrowR = new Rectangle(r.Width - 20, (r.Height / 2) - 8, 12, 15);
                    TextRenderer.DrawText(e.Graphics, arrow, _textFont, arrowR, mainText, TextFormatFlags.HorizontalCenter | TextFormatFlags.Right);
                }


                // The border is drawn only while the strip is open. It covers the left, top and
                // right sides and leaves the bottom open so the button merges with the strip
                // below. Right minus 1 keeps the right line inside the client area, because
                // Rectangle.Right is exclusive.
                if (!_cms.Visible) return;

                Point[] border = new Point[]
                {
				new Point(r.Left, r.Bottom),
				new Point(r.Left, r.Top),
				new Point(r.Right - 1, r.Top),
				new Point(r.Right - 1, r.Bottom)
                };
                graph.DrawLines(new Pen(borderColor), border);
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, "OpenButton_Paint"); }
        }

        #endregion Control Event Handlers

        /// <summary>
        /// Rethemes only the strip. The button picks up new colours in its next paint.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            ThemeCMS.ApplyToolstripTheme(_cms, ThemeStyleOption.StyleOptionOne);
            OpenButton.Invalidate();
        }
        /// <summary>
        /// Also removes the theme handler here, for the case where the button's Disposed event
        /// never ran.
        /// </summary>
        ~CustomDropDownHelper()
        {
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }
    }
}
