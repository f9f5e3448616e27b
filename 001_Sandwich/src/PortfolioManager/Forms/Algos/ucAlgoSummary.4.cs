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
using MITEVEX.Engine.Logging;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using System.ComponentModel;
using Keys = System.Windows.Forms.Keys;

namespace Sandwich.PortfolioManager.Forms.Algos;

public partial class ucAlgoSummary : UserControl, IAlgoInsight
{
	/// <summary>
	/// Merges a fresh snapshot of algos into the active and cleared grids, keeping existing summary
	/// rows where an identifier already matches so selection and row state survive the refresh.
	/// </summary>
	public async Task UpdateAlgos(List<DisplayAlgo> algos)
	{
		if (InvokeRequired)
		{
			// Marshals onto the UI thread, because the binding lists feed the grid and must only
			// be touched there.
			await Invoke(() => UpdateAlgos(algos));
			return;
		}

		// A zero timeout means an update arriving while another is running is dropped rather than
		// queued; the next snapshot is expected to carry the newer state.
		if (!await _updateAlgoSemaphor.WaitAsync(0))
			return;

		try
		{
			// Matches each incoming algo against the OtherAlgos of every summary, so an algo is
			// found even when it is not the main algo of its row.
			void updateAlgos(
				BindingList<AlgoDisplaySummary> bindingList,
				List<DisplayAlgo>               localAlgos
			) {
				var needsSort = false;

				var displaySummaries = bindingList.ToList();

				for (var i = 0; i < localAlgos.Count; i++)
				{
					var displayAlgo = localAlgos[i];

					var algoUpdated = false;

					for (var j = 0; j < displaySummaries.Count; j++)
					{
						var algoSummary = displaySummaries[j];

						for (var k = 0; k < algoSummary.OtherAlgos.Count; k++)
						{
							var summaryAlgo = algoSummary.OtherAlgos[k];

							if (displayAlgo.IdentifierNumber != summaryAlgo.IdentifierNumber)
								continue;

							// Any change in status, acknowledgement, completion, update number or
							// order type can move the row, so a full re-sort is requested.
							needsSort    |= summaryAlgo.SetUpdatedAlgo(displayAlgo);
							algoUpdated  =  true;
							needsSort    |= summaryAlgo.MainAlgo.ExecutionAlgosUpdateNumber != algoSummary.MainAlgo.ExecutionAlgosUpdateNumber;
							needsSort    |= summaryAlgo.MainAlgo.CompletionInformationNumber != algoSummary.MainAlgo.CompletionInformationNumber;
							needsSort    |= summaryAlgo.MainAlgo.ExecutionStatus             != algoSummary.MainAlgo.ExecutionStatus;
							needsSort    |= summaryAlgo.MainAlgo.AcknowledgementStatus       != algoSummary.MainAlgo.AcknowledgementStatus;
							needsSort    |= summaryAlgo.OrderType                            != algoSummary.OrderType;
							break;
						}

						if (algoUpdated)
							break;
					}

					if (!algoUpdated)
					{
						// An unmatched algo becomes a new summary row, and the sort order must
						// then be rebuilt.
						displaySummaries.Add(new AlgoDisplaySummary(false, displayAlgo));
						needsSort = true;
					}
				}

				// Iterates backwards so RemoveAt does not shift the indexes still to be visited.
				for (var i = displaySummaries.Count - 1; i >= 0; i--)
				{
					var item = displaySummaries[i];

					// Checks against the full algos argument rather than localAlgos, so a row is
					// kept while its algo exists in either the active or the cleared snapshot.
					if (!algos.Any(a => a.IdentifierNumber == item.MainAlgo.IdentifierNumber || item.OtherAlgos.Any(x => x.IdentifierNumber == a.IdentifierNumber)))
					{
						needsSort = true;
						displaySummaries.RemoveAt(i);
					}
				}

				if (needsSort)
				{
					displaySummaries.Sort();
					// Change events are suppressed while the list is rebuilt, so the grid gets one
					// reset instead of one event per cleared or added item.
					bindingList.RaiseListChangedEvents = false;
					bindingList.Clear();
					foreach (var summary in displaySummaries)
						bindingList.Add(summary);
					AlgoBindingSource.ResetBindings(true);
					bindingList.RaiseListChangedEvents = true;
					bindingList.ResetBindings();
				}
				else
				{
					// Without a sort, rows are patched in place: missing main algos are removed,
					// and algos with no row keyed by their main identifier are added.
					bindingList.RaiseListChangedEvents = false;

					foreach (var algoSummary in displaySummaries)
						if (!algos.Contains(algoSummary.MainAlgo))
							bindingList.Remove(algoSummary);

					foreach (var displayAlgo in localAlgos)
						if (!bindingList.Any(x => x.MainAlgo.IdentifierNumber == displayAlgo.IdentifierNumber))
							bindingList.Add(new AlgoDisplaySummary(false, displayAlgo));

					bindingList.RaiseListChangedEvents = true;
					bindingList.ResetBindings();
				}
			}

			try
			{
				if (SingleAlgoOnly)
				{
					// In single-algo mode only the algo whose order matches OrderId is shown; if
					// it is absent, both grids are emptied.
					var temp = algos.FirstOrDefault(a => a.Order.Id == OrderId);
					if (temp != null)
					{
						var localAlgos = new List<DisplayAlgo>();
						localAlgos.Add(temp);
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
					// Cleared and active algos are split so each binding list only ever holds its
					// own kind.
					var localAlgos = algos.Where(x => !x.IsCleared).ToList();
					updateAlgos(_algos, localAlgos);

					localAlgos = algos.Where(x => x.IsCleared).ToList();
					updateAlgos(_clearedAlgos, localAlgos);
				}
			}
			finally
			{
				// Released in finally so a failed merge cannot block every later update.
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
			var completedAlgos = GetAlgoByButtonText(AlgoButtonText.Clear);
			await AcknowledgedCompletedAlgos(completedAlgos);
			// Re-runs the radio-button handler so the visible grid reflects the newly cleared
			// algos.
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

			// The confirmation is only shown when there is at least one algo to stop.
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

			var ticketAction   = new AlgoTradeAction(algo.ExecutionAlgoName, algo.ParamsBase);
			using var frmAddAuto = new frmAddAutomation(ticketAction, frmAddAutomation.FormAddAutomationType.Add);

			if (frmAddAuto.ShowDialog() == DialogResult.OK)
			{
				// The automation processes are started before the algo is disposed, so the algo is
				// released only after the automation has taken it over.
				await frmAddAuto.AutomationWorker.StartAutomationProcesses();

				algo.Dispose();
			}
		}
		catch (Exception x)
		{
			Loggers.Instance?.LoggerSync?.Error_UI(x, "miMoveToAutomation_Click");
		}
	}
}
