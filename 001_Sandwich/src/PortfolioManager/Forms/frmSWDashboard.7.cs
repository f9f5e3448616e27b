/*
 * Handles two dashboard events: a timer tick that resizes labels, updates widget boxes and
 * refreshes charts, and a context-menu click that shows or focuses the widget tied to the clicked
 * item. Both handlers are async void and log any exception instead of letting it escape.
 */
namespace Sandwich.PortfolioManager.Forms
{
    using Newtonsoft.Json;
    using Sandwich.Forms;
    using Sandwich.Theming;
    using MITEVEX.Engine.Logging;
    using System;
    using System.Net.Http;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;


    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        private async void tmrRefresh_Tick(object? sender, EventArgs? e)
        {
            try
            {
                //invoke in Main thread only, this is the UI
                ResizeAllLabels();
                UpdateWidgetBoxes();

                await RefreshChartsOnCorrectThread();
            }
            catch (Exception ex)
            {
                // Catching here matters because an async void handler has no caller to receive the
                // exception.
                Loggers.Instance?.LoggerSync?.Error(ex, "timerRefresh_Tick");
            }
        }

        private async void toolStripMenu_Click(object? sender, EventArgs? e)
        {
            try
            {
                var item = sender as ToolStripMenuItem;
                if (item == null)
                    return;
                // The item's position in cmsDashboard is found so that only items of that menu go
                // on; -1 means the sender belongs elsewhere.
                var index = cmsDashboard.Items.IndexOf(item);
                if (index == -1)
                    return;

                ucWidgetBox widget = null;
                // The item's Tag text is the key into _widgets; an unknown key ends the click
                // quietly.
                if (!_widgets.TryGetValue(cmsDashboard.Items[index].Tag.ToString(), out widget))
                    return;

                // A visible widget only gets focus; a hidden one is marked Displayed and raised.
                if (widget.Visible)
                    widget.Focus();
                else
                {
                    widget.Displayed = true;
                    widget.BringToFront();

                    // Both charts must exist before either is drawn; the widget's Name picks which
                    // donut is rebuilt.
                    if (_exchangeBalanceChart != null && _coinBalanceChart != null)
                    {
                        if (widget.Name == "ucWidgetBalanceChartExchange")
                            await DrawDonutChart(_exchangeBalanceChart, MakeDataPoints(GetBalancesByExchange(true), true), pnlBalanceExchange);
                        if (widget.Name == "ucWidgetBalanceChartCoin")
                            await DrawDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false), pnlBalanceCoin);
                    }
                }

                widget = null;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "toolstripmenu_Click");
            }
        }
    }
}
