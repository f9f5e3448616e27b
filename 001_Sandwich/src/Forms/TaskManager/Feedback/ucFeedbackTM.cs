/*
 * Shows app feedback log entries in a read-only grid, newest first. The constructor binds the
 * logger's historical entries, then subscribes to live feedback and theme changes, and Dispose
 * unsubscribes from both. Each live entry is moved onto the UI thread and inserted at the top of
 * the bound list, which is then rebound. Formatting turns error rows red and blanks the Name cell
 * when there is no exchange. Painting replaces the first column's content with a small circle
 * colored by log level.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using Sandwich.Theming;

namespace Sandwich.Forms.TaskManager.Feedback
{
  public partial class ucFeedbackTM : UserControl
  {
    List<SWAppFeedback> _logs;
    public ucFeedbackTM()
    {
      InitializeComponent();
      this.DoubleBuffered = true;
      // This list object is the grid's data source; the live handler later reads it back from
      // DataSource rather than from this field.
      _logs = ServiceProviders.WinFormsServiceProvider.Logger.GetHistoricalAppFeedbackEventArgs();
      dgvFeedback.DataSource = _logs;

      // The same handler is passed to UnSubscribe in Dispose, so the pair must use an identical
      // method reference.
      ServiceProviders.WinFormsServiceProvider.SWFunnel.SubscribeToAppFeedback(SWSubscribeType.Subscribe, Logger_OnAppFeedback);

      ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
      SetTheme();
      // With auto-generation off, later rebinding uses only the designer columns, which map to
      // fields through DataPropertyName.
      dgvFeedback.AutoGenerateColumns = false;
    }

    protected override void Dispose(bool disposing)
    {
      // Both unsubscriptions run on every Dispose call, whatever the value of disposing.
      ServiceProviders.WinFormsServiceProvider.SWFunnel.SubscribeToAppFeedback(SWSubscribeType.UnSubscribe, Logger_OnAppFeedback);
      ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// As an async void handler it catches everything itself, and a failure while logging is
    /// swallowed so nothing escapes to the event's raiser.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
      try
      {
        this.SetTheme();
      }
      catch (Exception ex)
      {
        try
        {
          await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "ThemeColors_ThemeChanged");
        }
        catch (Exception) { }
      }
    }

    private void SetTheme()
    {
      this.BackColor = ThemeColors.FRM_BackColor_DMA;
      pnlHeader.BackColor = ThemeColors.WFL_TabColor;
      ThemeDGV.ApplyColorSchemeToDGV(this.dgvFeedback, false);
      // The header height is set to 25 again after the shared scheme is applied on each theme
      // change.
      dgvFeedback.ColumnHeadersHeight = 25;
      panel2.BackColor = ThemeColors.FTR_SeparatorLineColor;
    }

    private async Task Logger_OnAppFeedback(SWAppFeedback e)
    {
      try
      {
        // Off the UI thread, the call is re-run through Invoke and this call returns at once; the
        // re-run does the insert.
        if (this.InvokeRequired) { this.Invoke(() => { this.Logger_OnAppFeedback(e); return; }); return; }

        // If the grid has no List<SWAppFeedback> bound, an empty list is used instead.
        _logs = dgvFeedback?.DataSource as List<SWAppFeedback> ?? new List<SWAppFeedback>();

        // Temporarily detach the data source to prevent selection changes
        dgvFeedback.DataSource = null;


        // Inserting at index 0 puts the newest entry in the top row.
        _logs.Insert(0, e);

        // A plain List raises no change notifications, so assigning it again is what makes the
        // grid rebuild its rows.
        dgvFeedback.DataSource = _logs;

        dgvFeedback.Invalidate();
      }
      catch (Exception exx) { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(exx, "Logger_OnAppFeedback");}
    }

    private async void dgvFeedback_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
      try
      {
        // Row -1 is the header row, which has no bound item.
        if (e.RowIndex == -1) { return; }
        var dgv = (DataGridView)sender;
        var headerText = dgv.Columns[e.ColumnIndex].HeaderText;
        var spaws = (SWAppFeedback)dgv.Rows[e.RowIndex].DataBoundItem;

        if (spaws.LogLevel == LoggerLevel.Error)
        {
          e.CellStyle.SelectionForeColor = Color.Red;
          e.CellStyle.ForeColor = Color.Red;
        }

        // The match is on header text: "Name" is the header of the ExchangeName column.
        if (headerText == "Name" && spaws.ExchangeName == ExchangeName.None)
        {
          e.Value = "";
          return;
        }
      }
      catch (Exception ex) { try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "dgvFeedback_CellFormatting"); } catch (Exception) { } }
    }

    private async void dgvFeedback_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      try
      {
        //Draw level circle at first column
        if (e.ColumnIndex != 0) { return; }

        if (e.RowIndex < 0)
        {
          return;
        }

        if (sender is not DataGridView dataGridView) { return; }

        // The default painting is skipped below, so a selected cell gets the selection back color
        // here.
        if (dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
        {
          e.CellStyle.BackColor = dataGridView.DefaultCellStyle.SelectionBackColor;
        }

        // Paint the cell background
        e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);

        var spaws = (SWAppFeedback)dataGridView.Rows[e.RowIndex].DataBoundItem;
        using (Brush brush = new SolidBrush(this.GetColor(spaws.LogLevel)))
        {
          e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
          // For the 25-wide first column and 30-high rows, integer division gives (25-12)/2 = 6
          // and (30-12)/2 = 9, so the 12-pixel circle starts at Left+6 and Top+9.
          float circleX = e.CellBounds.Left + (e.CellBounds.Width - 12) / 2;
          float circleY = e.CellBounds.Top + (e.CellBounds.Height - 12) / 2;
          e.Graphics.FillEllipse(brush, circleX, circleY, 12, 12);
          e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
        }

        // The grid then draws nothing more, so only the background, the border and the circle
        // show.
        e.Handled = true; // Prevent default painting
      }
      catch (Exception ex) { try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "dgvFeedback_CellPainting"); } catch (Exception) { } }
    }

    /// <summary>
    /// Any level not listed gets the same gray as Info.
    /// </summary>
    private Color GetColor(LoggerLevel logLevel)
    {
      switch (logLevel)
      {
        case LoggerLevel.Debug: { return ThemeColors.LoadingBlue; }
        case LoggerLevel.Info: { return ThemeColors.Gray; }
        case LoggerLevel.Warn: { return ThemeColors.OM_Unstable; }
        case LoggerLevel.Error: { return ThemeColors.OM_Offline; }
        default: { return ThemeColors.Gray; }
      }
    }
  }
}
