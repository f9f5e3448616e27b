/*
 * Shows a column of button-style radio buttons, one per exchange plus Overview and Other, and for
 * the checked one fills a heading, an optional rich-text message and an instrument drop-down
 * picker. The constructor maps each radio button to a LeverageMarginHelper_Ext in _helpers;
 * CheckedChanged looks the helper up and passes it to SetExchangeView, which loads the message
 * file, filters accounts by exchange, then fetches instruments asynchronously and marks
 * favourites. A mouse hook listener runs only while the picker is visible and hides it when a
 * click lands outside both the picker and its toggle button. Theme changes re-apply colours
 * through SetThemeColors.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using static Sandwich.Theming.ThemeColors;
using RadioButton = System.Windows.Forms.RadioButton;

namespace Sandwich.PortfolioManager.Forms
{
	public partial class frmLeverageMarginMode : Form
	{
		#region constructor

		public frmLeverageMarginMode()
		{
			// This must come first: the helpers below take the radio button fields it creates, and
			// before it runs those fields are null, which Dictionary.Add rejects as keys.
			InitializeComponent();

			// GetHelper(ExchangeName) uses SingleOrDefault, so two entries with the same exchange
			// would make that lookup throw.
			_helpers.Add(rbtnBinance, new LeverageMarginHelper_Ext(rbtnBinance, ExchangeName.Binance));
			_helpers.Add(rbtnBitMEX, new LeverageMarginHelper_Ext(rbtnBitMEX, ExchangeName.BitMEX));
			_helpers.Add(rbtnBybit, new LeverageMarginHelper_Ext(rbtnBybit, ExchangeName.Bybit));
			_helpers.Add(rbtnDeribit, new LeverageMarginHelper_Ext(rbtnDeribit, ExchangeName.Deribit));
			_helpers.Add(rbtnOKX, new LeverageMarginHelper_Ext(rbtnOKX, ExchangeName.OKX));
			_helpers.Add(rbtndYdX, new LeverageMarginHelper_Ext(rbtndYdX, ExchangeName.DyDx));
			_helpers.Add(rbtnOverview, new LeverageMarginHelper_Ext(rbtnOverview, ExchangeName.Overview));
			_helpers.Add(rbtnOther, new LeverageMarginHelper_Ext(rbtnOther, ExchangeName.Unknown));

			SetThemeColors();
			ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

			// With the form as parent, the form-relative point from GetBottomLeftLocationOfButton
			// can be used directly as the picker's Location.
			ucInstrumentSelection1.Parent = this;
			ucInstrumentSelection1.InstrumentSelectionChanged += UcInstrumentSelection1_InstrumentSelectionChanged;

			// The listener id taken next is what ucInstrumentSelection1_VisibleChanged starts and
			// stops, so this handler only reacts while the picker is shown.
			MouseHook.MouseAction += MouseHook_MouseAction;
			_mouseHookId = MouseHook.CreateListenerId();

		}

		#endregion

		private void MouseHook_MouseAction(object sender, EventArgs e)
		{
			try
			{
				// Clicks on the toggle button are skipped here so that btnSelectInstrument_Click
				// alone decides whether the picker opens or closes.
				if (!btnSelectInstrument.ClientRectangle.Contains(btnSelectInstrument.PointToClient(Cursor.Position)))
				{
					//user has clicked outside of the instrument selection button, so if the instru selection is visible we should close it now...
					if (ucInstrumentSelection1.Visible)
					{
						if (!ucInstrumentSelection1.ClientRectangle.Contains(ucInstrumentSelection1.PointToClient(Cursor.Position)))
						{
							//user has clicked outside of the instrument selection too, so close it now...
							pnlHeader.Focus();
							ucInstrumentSelection1.Hide();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		#region variables

		/// <summary>
		/// Filled only in the constructor, keyed by the designer's radio buttons.
		/// </summary>
		private Dictionary<RadioButton, LeverageMarginHelper_Ext> _helpers = new Dictionary<RadioButton, LeverageMarginHelper_Ext>();
		private Guid _mouseHookId;

		#endregion

		#region private functions

		private void SetThemeColors()
		{
			//form
			BackColor = ThemeColors.White;

			//header
			ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);

			//exchange
			pnlExchangeSelection.BackColor = ThemeColors.GraySmoke;
			pnlMain.BackColor = WhiteSmoke;

			pnlPositionsBorder.BackColor = FTR_SeparatorLineColor;
		}

		/// <summary>
		/// Gives null for an unmapped button instead of throwing; SetExchangeView treats null as
		/// nothing to do.
		/// </summary>
		private LeverageMarginHelper_Ext GetHelper(RadioButton rbtn)
		{
			if (!_helpers.ContainsKey(rbtn))
			{
				return null;
			}
			return _helpers[rbtn];
		}

		private LeverageMarginHelper_Ext GetHelper(ExchangeName exchange)
		{
			return _helpers.Values.SingleOrDefault(x => x.Exchange == exchange);
		}

		private async Task SetExchangeView(ExchangeName exchange)
		{
			LeverageMarginHelper_Ext helper = GetHelper(exchange);
			await SetExchangeView(helper);
		}
		private async Task SetExchangeView(LeverageMarginHelper_Ext helper)
		{
			if (helper == null)
			{
				return;
			}

			// Checking the button raises CheckedChanged, which calls back into this method with
			// the button now checked, so the view is built in one path whichever way it was
			// entered.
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
			// The message panel is hidden when there is no file or it holds no text.
			pnlBorderText.Visible = !string.IsNullOrEmpty(rtxtGeneralMessage.Text);

			List<SandwichManager_Account> accounts = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == helper.Exchange)?.ToList();

			ucInstrumentSelection1.SelectedAccounts = accounts;

			// With no account for this exchange the picker is emptied and no instruments are
			// fetched.
			if (accounts.Count == 0)
			{
				//no point next step
				ucInstrumentSelection1.Instruments = new List<SWInstrument_Display>();
				ucInstrumentSelection1.SelectedInstrument = null;
				return;
			}

			// The JSON round trip builds new SWInstrument_Display objects from the exchange's
			// instruments, so setting IsFavourite below changes only these copies.
			List<SWInstrument_Display> instruments = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(JsonConvert.SerializeObject((await SubWay.Instance.GetBob(helper.Exchange, ExchangeSite.prime, includeOptions: true)).GetSWInstruments().ToList()));

			// Another exchange may have been selected while the instruments were being fetched.
			if (!helper.RadioButton.Checked)
			{
				return;
			}

			List<FavouriteSymbol> favourites = UserSettings.Instance.TradeSettings.Favourites.ToList();
			instruments.ForEach(x =>
			{
				// A favourite must match on both exchange name and exchange symbol.
				x.IsFavourite = favourites.Exists(f => f.ExchangeName == x.ExchangeName && f.SymbolExchange == x.SymbolExchange);
			});
			ucInstrumentSelection1.Instruments = instruments;
			// The first instrument is preselected; with an empty list this is null.
			ucInstrumentSelection1.SelectedInstrument = instruments?.FirstOrDefault();
		}

		#endregion

		#region on..., events

		private async void frmLeverageMarginMode_Load(object sender, EventArgs e)
		{
			try
			{
				// rbtnOverview is already checked by the designer, so this builds the Overview
				// view straight away.
				await SetExchangeView(ExchangeName.Overview);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void ThemeColors_ThemeChanged(object sender, EventArgs e)
		{
			try
			{
				SetThemeColors();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void pnlExchangeSelection_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				// A one-pixel separator along the panel's right edge.
				e.Graphics.DrawLine(new Pen(FTR_SeparatorLineColor), new Point(pnlExchangeSelection.Width - 1, 0), new Point(pnlExchangeSelection.Width - 1, pnlExchangeSelection.Height));
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private async void rbtn_CheckChanged(object sender, EventArgs e)
		{
			try
			{
				RadioButton rbtn = (RadioButton)sender;
				// Unchecking the previous button also raises this event; only the newly checked
				// one drives the view.
				if (rbtn.Checked)
				{
					await SetExchangeView(GetHelper(rbtn));
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void rbtn_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				RadioButton rbtn = (RadioButton)sender;

				var graphics = e.Graphics;
				var rect = new Rectangle(0, 0, rbtn.Width, rbtn.Height);

				//bottom line
				Pen pen = new Pen(FTR_SeparatorLineColor);
				// The line is inset 10 pixels from each side.
				graphics.DrawLine(pen, new Point(rect.Left + 10, rect.Bottom - 1), new Point(rect.Right - 10, rect.Bottom - 1));

				//exchange image
				LeverageMarginHelper_Ext lmHelper = GetHelper(rbtn);
				if (lmHelper != null)
				{
					Image exchangeImg = ImageUtils.GetExchangeImage(lmHelper.Exchange);
					if (exchangeImg != null)
					{
						// The image is centred vertically: a 62-pixel button with a 32-pixel image
						// puts its top at 15.
						Rectangle imgRect = new Rectangle(rect.Left + 10, (rect.Height - exchangeImg.Height) / 2, exchangeImg.Width, exchangeImg.Height);
						graphics.DrawImage(exchangeImg, imgRect);
					}
				}

				if (!rbtn.Checked)
				{
					return;
				}

				//paint gold rect to the left
				var goldRect = new Rectangle(rect.X, rect.Y + 8, 4, rbtn.Height - 16);
				// The bar is 4 pixels wide and inset 8 at top and bottom, so a 62-pixel button
				// gets a 46-pixel bar.
				graphics.FillRectangle(new SolidBrush(SWGold), goldRect);

			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private async void button1_Click(object sender, EventArgs e)
		{
			try
			{
				await SetExchangeView(ExchangeName.BitMEX);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void UcPositions1_NumberOfPositionsChanged(object sender, EventArgs e)
		{
		}

		private void rtxtGeneralMessage_ContentsResized(object sender, ContentsResizedEventArgs e)
		{
			try
			{
				// The 2 covers pnlBorderText's 1-pixel padding above and below; its MaximumSize
				// caps the height at 350.
				pnlBorderText.Height = e.NewRectangle.Height + 2;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private async void btnAdjustLeverage_Click(object sender, EventArgs e)
		{

		}

		private void btnSelectInstrument_Click(object sender, EventArgs e)
		{
			try
			{
				if (ucInstrumentSelection1.Visible)
				{
					ucInstrumentSelection1.Hide();
				}
				else
				{
					var forgot = GetBottomLeftLocationOfButton((Button)sender);
					ucInstrumentSelection1.Location = forgot;
					ucInstrumentSelection1.Show();
					ucInstrumentSelection1.BringToFront();
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// Adds the button's Location to that of each ancestor up to but not including the form,
		/// then adds the button's height. With the designer's layout: (0,0) in panel1 (0,20) in
		/// pnlInstrumentsSpacer (20,454) in pnlMain (226,68) gives (246,542), then 542+35 gives
		/// (246,577). The button must sit somewhere inside this form.
		/// </summary>
		private Point GetBottomLeftLocationOfButton(Button btn)
		{
			var location = new Point(btn.Location.X, btn.Location.Y);

			var parent = btn.Parent;
			do
			{
				location.X = location.X + parent.Location.X;
				location.Y = location.Y + parent.Location.Y;

				parent = parent.Parent;
			} while (parent != this);

			location.Y = location.Y + btn.Height;
			return location;
		}

		private void ucInstrumentSelection1_VisibleChanged(object sender, EventArgs e)
		{
			try
			{
				// The hook runs only while the picker is open, and the toggle button swaps to its
				// second colour pair to show the open state.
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
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void btnSelectInstrument_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				var graphics = e.Graphics;
				var rect = new Rectangle(0, 0, btnSelectInstrument.Width, btnSelectInstrument.Height);

				// The arrow shows whether the picker is open and is drawn in a 20-pixel strip at
				// the button's right edge, in the current fore colour.
				string text = ucInstrumentSelection1.Visible ? "▲" : "▼";
				Color c = btnSelectInstrument.ForeColor;

				int width = 20;
				var textRect = new Rectangle(rect.X + rect.Width - width, 0, width, rect.Height);

				TextRenderer.DrawText(graphics, text, btnSelectInstrument.Font, textRect, c, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void UcInstrumentSelection1_InstrumentSelectionChanged(object sender, EventArgs e)
		{
			try
			{
				// Hiding the picker raises VisibleChanged, which stops the mouse hook and restores
				// the button colours before the button shows the chosen symbol.
				pnlHeader.Focus();
				((Control)sender).Hide();
				btnSelectInstrument.Text = ((SWInstrument)ucInstrumentSelection1.SelectedInstrument).SymbolExchange;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}
		#endregion

	}
}
