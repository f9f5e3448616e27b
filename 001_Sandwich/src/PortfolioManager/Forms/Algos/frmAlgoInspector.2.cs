/*
 * Browses algos read from a cache file. The table lists them, a detail request shows one in the
 * docked side panel, and a full-details request opens it in its own child window. Both requests
 * carry an algo Guid, which is looked up in the Static_Algo_DOM built from the file path. With the
 * parameterless constructor there is no DOM, so every request returns without doing anything.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.PortfolioManager.Models;
using Sandwich.PortfolioManager.Structures.Exchanges.DOM;
using Sandwich.Theming;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Reflection;
using System.Windows;
using Sandwich.CustomControls.AccountPositions;
using MITEVEX.Engine.Algos.Execution;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class frmAlgoInspector : System.Windows.Forms.Form
    {
		/// <summary>
		/// Null when the form is built with the parameterless constructor. Both request handlers
		/// check for that first.
		/// </summary>
		private Static_Algo_DOM _algoCacheDOM;


        public frmAlgoInspector()
        {
            InitializeComponent();
            swTableComponentContainer1.SetAtsTheme();

            swAlgosTable1.DetailRequested += SwAlgosTable1_DetailsRequested;
            swAlgosTable1.AlgoFullDetailsRequested += SwAlgosTable1_AlgoFullDetailsRequested;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the table events are wired before the table
        /// is switched to the file-backed DOM.
        /// </summary>
        public frmAlgoInspector(string algoCacheFilePath) : this()
        {
            _algoCacheDOM = new Static_Algo_DOM(algoCacheFilePath);
            swAlgosTable1.OverrideDOM(_algoCacheDOM);
        }

        private void SwAlgosTable1_AlgoFullDetailsRequested(object sender, AlgoGridEventArgs e)
        {
            try
            {
                // Every missing piece, or a Guid not in the cache, ends the request silently.
                if (_algoCacheDOM == null) { return; }
				if (_algoCacheDOM.AlgoCache == null) { return; }
                if (e == null) { return; }

				if (!_algoCacheDOM.AlgoCache.TryGetValue(e.AlgoGuid, out var dispAlgo))
				{
					return;
				}
				if (dispAlgo == null)
				{
					return;
				}

				// The algo Guid is the child-window key, and dispAlgo goes in the argument array
				// for frmSWAlgoDetail.
				ChildFormManager.Instance.ShowChildForm(dispAlgo.Guid, typeof(frmSWAlgoDetail), new object[]
				{
					dispAlgo,
				});
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, MethodBase.GetCurrentMethod()?.Name);
            }       
        }

        private void SwAlgosTable1_DetailsRequested(object sender, AlgoGridEventArgs e)
        {
            try
            {
                if (_algoCacheDOM == null) { return; }
                if (_algoCacheDOM.AlgoCache == null) { return; }
                if (e == null) { return; }

                if(!_algoCacheDOM.AlgoCache.TryGetValue(e.AlgoGuid, out var dispAlgo))
                {
                    return;
                }
                if(dispAlgo == null)
                {
                    return;
                }

                // Unlike the full-details request, this reuses the docked panel instead of opening
                // a window.
                ucAlgoDetail1.SelectNewAlgoCache(dispAlgo);
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, MethodBase.GetCurrentMethod()?.Name);
            }
        }

        private void frmAlgoInspector_Load(object sender, EventArgs e)
        {
            try
            {
                // Lays out the table container once the form's controls exist.
                swTableComponentContainer1.DoLayout();
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, MethodBase.GetCurrentMethod()?.Name);
            }
        }

        private void ucAlgoDetail1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                var uc = sender as Sandwich.PortfolioManager.Forms.TradeDMA.ucAlgoDetail;
                if(uc == null) { return; }

                // Draws a one-pixel vertical line from x = 0, y = 0 down to the panel's full
                // height. The line fills the strip left by the panel's one-pixel left padding and
                // separates it from the table.
                e.Graphics.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new System.Drawing.Point(0, 0), new System.Drawing.Point(0, uc.Height));
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, MethodBase.GetCurrentMethod()?.Name);
            }
        }
    }
}
