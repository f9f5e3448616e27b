/*
 * Wires the main form to the windows hosted in its dock panel: each gets the Shown handler, and
 * trade DMA windows also report instrument selection changes back here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Forms;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.Theming;
using Sandwich.CustomControls;
using System.Linq.Expressions;
using Sandwich.Properties;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Billing;
using MITEVEX.Models.DTO.System;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form
    {
        private async Task AttachFormEvents()
        {
            try
            {
                // Only contents present now are wired; handlers are added with +=, so calling this
                // again subscribes them twice.
                foreach (DockContent dc in dockPanel1.Contents)
                {
                    dc.Shown += Dc_Shown;

                    // Contents hosting any other form type get only the Shown handler.
                    if (dc?.DockHandler?.Form is frmSWTradeDMA tradeFrm)
                    {
                        tradeFrm.SelectedInstrumentChanged += FrmSandwich_SelectedInstrumentChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, leaving later contents unwired; it is logged, not
                // rethrown.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(AttachFormEvents));
            }
        }

        #region Save layout for next time

        #endregion
    }
}
