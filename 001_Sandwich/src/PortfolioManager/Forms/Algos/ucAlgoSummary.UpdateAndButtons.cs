/*
 * Refreshes the algo summary grids from a new list of display algos, and handles the bulk Archive,
 * Start and Stop buttons and the move-to-automation menu item. UpdateAlgos first moves itself onto
 * the UI thread. It then takes a semaphore without waiting, so an overlapping refresh is dropped
 * rather than queued. Algos that are not archived go to _algos and archived ones to _clearedAlgos,
 * unless SingleAlgoOnly is set. The async void handlers pick their target algos through
 * GetAlgoByButtonText and log exceptions instead of letting them escape.
 */
using MITEVEX.Engine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Utilities.Algos;
using MITEVEX.Models.UIModels;
using MITEVEX.Engine.Logging;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using System.ComponentModel;
using Keys = System.Windows.Forms.Keys;

namespace Sandwich.PortfolioManager.Forms.Algos;

public partial class ucAlgoSummary : UserControl, IAlgoInsight
{
	public async Task UpdateAlgos(List<DisplayAlgo> algos)
	{
		if (InvokeRequired)
		{
			// The method is re-invoked on the UI thread and its returned Task awaited, so the
			// caller resumes only after that update finishes.
			await (Task)Invoke(() => UpdateAlgos(algos));
			return;
		}

		// Zero timeout: if another refresh holds the semaphore, this call returns at once and its
		// list is discarded.
		if (!await _updateAlgoSemaphor.WaitAsync(0))
			return;

		// An ObjectDisposedException during the refresh is swallowed silently; any other exception
		// is logged.
		try
		{
			// Rows are kept per algo guid, so selection and row state survive the refresh.
			void updateAlgos(
				BindingList<AlgoDisplaySummary> bindingList,
				List<DisplayAlgo>               localAlgos
			) {
				UpdateAlgoRows(bindingList, localAlgos);
			}

			try
			{
				if (SingleAlgoOnly)
				{
					// In single-algo mode only the algo whose guid matches AlgoGuid is shown; if
					// it is absent, both grids are emptied.
					var singleAlgo = algos.FirstOrDefault(a => a.AlgoGuid == AlgoGuid);
					if (singleAlgo != null)
					{
						var localAlgos = new List<DisplayAlgo>();
						localAlgos.Add(singleAlgo);
						updateAlgos(_algos, localAlgos);
					}
					else
					{
						_algos            .Clear();
						_clearedAlgos.Clear();
					}
				}
				else
				{
					var localAlgos = algos.Where(x => !x.IsArchived).ToList();
					updateAlgos(_algos, localAlgos);

					localAlgos = algos.Where(x => x.IsArchived).ToList();
					updateAlgos(_clearedAlgos, localAlgos);
				}
			}
			finally
			{
				_updateAlgoSemaphor.Release();
			}
		}
		catch (ObjectDisposedException)
		{
		}
		catch (Exception e)
		{
			Loggers.Instance?.LoggerSync?.Error_UI(e, "UpdateAlgos");
		}
	}
	
	private async void btnClearCompleted_Click(object? sender, EventArgs e) {
		try
		{
			var completedAlgos = GetAlgoByButtonText(AlgoButtonText.Archive);
			await AcknowledgedCompletedAlgos(completedAlgos);
			// Re-runs the radio-button change handler with a null sender once acknowledging
			// completes.
			rbtn_CheckedChanged(null, EventArgs.Empty);
		}
		catch (Exception x)
		{
			Loggers.Instance?.LoggerSync?.Error_UI(x, "btnClearCompleted_Click");
		}
	}

	private async void btnStartAll_Click(object? sender, EventArgs e)
	{
		try
		{
			var algoList = GetAlgoByButtonText(AlgoButtonText.Start);
			await StartAlgos(algoList);
		}
		catch (Exception x)
		{
			Loggers.Instance?.LoggerSync?.Error_UI(x, "btnStartAll_Click");
		}
	}

	private async void btnStopAll_Click(object? sender, EventArgs e)
	{
		try
		{
			var algosToStop = GetAlgoByButtonText(AlgoButtonText.Stop);

			// No confirmation is shown and nothing is stopped when no algo matches the Stop button
			// text.
			if (algosToStop.Count > 0)
			{
				if (swMessageBox.Show($@"Are you sure you want to stop {algosToStop.Count} algos?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					await StopAlgos(algosToStop);
			}
		}
		catch (Exception x)
		{
			Loggers.Instance?.LoggerSync?.Error_UI(x, "btnStopAll_Click");
		}
	}

	private async void miMoveToAutomation_Click(object? sender, EventArgs e)
	{
		try
		{
			if (!CanMoveAlgoToAutomation(out var algo))
				return;

			var ticketAction   = new AlgoTradeAction(algo.GetAlgoInfo().AlgoName, algo.GetParamsBase());
			using var frmAddAuto = new frmAddAutomation(ticketAction, frmAddAutomation.FormAddAutomationType.Add);

			if (frmAddAuto.ShowDialog() == DialogResult.OK)
			{
				await frmAddAuto.AutomationWorker.StartAutomationProcesses();

				// The algo is disposed only after OK and a successful automation start; cancelling
				// the dialog leaves it untouched.
				algo.Dispose();
			}
		}
		catch (Exception x)
		{
			Loggers.Instance?.LoggerSync?.Error_UI(x, "miMoveToAutomation_Click");
		}
	}
}
