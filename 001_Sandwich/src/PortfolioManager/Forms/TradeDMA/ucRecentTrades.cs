/*
 * Shows the latest trades for one instrument in a custom-painted control. Trades arrive through
 * OnRecentTrade, pass into a buffer obtained from the BufferManager, and come back through
 * EnqueueRecentTrades into a concurrent queue capped at 100 entries. A 200 ms timer, theme
 * changes, resizes and mouse events only invalidate the control. OnPaint then snapshots the queue
 * and draws a title bar plus one row per trade, with the newest at the top. SelectNewInstrument
 * clears the queue and resets the header currencies, decimal counts and buffer name for the new
 * instrument.
 */
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{

  public class ucRecentTrades : UserControl, IDMASelection
  {
    /// <summary>
    /// Created in the constructor and released in Dispose; SelectNewInstrument renames it for each
    /// instrument.
    /// </summary>
    SWBuffer<SWTradeDTO> _tradeBuffer = null;
    const string _tradeBufferNameBase = "ucRecentTrades";
    /// <summary>
    /// Written from the buffer callback and read by OnPaint, so a concurrent queue is used; the
    /// oldest trade sits at the head.
    /// </summary>
    ConcurrentQueue<SWTradeDTO> _tradeQueue = new ConcurrentQueue<SWTradeDTO>();
    /// <summary>
    /// Decimal places for volume and price text. They keep their last value when a newly selected
    /// instrument has no step size.
    /// </summary>
    int _numDecimalsQuantity = 2;
    int _numDecimalsPrice = 2;
    string _quoteCurrency = "";
    string _defaultExchangeCurrency = "";
    int _rowHeight = 24;
    int _titleTextPadding = 6;
    int _textPadding = 12;
    int _minColumnWidth = 60;
    Font _font = new Font("Segoe UI Semibold", 8.25f);
    Font _titleFont = new Font("Segoe UI Semibold", 8.25f);
    System.Windows.Forms.Timer _drawTradesTimer = null;
    /// <summary>
    /// Set on mouse down and cleared on mouse up or leave; OnPaint uses it to pick the pressed
    /// colour for the hovered row.
    /// </summary>
    bool _mouseDown = false;
    private IContainer components = null;
    public ucRecentTrades()
    {
      InitializeComponent();

      DoubleBuffered = true;
      
      _drawTradesTimer = new System.Windows.Forms.Timer();
      // Repaints at most five times a second, and trades themselves never invalidate, so a burst
      // of trades is drawn once per tick.
      _drawTradesTimer.Interval = 200;
      _drawTradesTimer.Tick += _drawTradesTimer_Tick;
      _drawTradesTimer.Start();

      

      ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

      // EnqueueRecentTrades is the buffer's callback, so trades reach the queue only through this
      // buffer.
      _tradeBuffer = WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<SWTradeDTO>(EnqueueRecentTrades, _tradeBufferNameBase, null);
    }

    private async void _drawTradesTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        // Skips invalidating once disposal has begun or while the control is hidden.
        if(IsDisposed || Disposing)
        {
          return;
        }

        if (!Visible)
        {
          return;
        }

        Invalidate();
      }
      catch(Exception ex)
      {
        // Logging failures are swallowed because an exception escaping an async void handler would
        // be rethrown on the UI synchronization context.
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch(Exception)
        {

        }
      }
    }

    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
      try
      {
        Invalidate();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch (Exception)
        {

        }
      }
    }

    public Task SelectNewInstrument(SWInstrument_Display instrument)
    {
      // Clears first so trades of the previous instrument are not drawn under the new headers; a
      // null instrument leaves the control empty with plain headers.
      Clear();

      _quoteCurrency = "";
      _defaultExchangeCurrency = "";

      if (instrument == null)
      {
        return Task.CompletedTask;
      }

      _quoteCurrency = instrument.QuoteCurrency;
      _defaultExchangeCurrency = instrument.GetDefaultQuantityCurrency();

      if (instrument.PriceStepSize.HasValue)
      {
        _numDecimalsPrice = NumberUtils.GetDecimals(instrument.PriceStepSize.Value);
      }

      if (instrument.QuantityStepSize.HasValue)
      {
        _numDecimalsQuantity = NumberUtils.GetDecimals(instrument.QuantityStepSize.Value);
      }

      // Takes the first six characters of the key id's string form followed by "...|", or nothing
      // when the id is empty. This gives a buffer name shaped like
      // ucRecentTrades|Exchange|abcdef...|Symbol, which differs per key prefix.
      var lastSix = instrument.ApiKeyUniqueId.IsNullOrEmpty() ? "" : $"{instrument.ApiKeyUniqueId.ToString().Substring(0, 6)}...|";
      _tradeBuffer.Name = $"{_tradeBufferNameBase}|{instrument.ExchangeName.ToString()}|{lastSix}{instrument.SymbolSW}";

      return Task.CompletedTask;
    }

    /// <summary>
    /// Account changes need no action here; the trade list depends only on the instrument.
    /// </summary>
    public Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName)
    {
      return Task.CompletedTask;
    }

    /// <summary>
    /// Null trades and calls made after disposal are dropped. Otherwise the returned task is the
    /// buffer's enqueue, and the buffer hands the trade on to EnqueueRecentTrades.
    /// </summary>
    public Task OnRecentTrade(SWTradeDTO trade)
    {
      if (Disposing || IsDisposed)
      {
        return Task.CompletedTask;
      }

      if (trade == null)
      {
        return Task.CompletedTask;
      }

      return _tradeBuffer.Enqueue(trade);
    }

    Task EnqueueRecentTrades(SWTradeDTO trade)
    {
      if (Disposing || IsDisposed)
      {
        return Task.CompletedTask;
      }

      // Appends at the tail, then drops from the head until 100 remain, so a 101st trade evicts
      // the oldest one.
      _tradeQueue.Enqueue(trade);

      while (_tradeQueue.Count > 100)
      {
        _tradeQueue.TryDequeue(out var _);
      }

      return Task.CompletedTask;
    }

    public void Clear()
    {
      // The queue is cleared on the calling thread; only the repaint request is marshalled to the
      // UI thread, with a blocking Invoke when needed.
      _tradeQueue?.Clear();
      
      if (InvokeRequired)
      {
        Invoke(new Action(Invalidate));

        return;
      }

      Invalidate();
    }

    Rectangle[] GetColumnRectangles(Rectangle row)
    {
      // Splits the row into three equal columns, never narrower than 60 px. A 232 px row gives 77
      // px each. A 150 px row gives 60 px each, so the columns span 180 px and run past the row's
      // right edge.
      var columnWidth = Math.Max(row.Width / 3, _minColumnWidth);
      Rectangle priceColumn = new Rectangle(row.Left, row.Top, columnWidth, row.Height);
      Rectangle qtyColumn = new Rectangle(priceColumn.Right, row.Top, columnWidth, row.Height);
      Rectangle timeColumn = new Rectangle(qtyColumn.Right, row.Top, columnWidth, row.Height);

      return new Rectangle[] { priceColumn, qtyColumn, timeColumn };
    }

    protected override async void OnPaint(PaintEventArgs e)
    {
      try
      {
        base.OnPaint(e);

        var graphics = e.Graphics;
        // Subtracting 1 keeps the right and bottom edges inside the client area.
        Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
        Rectangle titleBar = new Rectangle(bounds.Left, bounds.Top, bounds.Width, _rowHeight);
        Rectangle tradeArea = new Rectangle(bounds.Left, _rowHeight, bounds.Width, bounds.Height - titleBar.Height);
        Rectangle titleBarPadded = new Rectangle(titleBar.Left + _titleTextPadding, titleBar.Top, titleBar.Width - 2 * _titleTextPadding, titleBar.Height);
        // Counts the rows that fit under the title bar, rounded. At the designer size 256x555 the
        // trade area is 554 - 24 = 530 px, and 530 / 24 = 22.08 gives 22 rows. A partial last row
        // is drawn when more than half a row remains.
        int numRows = (int)Math.Round((decimal)tradeArea.Height / _rowHeight);

        graphics.FillRectangle(new SolidBrush(ThemeColors.OB_TitleBarColor), titleBar);
        Rectangle[] columns = GetColumnRectangles(titleBarPadded);

        string priceTitle = "PRICE";
        if (!string.IsNullOrEmpty(_quoteCurrency))
        {
          priceTitle += $" ({_quoteCurrency})";
        }

        // Headers are right-aligned to sit over the right-aligned numbers below, and long titles
        // end in an ellipsis.
        TextRenderer.DrawText(e.Graphics, priceTitle, _titleFont, columns[0], ThemeColors.OB_HeaderForeColor, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.Right);

        string qtyTitle = $"QTY";
        if (!string.IsNullOrEmpty(_defaultExchangeCurrency))
        {
          qtyTitle += $" ({_defaultExchangeCurrency})";
        }

        TextRenderer.DrawText(e.Graphics, qtyTitle, _titleFont, columns[1], ThemeColors.OB_HeaderForeColor, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        TextRenderer.DrawText(e.Graphics, "TIME", _titleFont, columns[2], ThemeColors.OB_HeaderForeColor, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.Right);

        // Takes a snapshot so the loop reads a fixed list while the buffer callback may keep
        // adding trades.
        List<SWTradeDTO> tradeList = _tradeQueue.ToList();

        for (int i = 0; i < numRows; i++)
        {
          Rectangle rowBounds = new Rectangle(tradeArea.Left, tradeArea.Top + (i * _rowHeight), tradeArea.Width, _rowHeight);

          // Odd rows use OB_RowColor1 and even rows OB_RowColor2; the row under the cursor is then
          // overridden with the hover or pressed colour.
          Color rowColor = i % 2 != 0 ? ThemeColors.OB_RowColor1 : ThemeColors.OB_RowColor2;

          if (rowBounds.Contains(PointToClient(Cursor.Position)))
          {
            rowColor = _mouseDown ? ThemeColors.OB_MouseDownColor : ThemeColors.OB_HoverBackColor;
          }

          graphics.FillRectangle(new SolidBrush(rowColor), rowBounds);

          // Counts back from the tail so row 0 shows the newest trade. With 3 trades, rows 0, 1
          // and 2 read indexes 2, 1 and 0. Row 3 asks for index -1, ElementAtOrDefault yields
          // null, and the row keeps only its background.
          SWTradeDTO trade = tradeList.ElementAtOrDefault(tradeList.Count - (i + 1));

          if (trade == null)
          {
            continue;
          }

          // Reuses titleBarPadded and columns for the row, padded by 12 px on each side instead of
          // the title's 6 px.
          titleBarPadded = new Rectangle(rowBounds.Left + _textPadding, rowBounds.Top, rowBounds.Width - 2 * _textPadding, rowBounds.Height);
          columns = GetColumnRectangles(titleBarPadded);
          // Only the price is coloured by side: green for buys, red for anything else.
          var sideColor = trade.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
          // "N" formatting adds group separators and the instrument's decimal count, e.g. N2 shows
          // 1,234.50.
          TextRenderer.DrawText(e.Graphics, trade.Price.ToString($"N{_numDecimalsPrice}"), _font, columns[0], sideColor, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
          TextRenderer.DrawText(e.Graphics, trade.Volume.ToString($"N{_numDecimalsQuantity}"), _font, columns[1], ThemeColors.OB_TextQtyColor, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
          // Times are stored in UTC and shown in local time with the long time pattern.
          TextRenderer.DrawText(e.Graphics, trade.DateTimeUTC.ToLocalTime().ToString("T"), _font, columns[2], ThemeColors.OB_TextQtyColor, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch (Exception)
        {

        }
      }
    }

    protected override async void OnResize(EventArgs e)
    {
      try
      {
        base.OnResize(e);
        Invalidate();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch (Exception)
        {

        }
      }
    }

    protected override async void OnMouseMove(MouseEventArgs e)
    {
      try
      {
        base.OnMouseMove(e);
        // Repaints on every move so the hover highlight follows the cursor.
        Invalidate();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch (Exception)
        {

        }
      }
    }

    protected override async void OnMouseLeave(EventArgs e)
    {
      try
      {
        base.OnMouseLeave(e);
        // Clearing the flag here stops a press that is dragged outside from leaving a row drawn as
        // pressed.
        _mouseDown = false;
        Invalidate();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch (Exception)
        {

        }
      }
    }

    protected override async void OnMouseDown(MouseEventArgs e)
    {
      try
      {
        base.OnMouseDown(e);
        _mouseDown = true;
        Invalidate();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch (Exception)
        {

        }
      }
    }

    protected override async void OnMouseUp(MouseEventArgs e)
    {
      try
      {
        base.OnMouseUp(e);
        _mouseDown = false;
        Invalidate();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
        catch (Exception)
        {

        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Unhooks the static ThemeChanged event so it no longer holds a reference to this control.
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
      }
      try
      {
        if (disposing && (components != null))
        {
          components.Dispose();
        }

        // Hands the buffer back to the manager on both dispose paths, before the base disposal.
        WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_tradeBuffer);

        base.Dispose(disposing);
      }
      catch (Exception ex)
      {
        // Dispose is synchronous, so the logging task is started but not awaited.
        WinFormsServiceProvider.Logger?.Error_UI(ex);
      }
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // ucRecentTrades
      // 
      AutoScaleDimensions = new SizeF(7F, 15F);
      AutoScaleMode = AutoScaleMode.Font;
      Name = "ucRecentTrades";
      Size = new Size(256, 555);
      ResumeLayout(false);
    }

    #endregion
  }
}
