/*
 * Part of the main window: it writes a column-aligned text dump describing forms, opens debugging
 * and tool windows from menu items, and routes disposal onto the UI thread. AppendFormInfo calls
 * itself to walk through floating dock windows. The JSON mapper and price-discrepancy handlers
 * keep one window each in a field and reuse it until it is disposed. Dispose hands off to
 * PerformDisposal, which frees the form's components and then calls the base class.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Sandwich.PortfolioManager.Models;
using Squirrel;
using MITEVEX.Engine;
using MITEVEX.Engine.UserInterface;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Metrics;
using System.Text;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Models;
using Utils = Sandwich.Forms.Utils;
using System.Windows.Forms;
using Sandwich.PortfolioManager;
using Google.Authenticator;
using SquirrelLib.Objects;
using Squirrel.Json;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.PortfolioManager.Forms.TradeDMA;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich : Form, IEngineRequiredUserInterface {

    /// <summary>
    /// Adds one padded row per form to sb. A floating window gets start and end marker lines
    /// instead, and each form docked inside it is listed with two more spaces of indent. For
    /// example, a floating window holding two forms produces a marker, two rows indented two
    /// spaces, then a marker.
    /// </summary>
    private static async void AppendFormInfo(StringBuilder sb, Form form, string indents) {
        try {
            if (form is FloatWindow floatWindow) {
                sb.AppendLine("Floating window start");
                foreach (DockPane pane in floatWindow.NestedPanes) {
                    foreach (IDockContent content in pane.Contents) {
                        if (content is Form f)
                            AppendFormInfo(sb, f, indents + "  ");
                        else
                            await ServiceProviders.WinFormsServiceProvider.Logger.Debug("We found a nested pane in a floating window that was not a form. Now sure how this happens.");
                    }
                }
                sb.AppendLine("Floating window end");
                return;
            }
            // Fixed widths of 45, 32 and 16 keep the columns lined up between rows, even when a
            // column is left blank.
            sb.Append((indents + form.GetType().Name).PadRight(45));
            if (form is DockContent content1)
                sb.Append($"| DockState: {content1.DockState}".PadRight(32));
            else
                sb.Append($"| Not a DockContent".PadRight(32));
            if (form is Control C)
                sb.Append($"| Visible: {C.Visible}".PadRight(16));
            else
                sb.Append("".PadRight(16));
            // The null-conditional operators print empty exchange and symbol parts when no
            // instrument is selected.
            if (form is frmSWTradeDMA frmSWTradeDMA) {
                sb.Append($"| Selected instrument: {frmSWTradeDMA.SelectedInstrumnet?.ExchangeName}.{frmSWTradeDMA.SelectedInstrumnet?.SymbolExchange}");
            }
            if (form is PriceWidget pw) {
                sb.Append($"| Parent: {Sandwich.Forms.Utils.GetControlHierarchy(pw.Parent)}");
            }
            sb.AppendLine();
        }
        catch (Exception e) {
            // Any error while logging is also swallowed, so building the dump never throws to the
            // caller.
            try {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(e, nameof(AppendFormInfo));
            }
            catch (Exception) {
            }
        }
    }
    #region SquirrielStuff

    private void miOrderBookDeltas(object sender, EventArgs e) {
        try {
            new frmOrderbookDeltasTest().Show(this);
        }
        catch (Exception) {
        }
    }

    private void miJsonVersionMapperToolStripMenuItem_Click(object sender, EventArgs e) {
        try {
            // A new window is created only when the field is null, disposed or disposing, so the
            // menu item brings back a closed window as a fresh instance.
            if (this._frmJsonMapper == null || this._frmJsonMapper.IsDisposed || this._frmJsonMapper.Disposing) {
                this._frmJsonMapper = new frmJsonVersionMapper();
            }
            this._frmJsonMapper.Show(this);
        }
        catch (Exception) {
        }
    }
    #endregion

    private void priceDiscrepenciesToolStripMenuItem_Click(object sender, EventArgs e) {
        try {
            // Uses the same reuse-or-recreate rule as the JSON mapper window.
            if (this._frmPriceDiscrepencies == null || this._frmPriceDiscrepencies.IsDisposed || this._frmPriceDiscrepencies.Disposing) {
                this._frmPriceDiscrepencies = new frmPriceDiscrepencies();
            }
            this._frmPriceDiscrepencies.Show(this);
        }
        catch (Exception) {
        }
    }


    protected override void Dispose(bool disposing) {
        // Ensure disposal happens on the UI thread
        if (InvokeRequired) {
            // Invoke blocks until the UI thread has finished disposing.
            Invoke(new Action(() => {
                PerformDisposal(disposing);
            }));
            // Returning here stops the disposal from running a second time on the calling thread.
            return;
        }

        PerformDisposal(disposing);
    }
    private void PerformDisposal(bool disposing) {


        // Components are released only on an explicit dispose, but the base class is always
        // called.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
