/*
 * Lets the user pick an exchange from a column of button-styled radio buttons, then shows that
 * exchange's heading, an optional rich-text message and a drop-down picker of its instruments.
 * Each radio button is paired with a helper in _helpers. Checking a button goes through
 * rbtn_CheckChanged to SetExchangeView, which loads the message file, filters the loaded exchanges
 * by name and fetches their instruments into the picker. The picker is a user control that sits on
 * the form and is shown below the Select Instrument button. While it is visible, a mouse hook
 * listener hides it when the cursor is outside both the picker and the button.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Security.Cryptography;
using LiveChartsCore.Themes;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmLeverageMarginMode : Form
    {
        /// <summary>
        /// Replaced in the constructor by MouseHook.CreateListenerId; the same id starts and stops
        /// the listener as the picker is shown and hidden.
        /// </summary>
        private Guid _mouseHookId = new Guid();
        /// <summary>
        /// Looked up by button for checking and painting, and searched by exchange in
        /// GetHelper(ExchangeName). That search uses SingleOrDefault, so each ExchangeName may be
        /// registered only once.
        /// </summary>
        Dictionary<RadioButton, LeverageMarginHelper_Ext> _helpers = new Dictionary<RadioButton, LeverageMarginHelper_Ext>();
        public frmLeverageMarginMode()
        {
            InitializeComponent();
            // Registration must follow InitializeComponent, because the radio buttons do not exist
            // before it runs.
            _helpers.Add(rbtnBinance, new LeverageMarginHelper_Ext(rbtnBinance, ExchangeName.Binance));
            _helpers.Add(rbtnBitMEX, new LeverageMarginHelper_Ext(rbtnBitMEX, ExchangeName.BitMEX));
            _helpers.Add(rbtnBybit, new LeverageMarginHelper_Ext(rbtnBybit, ExchangeName.Bybit));
            _helpers.Add(rbtnDeribit, new LeverageMarginHelper_Ext(rbtnDeribit, ExchangeName.Deribit));
            _helpers.Add(rbtnOKX, new LeverageMarginHelper_Ext(rbtnOKX, ExchangeName.OKX));
            _helpers.Add(rbtndYdX, new LeverageMarginHelper_Ext(rbtndYdX, ExchangeName.dYdX));
            _helpers.Add(rbtnOverview, new LeverageMarginHelper_Ext(rbtnOverview, ExchangeName.All));
            _helpers.Add(rbtnOther, new LeverageMarginHelper_Ext(rbtnOther, ExchangeName.None));
            SetThemeColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // The picker must be a direct child of the form, so that its Location is in the same
            // form coordinates that GetBottomLeftLocationOfButton computes.
            ucInstrumentSelection1.Parent = this;
            ucInstrumentSelection1.InstrumentSelectionChanged += UcInstrumentSelection1_InstrumentSelectionChanged;
            // The handler is attached here, but the listener only runs between MouseHook.Start and
            // MouseHook.Stop in ucInstrumentSelection1_VisibleChanged.
            MouseHook.MouseAction += MouseHook_MouseAction;
            _mouseHookId = MouseHook.CreateListenerId();

        }
        private async void MouseHook_MouseAction(object? sender, EventArgs e)
        {
            try
            {
                // Cursor positions over the button are ignored so that the button's own Click can
                // toggle the picker without the hook hiding it first.
                if (btnSelectInstrument.ClientRectangle.Contains(btnSelectInstrument.PointToClient(Cursor.Position)))
                    return;
                if (!ucInstrumentSelection1.Visible)
                    return;
                bool inPanel = ucInstrumentSelection1.ClientRectangle.Contains(ucInstrumentSelection1.PointToClient(Cursor.Position));
                if (inPanel)
                    return;
                // Focus is moved to the header before hiding, so it does not stay on a control
                // inside the hidden picker.
                pnlHeader.Focus();
                ucInstrumentSelection1.Hide();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        
        /// <summary>
        /// Called once at construction and again on every ThemeChanged event.
        /// </summary>
        private void SetThemeColors()
        {
            BackColor = ThemeColors.White;

            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);
            pnlExchangeSelection.BackColor = ThemeColors.GraySmoke;
            pnlMain.BackColor = ThemeColors.WhiteSmoke;
            pnlPositionsBorder.BackColor = ThemeColors.FTR_SeparatorLineColor;
        }
        private LeverageMarginHelper_Ext? GetHelper(RadioButton rbtn)
        {
            // Returns null for a radio button that was never registered.
            if (!_helpers.ContainsKey(rbtn))
                return null;
            return _helpers[rbtn];
        }
        private LeverageMarginHelper_Ext? GetHelper(ExchangeName exchange)
        {
            // Returns null when no helper has this exchange, and throws if more than one does.
            return _helpers.Values.SingleOrDefault(x => x.Exchange == exchange);
        }
        private async Task SetExchangeView(ExchangeName exchange)
        {
            var helper = GetHelper(exchange);
            await SetExchangeView(helper);
        }
        private async Task SetExchangeView(LeverageMarginHelper_Ext? helper)
        {
            if (helper == null)
                return;

            // An unchecked button is only checked here. That raises rbtn_CheckChanged, which calls
            // back in with the button now checked, so returning avoids loading the view twice. For
            // example, button1_Click with BitMEX checks rbtnBitMEX, and the second call does the
            // work.
            if (!helper.RadioButton.Checked)
            {
                helper.RadioButton.Checked = true;
                return;
            }
            lblExchangeName.Text = helper.HeadingText;

            if (File.Exists(helper.FilePath))
            {
                rtxtGeneralMessage.LoadFile(helper.FilePath);
            }
            else
            {
                rtxtGeneralMessage.Clear();
            }
            // The message panel is hidden when the file is missing or holds no text.
            pnlBorderText.Visible = !string.IsNullOrEmpty(rtxtGeneralMessage.Text);

            var subway = WinFormsServiceProvider.SubWay;
            var loadedExchanges = subway.GetLoadedSWExchanges();

            // Keeps only loaded accounts whose key exchange name equals the helper's. Overview
            // (All) and Other (None) match only accounts stored under those exact values.
            List<ISWExchange> exchanges = loadedExchanges.Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == helper.Exchange).ToList();

            ucInstrumentSelection1.SelectedAccounts = exchanges;
            // With no matching account, the picker is emptied and no instruments are fetched.
            if (exchanges.Count == 0)
            {
                ucInstrumentSelection1.Instruments = new List<SWInstrument_Display>();
                ucInstrumentSelection1.SelectedInstrument = null;
                return;
            }
            var iSettings = await subway.GetBob(helper.Exchange, ExchangeSite.Live, true);
            // Another exchange may have been selected while the instruments were being fetched.
            if (!helper.RadioButton.Checked)
                return;
            // Serializing the instruments and deserializing them as SWInstrument_Display builds
            // new display objects, which can then carry the IsFavourite flag.
            List<SWInstrument_Display> instruments = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(JsonConvert.SerializeObject(iSettings.GetSWInstruments().ToList()));
            var favourites = UserSettings.Instance.TradeSettings.Favourites.ToList();
            // An instrument counts as a favourite when both its exchange name and SymbolExchange
            // match a saved favourite.
            instruments.ForEach(x => x.IsFavourite = favourites.Exists(f => f.ExchangeName == x.ExchangeName && f.SymbolExchange == x.SymbolExchange));
            ucInstrumentSelection1.Instruments = instruments;
            // Preselects the first instrument, or null when the list is empty.
            ucInstrumentSelection1.SelectedInstrument = instruments.FirstOrDefault();
        }

        private async void frmLeverageMarginMode_Load(object sender, EventArgs e)
        {
            try
            {
                // rbtnOverview is already checked by the designer, so this call loads the view
                // directly without going through CheckedChanged.
                await SetExchangeView(ExchangeName.All);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        private async void pnlExchangeSelection_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var g = e.Graphics;
                // Draws a one-pixel vertical separator along the panel's rightmost column.
                g.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new Point(pnlExchangeSelection.Width - 1, 0), new Point(pnlExchangeSelection.Width - 1, pnlExchangeSelection.Height));
                
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        private async void rbtn_CheckChanged(object sender, EventArgs e)
        {
            try
            {
                RadioButton btn = (RadioButton)sender;
                // CheckedChanged also fires on the button being unchecked, so only the newly
                // checked button loads a view.
                if (!btn.Checked)
                    return;
                var helper = GetHelper(btn);
                await SetExchangeView(helper);
                
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        private async void rbtn_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                RadioButton rbtn = (RadioButton)sender;
                Graphics g = e.Graphics;

                var bounds = new Rectangle(0, 0, rbtn.Width, rbtn.Height);
                // Bottom separator line, inset 10 px at each end.
                g.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new Point(bounds.Left + 10, bounds.Bottom - 1), new Point(bounds.Right - 10, bounds.Bottom - 1));

                var helper = GetHelper(rbtn);
                if (helper != null)
                {
                    var img = ImageUtils.GetExchangeImage(helper.Exchange);
                    if (img != null)
                        g.DrawImage(img, new Rectangle(bounds.Left + 10, (bounds.Height - img.Height) / 2, img.Width, img.Height));

                }

                if (!rbtn.Checked)
                    return;
                // The selected marker is a 4 px bar inset 8 px at top and bottom. On a 62 px
                // button it starts at y = 8 and is 46 px tall.
                var theRect = new Rectangle(bounds.X, bounds.Y + 8, 4, rbtn.Height - 16);
                g.FillRectangle(new SolidBrush(ThemeColors.SWGold), theRect);

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        private async void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Goes through SetExchangeView, which checks rbtnBitMEX and lets its
                // CheckedChanged handler load the view.
                await SetExchangeView(ExchangeName.BitMEX);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }        }
        private async void UcPositions1_NumberOfPositionsChanged(object sender, EventArgs e)
        {
        }

        private async void rtxtGeneralMessage_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            try
            {
                // Set the height of your control to the new height of the text
                int newHeight = e.NewRectangle.Height + 2;
                pnlBorderText.Height = newHeight;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private async void btnAdjustLeverage_Click(object sender, EventArgs e)
        {
        }
        private async void btnSelectInstrument_Click(object sender, EventArgs e)
        {
            try
            {
                // The button toggles the picker: a second click hides it.
                if (ucInstrumentSelection1.Visible)
                {
                    ucInstrumentSelection1.Hide();
                    return;
                }
                var location = GetBottomLeftLocationOfButton((Button)sender);
                ucInstrumentSelection1.Location = location;
                ucInstrumentSelection1.Show();
                // BringToFront keeps the picker above the main panels, which share the same parent
                // form.
                ucInstrumentSelection1.BringToFront();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        private Point GetBottomLeftLocationOfButton(Button btn)
        {
            // Starts at the button's top-left corner relative to its parent; the button's height
            // is added after the loop.
            Point location = new Point(btn.Location.X, btn.Location.Y); // bottom left btn location
            Control parent = btn.Parent;

            // translate location to be relative to this form (since my panel has this form as parent)
            do
            {
                location.X += parent.Location.X;
                location.Y += parent.Location.Y;
                parent = parent.Parent;
            }
            while (parent != this);

            location.Y += btn.Height;
            return location;
        }

        private async void ucInstrumentSelection1_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // The mouse listener runs only while the picker is visible, and the button's
                // colours mark the open state.
                if (ucInstrumentSelection1.Visible)
                {
                    MouseHook.Start(_mouseHookId);
                    btnSelectInstrument.BackColor = ThemeColors.BTN_BackColor2;
                    btnSelectInstrument.ForeColor = ThemeColors.BTN_ForeColor2;
                }
                else
                {
                    btnSelectInstrument.BackColor = ThemeColors.BTN_BackColor1;
                    btnSelectInstrument.ForeColor = ThemeColors.BTN_ForeColor1;
                    MouseHook.Stop(_mouseHookId);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private async void btnSelectInstrument_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;

                var bounds = new Rectangle(0, 0, btnSelectInstrument.Width, btnSelectInstrument.Height);

                // Up arrow while the picker is open, down arrow while it is closed.
                string symbol = ucInstrumentSelection1.Visible ? "▲" : "▼";

                Color color = btnSelectInstrument.ForeColor;
                var arrowWidth = 20;
                // The arrow gets the rightmost 20 px of the button, in the button's current text
                // colour.
                var arrowRect = new Rectangle(bounds.X + bounds.Width - arrowWidth, 0, arrowWidth, bounds.Height);

                TextRenderer.DrawText(
                    g,
                    symbol,
                    btnSelectInstrument.Font,
                    arrowRect,
                    color,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter
                );

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        private async void UcInstrumentSelection1_InstrumentSelectionChanged(object? sender, EventArgs e)
        {
            try
            {
                pnlHeader.Focus();
                ((Control)sender).Hide();
                // The button caption shows the chosen instrument's SymbolExchange.
                btnSelectInstrument.Text = ucInstrumentSelection1.SelectedInstrument.SymbolExchange;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
    }
}
