/*
 * Menu handlers on the main form for adding API keys and opening trade DMA windows. Adding a key
 * either opens a single-key editor or opens a key manager whose selected keys are converted to
 * DTOs and loaded asynchronously. Creating a DMA window copies the layout of an existing DMA
 * window into the new one. Both handlers are async void, so they log exceptions instead of letting
 * them escape.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.AltCoinTrader;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms;
using System.Windows.Input;
using System.Data;
using System.Net.Mail;
using MITEVEX.Models;
using Timer = System.Windows.Forms.Timer;
using Microsoft.Web.WebView2.WinForms;
using System.Collections.Concurrent;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.ApiKeys.Forms;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich : Form
{

    private async void miAddKey_Click(object sender, EventArgs e)
    {
        try
        {
            // If a key file path is set and no password check is required, the single-key dialog
            // opens with a null argument and the manager is skipped.
            if (!string.IsNullOrEmpty(WinFormsServiceProvider.KeyFileManager.FilePath) && !WinFormsServiceProvider.KeyFileManager.PasswordValidationRequired())
            {
                using var form = new frmApiKey(null);
                form.ShowDialog();
                return;
            }

            using var mgr = new frmApiKeyManager(false);
            // Keys are loaded only when the dialog returns OK; if it is cancelled, nothing is
            // loaded.
            if (mgr.ShowDialog() == DialogResult.OK)
            {
                await WinFormsServiceProvider.SubWay.LoadKeys(mgr.SelectedKeys.Select(x => x.GetApiKeyDTO()).ToList());
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(miAddKey_Click));
        }
    }
    private async void miCreateDMA_Click(object sender, EventArgs e)
    {
        try
        {
            FormLayout? layout = null;

            // The active DMA window's layout comes first; if that is missing, the last DMA in the
            // dock panel's content list supplies it.
            if (dockPanel1.ActiveContent?.DockHandler?.Form.GetType() is {} formType && formType == typeof(frmSWTradeDMA)) {
                layout = (dockPanel1.ActiveContent.DockHandler.Form as frmSWTradeDMA)?.GetFormLayout();
            }
            else if (dockPanel1.Contents.LastOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA))
                     is DockContent window) {
                layout = (window as frmSWTradeDMA)?.GetFormLayout();
            }
            // When no DMA window is open, layout stays null and is passed as null.
            await CreateNewDMAWindow(layout);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miCreateDMA_Click));
        }
    }

}
