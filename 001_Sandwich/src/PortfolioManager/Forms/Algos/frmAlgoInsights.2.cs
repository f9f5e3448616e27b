/*
 * Shows the insights control for one execution algo in its own window, and closes the window when
 * the algo drops out of the DOM_Algos display list or the control reports a clear or remove click.
 * Each DisplayListUpdated event pushes an empty marker into a buffer. The buffer's callback,
 * OnAlgoUpdateAction, then looks the algo up by Guid. The algo is loaded into the control on Load.
 * FormClosing detaches both event handlers and gives the buffer back to BufferManager.
 */
using Newtonsoft.Json;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Execution.Overrides;
using MITEVEX.Engine.Exceptions;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.AccountInfo.Structures;
using MITEVEX.Engine.Exchanges.CancelReplace;
using MITEVEX.Engine.Exchanges.CancelReplace.MFA;
using MITEVEX.Engine.Exchanges.MDStructures;
using MITEVEX.Engine.Exchanges.Octa;
using MITEVEX.Engine.Exchanges.Octa.Messaging.Requests;
using MITEVEX.Engine.Exchanges.PositionsReconciliation;
using MITEVEX.Engine.Exchanges.Structures;
using MITEVEX.Engine.Helpers;
using MITEVEX.Engine.InstrumentInfo;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Managers;
using MITEVEX.Engine.Managers.Versioning;
using MITEVEX.Engine.Notifications;
using MITEVEX.Engine.Performance;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Services.LocalStorage;
using MITEVEX.Models;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.FixMessages.FIXMessageDefinitions;
using Sandwich.Licensing;
using Sandwich.Notifications;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.PortfolioManager.Models;
using Sandwich.PortfolioManager.Structures;
using Sandwich.PortfolioManager.Structures.AccountInfo;
using Sandwich.PortfolioManager.Structures.AlgoAudit;
using Sandwich.PortfolioManager.Structures.Business_Intelligence;
using Sandwich.PortfolioManager.Structures.Compliance;
using Sandwich.PortfolioManager.Structures.Exchanges;
using Sandwich.PortfolioManager.Structures.Exchanges.DOM;
using Sandwich.PortfolioManager.Structures.FIX;
using Sandwich.PortfolioManager.Structures.FIXMessageMapper;
using Sandwich.PortfolioManager.Structures.Instrument;
using Sandwich.PortfolioManager.Structures.Notifications;
using Sandwich.PortfolioManager.Structures.Octa;
using Sandwich.PortfolioManager.Web_Service.WebService;
using Sandwich.SystemPerformance;
using Sandwich.Theming;
using Sandwich.User_Interface.Structures.Layouts;
using Sandwich.Web_Service;
using Sandwich.Web_Service.WebService;
using Sandwich.Windows.Forms;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class frmAlgoInsights :  Form, IChildForm
	{
		/// <summary>
		/// The algo this window shows. Its Guid keys both the display-list lookup and FormID.
		/// </summary>
		private IExecutionAlgo _algo;
		/// <summary>
		/// Sits between DisplayListUpdated and OnAlgoUpdateAction. Its items are empty markers, so
		/// only the fact that an update happened is passed on.
		/// </summary>
		private SWBuffer<EmptyBufferType> _algoDomBuffer;

		public frmAlgoInsights(IExecutionAlgo algo)
		{
			InitializeComponent();
			_algo = algo;


			ucAlgoInsights1.OnAlgoSummaryClearOrRemovedClicked += UcAlgoInsights1_OnAlgoSummaryClearOrRemovedClicked;
			// The buffer is created before the DisplayListUpdated subscription below, so the
			// handler never sees a null _algoDomBuffer.
			_algoDomBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(OnAlgoUpdateAction, 200, "algoInsights|DOM_Algos");
			DOM_Algos.Instance.DisplayListUpdated += Instance_DisplayListUpdated;


			// An algo that is neither a session nor a historic algo keeps the designer title "Algo
			// Insights".
			if (algo is ISessionAlgo algoSession)
			{
				this.Text = $"Algo Detail - " + algo.ExecutionAlgoName + " - " + algoSession.ParamsBase.AccountInstrument.SymbolExchange;
			}
			else if (algo is IHistoricAlgo algoHistoric)
			{
				this.Text = $"Finished Algo With Open Orders - " + algo.ExecutionAlgoName;
			}
		}

		/// <summary>
		/// This is an async void event handler, so the catch logs a failing Enqueue instead of
		/// letting the exception reach the UI context.
		/// </summary>
		private async void Instance_DisplayListUpdated(object sender, EventArgs a)
		{
			try
			{
				await _algoDomBuffer.Enqueue(EmptyBufferType.Empty);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex, MethodBase.GetCurrentMethod()?.Name);
			}
		}

		private Task OnAlgoUpdateAction(EmptyBufferType empty)
		{
			if(_algo == null)
			{
				return Task.CompletedTask;
			}

			// If the algo's Guid no longer appears in the current display list, the window closes
			// itself.
			var algo = DOM_Algos.Instance.GetDisplayList().FirstOrDefault(x => x.AlgoGuid == _algo.Guid);
			if (algo == null)
			{
				this.Close();
			}

			return Task.CompletedTask;
		}

		private void UcAlgoInsights1_OnAlgoSummaryClearOrRemovedClicked(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Identifies this window to the child-form code by algo Guid. Reading it while _algo is
		/// null throws.
		/// </summary>
		public string FormID => _algo.Guid.ToString();

		private async void frmAlgoInsights_Load(object sender, EventArgs e)
		{
			try
			{
				// Load is also async void, so an exception from SelectAlgo is logged here rather
				// than escaping.
				await ucAlgoInsights1.SelectAlgo(_algo);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex, MethodBase.GetCurrentMethod()?.Name);
			}
		}

		private void frmAlgoInsights_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Detaching from the DOM_Algos singleton stops further list updates from reaching a
			// closing form. The buffer is disposed last, once this form's handler can no longer
			// enqueue into it.
			DOM_Algos.Instance.DisplayListUpdated -= Instance_DisplayListUpdated;
			ucAlgoInsights1.OnAlgoSummaryClearOrRemovedClicked -= UcAlgoInsights1_OnAlgoSummaryClearOrRemovedClicked;
			BufferManager.Instance.DisposeOfBuffer(_algoDomBuffer);
		}
	}
}
