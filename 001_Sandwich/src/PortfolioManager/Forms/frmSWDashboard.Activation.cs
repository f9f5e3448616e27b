/*
 * Refreshes the dashboard when the form is activated or entered: each handler updates the widget
 * boxes, awaits a chart refresh, and logs any failure instead of rethrowing it.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using MITEVEX.Models;
using MITEVEX.Engine;
using System.Collections.Concurrent;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.Theming;
using Telegram.BotAPI.GettingUpdates;
using MITEVEX.Engine.Logging;
using Newtonsoft.Json;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Services;
using Microsoft.Web.WebView2.Core;
using Environment = System.Environment;
using MITEVEX.Models.Enums;
using ConcurrentCollections;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        #region Constructor and Form Events

        private async void frmSWDashboard_Activated(object sender, EventArgs e)
        {
            // The handler is async void, so the exception would otherwise reach no caller; this
            // catch also covers faults from the awaited refresh.
            try
            {
                // Runs before the await, so the widget boxes change even if the chart refresh
                // fails.
                UpdateWidgetBoxes();
                await RefreshChartsOnCorrectThread();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "frmSWDashboard_Activated");
            }
        }

        private async void frmSWDashboard_Enter(object sender, EventArgs e)
        {
            try
            {
                UpdateWidgetBoxes();
                await RefreshChartsOnCorrectThread();
            }
            catch (Exception ex)
            {
                // If either logger is null, the error is dropped without being logged.
                Loggers.Instance?.LoggerSync?.Error(ex, "frmSWDashboard_Enter");
            }
        }
        #endregion

    }
}
