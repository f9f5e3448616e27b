/*
 * Shows the most recent trades for a selected instrument as a painted list with Price, Qty and
 * Time columns. Incoming trades go from OnRecentTrade into a double-action buffer, which is
 * created with two callbacks: EnqueueRecentTrades stores each trade in a concurrent queue capped
 * at 100, and DrawRecentTrades asks for a repaint on the UI thread. OnPaint takes a snapshot of
 * that queue and draws the newest trade at the top, using currency labels and decimal counts set
 * by SelectNewInstrument. Mouse handlers keep a pressed flag that changes the colour of the
 * hovered row. The two small classes at the top only hold values.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
	/// <summary>
	/// Only stores a radio button and the controls that go with it; it has no behaviour of its own.
	/// </summary>
	public class ProfSelectionHelper
	{
		public ProfSelectionHelper(RadioButton radioButton)
		{
			RadioButton = radioButton;
		}

		public RadioButton RadioButton { get; private set; }
		public string Name { get; set; }
		public Control RightControl { get; set; }
		public Control DataGrid { get; set; }
		public ucWidgetBox PoppedOutWidget { get; set; }
		public Control NoAccountPanel { get; set; }
	}

	public class InstrumentSelectedEventArgs : EventArgs
	{
		public SWInstrument? SelectedInstrument { get; private set; }
		public string SymbolExchange { get; private set; }
		public ExchangeName Exchange { get; private set; }
		public ExchangeInstrumentKind ExchangeInstrumentKind { get; private set; }

		/// <summary>
		/// Used when only the symbol, kind and exchange are known, so SelectedInstrument stays
		/// null.
		/// </summary>
		public InstrumentSelectedEventArgs(string symbolExchange, ExchangeInstrumentKind exchangeInstrumentKind, ExchangeName exchange)
		{
			SymbolExchange = symbolExchange;
			Exchange = exchange;
			ExchangeInstrumentKind = exchangeInstrumentKind;
		}

		/// <summary>
		/// Copies the identifying fields from the instrument, which is dereferenced and so must not
		/// be null.
		/// </summary>
		public InstrumentSelectedEventArgs(SWInstrument newInstrument)
		{
			SelectedInstrument = newInstrument;
			SymbolExchange = newInstrument.SymbolExchange;
			Exchange = newInstrument.ExchangeName;
			ExchangeInstrumentKind = newInstrument.ExchangeInstrumentKind;
		}
	}

	/// <summary>
	/// Responsible for handling the Recent Trades History in the Trade DMA form
	/// </summary>
	public class ucRecentTrades : UserControl, IDMASelection
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Written by the buffer callbacks and read by OnPaint, which may run on different threads,
		/// so a concurrent queue is used. It is kept in oldest-first order.
		/// </summary>
		private ConcurrentQueue<SWTrade> _tradeQueue = new();
		/// <summary>
		/// Created in the constructor and released in Dispose.
		/// </summary>
		private SWDoubleActionBuffer<SWTrade> _buffer;
		//Settings
		private int _numDecimalsQuantity = 2;
		/// <summary>
		/// Used as the precision in "N" format strings. It stays 2 until an instrument with a step
		/// size replaces it.
		/// </summary>
		private int _numDecimalsPrice = 2;
		/// <summary>
		/// When empty, the matching header shows no currency suffix.
		/// </summary>
		private string _quoteCurrency = "";
		private string _defaultExchangeCurrency = "";

		//Drawing
		private int _rowHeight = 24;   //Minimum height of rows
		private int _titleTextPadding = 6;  //The padding from the side of the book to the text in the title
		private int _textPadding = 12;  //The padding from the side of the book to the text
		private int _minColumnWidth = 60;  //The width of the column
		private Font _font = new Font("Segoe UI Semibold", 8.25f);
		private Font _titleFont = new Font("Segoe UI Semibold", 9f);
		/// <summary>
		/// Set on mouse down and cleared on mouse up or leave; while set, the hovered row uses the
		/// pressed colour.
		/// </summary>
		private bool _mouseDown;


		public ucRecentTrades()
		{
			InitializeComponent();
			this.DoubleBuffered = true;

			// Repaints the control so the new theme colours are used.
			ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

			//Initialise buffers
			_buffer = BufferManager.Instance.CreateDoubleActionBuffer(EnqueueRecentTrades, DrawRecentTrades, $"{nameof(ucRecentTrades)}Buffer");
		}

		private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
		{
			try
			{
				this.Invalidate();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// The currencies are reset before the null check, so a null instrument leaves plain
		/// headers. The decimal counts are not reset, so an instrument without step sizes keeps the
		/// previous values.
		/// </summary>
		public async Task SelectNewInstrument(Sandwich.Forms.SWInstrument_Display? instrument)
		{
			Clear();
			_quoteCurrency = "";
			_defaultExchangeCurrency = "";

			if (instrument is null) return;

			_quoteCurrency = instrument.QuoteCurrency;
			_defaultExchangeCurrency = instrument.DefaultQuantityCurrency;

			if (instrument.PriceStepSize.HasValue)
			{
				_numDecimalsPrice = NumberUtils.GetDecimals(instrument.PriceStepSize.Value);
			}

			if (instrument.QuantityStepSize.HasValue)
			{
				_numDecimalsQuantity = NumberUtils.GetDecimals(instrument.QuantityStepSize.Value);
			}
		}

		/// <summary>
		/// Does nothing; a change of account does not affect this list.
		/// </summary>
		public async Task SelectNewAccount(SandwichManager_Account? account, ExchangeName? exchangeName)
		{

		}

		public async Task OnRecentTrade(SWTrade? trade)
		{
			// Drops trades that arrive during or after disposal, as well as null trades.
			if (Disposing || IsDisposed) return;
			if (trade is null) return;

			await _buffer.Enqueue(trade);
		}

		/// <summary>
		/// Caps the queue by dropping the oldest entries. For example, the 101st trade makes the
		/// count 101, so one dequeue removes the oldest and 100 remain.
		/// </summary>
		private async Task EnqueueRecentTrades(SWTrade trade)
		{
			if (Disposing || IsDisposed) return;

			_tradeQueue.Enqueue(trade);
			while (_tradeQueue.Count > 100)
			{
				_tradeQueue.TryDequeue(out _);
			}
		}

		/// <summary>
		/// The trade argument is not used, because the repaint reads the whole queue. When called
		/// off the UI thread, the invalidate is marshalled with Invoke.
		/// </summary>
		private async Task DrawRecentTrades(SWTrade trade)
		{
			if (Disposing || IsDisposed) return;

			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					Invalidate();
				}));
			}
			else
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Empties the stored trades and repaints, leaving only the header and empty rows.
		/// </summary>
		public void Clear()
		{
			_tradeQueue?.Clear();

			Invalidate();
		}

		/// <summary>
		/// Splits a row into three columns of equal width, each at least _minColumnWidth. For
		/// example, width 300 gives three columns of 100. Width 150 gives 50, which is raised to
		/// 60, so the columns span 180 and run past the row.
		/// </summary>
		private Rectangle[] GetColumnRectangles(Rectangle row)
		{
			int columnWidth = Math.Max(row.Width / 3, _minColumnWidth);
			Rectangle rect1 = new Rectangle(row.Left, row.Top, columnWidth, row.Height);
			Rectangle rect2 = new Rectangle(rect1.Right, row.Top, columnWidth, row.Height);
			Rectangle rect3 = new Rectangle(rect2.Right, row.Top, columnWidth, row.Height);
			return new Rectangle[] { rect1, rect2, rect3 };
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint(e);

				var g = e.Graphics;

				// Calculate the rectangles for the three sections
				var bounds = new Rectangle(0, 0, Width - 1, Height - 1);
				Rectangle titleRec = new Rectangle(bounds.Left, bounds.Top, bounds.Width, _rowHeight);
				// The body starts one row height down, below the title bar.
				Rectangle rectangle = new Rectangle(bounds.Left, _rowHeight, bounds.Width, bounds.Height - titleRec.Height);
				Rectangle title1 = new Rectangle(titleRec.Left + _titleTextPadding, titleRec.Top, titleRec.Width - (_titleTextPadding * 2), titleRec.Height);
				// Rounding means a part row counts when it is at least about half a row. For
				// example, 500 / 24 = 20.83 gives 21 rows, and the last one is cut off.
				int numRows1 = (int)Math.Round((decimal)rectangle.Height / _rowHeight);

				//Draw the title panel
				g.FillRectangle(new SolidBrush(ThemeColors.OB_TitleBarColor), titleRec);
				// The header columns use the smaller title padding, so they line up differently
				// from the data rows, which use _textPadding.
				var titleColumnRectangles = GetColumnRectangles(title1);

				string headerText = "Price";
				if (!string.IsNullOrEmpty(_quoteCurrency)) headerText += $" ({_quoteCurrency})";
				TextRenderer.DrawText(g, headerText, _titleFont, titleColumnRectangles[0], ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.LeftAndRightPadding);

				headerText = "Qty";
				if (!string.IsNullOrEmpty(_defaultExchangeCurrency)) headerText += $" ({_defaultExchangeCurrency})";

				TextRenderer.DrawText(g, headerText, _titleFont, titleColumnRectangles[1], ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.LeftAndRightPadding);
				TextRenderer.DrawText(g, "Time", _titleFont, titleColumnRectangles[2], ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);

				// A snapshot, so painting works on a stable list while other threads enqueue.
				var trades = _tradeQueue.ToList();
				for (int i = 0; i < numRows1; i++)
				{
					var row = new Rectangle(rectangle.Left, rectangle.Top + (i * _rowHeight), rectangle.Width, _rowHeight);

					// Rows alternate colours, and the row under the cursor, in client coordinates,
					// is overridden with the hover or pressed colour.
					Color rowColor = i % 2 == 0 ? ThemeColors.OB_RowColor2 : ThemeColors.OB_RowColor1;
					if (row.Contains(PointToClient(Cursor.Position)))
					{
						rowColor = _mouseDown ? ThemeColors.OB_MouseDownColor : ThemeColors.OB_HoverBackColor;
					}
					g.FillRectangle(new SolidBrush(rowColor), row);

					// Counts back from the end so the newest trade is row 0. For example, with 3
					// trades, i = 0 reads index 2; at i = 3 the index is -1, which gives null and
					// leaves the row blank.
					var trade = trades.ElementAtOrDefault(trades.Count() - (i + 1));
					if (trade is not null)
					{
						//Draw Text
						var textRec = new Rectangle(row.Left + _textPadding, row.Top, row.Width - (_textPadding * 2), row.Height);
						var rowColumnRectangles = GetColumnRectangles(textRec);

						// Buy trades are green, and any other side is red.
						Color priceColor = trade.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
						TextRenderer.DrawText(g, trade.Price.ToString($"N{_numDecimalsPrice}"), _font, rowColumnRectangles[0], priceColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.LeftAndRightPadding);
						TextRenderer.DrawText(g, trade.Volume.ToString($"N{_numDecimalsQuantity}"), _font, rowColumnRectangles[1], ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.LeftAndRightPadding);
						// UTC is converted to local time and shown in the long time pattern.
						TextRenderer.DrawText(g, trade.DateTimeUTC.ToLocalTime().ToString("T"), _font, rowColumnRectangles[2], ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
					}
				}
			}
			catch (Exception ex)
			{
				// Painting errors are logged rather than thrown.
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			try
			{
				base.OnResize(e);
				this.Invalidate();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			try
			{
				base.OnMouseMove(e);
				// Repaints on every move so the hover highlight follows the cursor.
				this.Invalidate();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			try
			{
				base.OnMouseLeave(e);
				// Clears the pressed state so no row stays in the pressed colour after the cursor
				// leaves.
				_mouseDown = false;
				this.Invalidate();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				base.OnMouseDown(e);
				_mouseDown = true;
				this.Invalidate();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			try
			{
				base.OnMouseUp(e);
				_mouseDown = false;
				this.Invalidate();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// The buffer is released whether or not disposing is true.
			BufferManager.Instance.DisposeOfBuffer(_buffer);

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "ucRecentTrades";
			this.Size = new Size(256, 555);
			this.ResumeLayout(false);
		}

	}
}
