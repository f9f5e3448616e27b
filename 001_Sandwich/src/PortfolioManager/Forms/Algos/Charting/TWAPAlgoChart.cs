/*
 * Hosts a WebView2 chart page built from embedded HTML with the Highcharts scripts inlined, and
 * drives it only by sending JavaScript strings. Initialize binds a SmartTWAP or
 * ClientSideSmartTWAP. PrivateInitialize waits for the page's isLoaded(), clears the series, sets
 * the x-axis window and plots the expected target and band. It then plots the fill history and,
 * unless the algo came from cache, subscribes to live info and feedback events. Each feedback
 * event appends points, and once more than 800 are plotted the history is replotted downsampled.
 * Every script goes through RunJavascript, which runs one script at a time on the UI thread.
 */
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Execution.ClientSide;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos.Charting
{
	public class TWAPAlgoChart : UserControl
	{
		/// <summary>
		/// Count of one, so RunJavascript lets only one script run at a time across all callers.
		/// </summary>
		SemaphoreSlim _webViewSemaphore = new SemaphoreSlim(1);
		/// <summary>
		/// Bound algo; while null, OnAlgoInfo and OnAlgoFeedback return at once. PrivateInitialize
		/// sets it only after the page has loaded.
		/// </summary>
		private ISessionAlgo _algo;
		public TWAPAlgoChart()
		{
			InitializeComponent();
			
			// Replaces the white default set in InitializeComponent, so nothing white shows before
			// the page paints.
			this.webView21.DefaultBackgroundColor = Color.Transparent;
		}

		/// <summary>
		/// Static, so it applies to every instance; when false, Initialize only unbinds the current
		/// algo.
		/// </summary>
		public static bool EnableCharting { get; set; } = true;
		/// <summary>
		/// Runs on the Load event; async void, so every failure is caught and logged here rather
		/// than left to escape to the UI thread.
		/// </summary>
		private async void GeneralAlgoChart_Load(object sender, EventArgs e)
		{
			try
			{
				string htmlContent = "";
				var assembly = Assembly.GetExecutingAssembly();
				var resourceName = "Sandwich.PortfolioManager.Forms.Algos.Charting.TWAPAlgoChart.html";
				// A missing page resource yields a null stream, which the StreamReader constructor
				// rejects with ArgumentNullException; the catch below logs it.
				using (Stream stream = assembly.GetManifestResourceStream(resourceName))
				using (StreamReader reader = new StreamReader(stream))
				{
					htmlContent = reader.ReadToEnd();
				}

				//get embedded high charts script 
				string[] externalScriptFiles = { "Sandwich.Resources.Charting.highcharts.js", 
													"Sandwich.Resources.Charting.boost.js",
													"Sandwich.Resources.Charting.highcharts-more.js",
													"Sandwich.Resources.Charting.export-data.js",
													"Sandwich.Resources.Charting.underscore-min.js"};

				
				// The scripts are concatenated in list order with the core library first, because
				// the module files extend the Highcharts object it defines.
				string externalScript = "";
				foreach (var file in externalScriptFiles)
				{
					using (Stream stream = assembly.GetManifestResourceStream(file))
					{
						// A single missing script aborts the whole load with the resource name in
						// the message.
						if (stream == null)
						{
							throw new FileNotFoundException("Resource " + file + " not found.");
						}

						using (StreamReader reader = new StreamReader(stream))
						{
							string scriptContent = reader.ReadToEnd();
							externalScript += $"<script>\n{scriptContent}\n</script>\n";
						}
					}
				}
				// Puts the script tags in front of every occurrence of the container div's opening
				// text; if the page lacks that text, no scripts are added.
				htmlContent = htmlContent.Replace("<div id=\"container\"", externalScript + "<div id=\"container\"");

				// Multiline mode makes .* stop at each line end, so every line from "data:" plus
				// "[" onward becomes "data: [],". For example "data: [[1,2],[3,4]]" on one line
				// turns into "data: [],", and the page starts with empty series.
				htmlContent = Regex.Replace(htmlContent, @"data:\s*\[.*", "data: [],", RegexOptions.Multiline);
				// CoreWebView2 is null until this completes, so the settings and navigation below
				// depend on it.
				await this.webView21.EnsureCoreWebView2Async(null);
                // Release builds turn off browser accelerator keys such as F5 reload inside the
                // chart.
                if(!BuildConfigStatics.IsDebug)
                {
					this.webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
				}

				this.webView21.NavigateToString(htmlContent);
			}
			catch (Exception ex)
			{
                // A failure to log is swallowed too, since any exception leaving this async void
                // handler would be rethrown on the UI context.
                try
                {
					await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(GeneralAlgoChart_Load));
				}
                catch (Exception)
                {
                    //swallow
                }
			}
		}

		/// <summary>
		/// The current algo is always unsubscribed and unbound first, so OnAlgoInfo and
		/// OnAlgoFeedback ignore events until a new TWAP is bound. A null algo or disabled charting
		/// leaves the chart unbound.
		/// Without waitForInitialization the work runs unawaited.
		/// </summary>
		public async Task Initialize(ISessionAlgo algo, bool waitForInitialization = false)
		{
			// Unsubscription runs on a background task and is not awaited.
			UnsubscribeFromAlgoFeeds();
			// Cleared at once, so events from the old algo that arrive while unsubscription is
			// still pending are ignored.
			this._algo = null;

			if (!EnableCharting)
			{
				return;
			}

			if (algo != null && waitForInitialization)
			{
				await PrivateInitialize(algo);
			}
			else if (algo != null)
			{
				// Fire-and-forget; PrivateInitialize catches and logs its own exceptions.
				_= PrivateInitialize(algo);
			}
		}

		private async Task PrivateInitialize(ISessionAlgo algo)
		{
			if (algo == null)
			{
				return;
			}
			try
			{

				// Other algo types return before binding, so _algo stays null and the chart keeps
				// whatever it showed.
				if (!(algo is SmartTWAP) && !(algo is ClientSideSmartTWAP))
				{
					return;
				}

				// Throws TimeoutException after 10 seconds; the catch logs it and _algo is left
				// null.
				await WaitForLoad();
				this._algo = algo;
				AlgoInfoDTO algoInfo = algo.GetAlgoInfo();
				// Calls setData with no data on every series to reset it before replotting.
				string jsResult = "Highcharts.charts[0].series.forEach(series => series.setData());";
				await RunJavascript(jsResult);

				if (algo is SmartTWAP SessionSmartTWap)
				{
					// Example: started at 10:00 local with TotalTimeSpanInSeconds 3600 gives an
					// axis from 10:00 to 11:00. With no start time the range is left as it was.
					if (algoInfo.StartedUTC != null)
					{
						await SetXAxisRange(algoInfo.StartedUTC.Value.ToLocalTime(), algoInfo.StartedUTC.Value.ToLocalTime().AddSeconds(SessionSmartTWap.GetParams().TotalTimeSpanInSeconds));
					}
					await BuildExpectations(SessionSmartTWap, SessionSmartTWap.GetAlgoExpectations());
				}
				else if (algo is ClientSideSmartTWAP SessionCSSmartTWap)
				{
					if (algoInfo.StartedUTC != null)
					{
						await SetXAxisRange(algoInfo.StartedUTC.Value.ToLocalTime(), algoInfo.StartedUTC.Value.ToLocalTime().AddSeconds(SessionCSSmartTWap.GetParams().TotalTimeSpanInSeconds));
					}
					await BuildExpectations(SessionCSSmartTWap, SessionCSSmartTWap.GetAlgoExpectations());
				}

				await SetChartDataFromHistory(algo);

                // Cached algos are drawn from history only and receive no live events.
                if (!_algo.WasLoadedFromCache())
                {
					await _algo.SubscribeToInfoNotifications(SWSubscribeType.Subscribe, OnAlgoInfo);
					await _algo.SubscribeToFeedbackNotifications(SWSubscribeType.Subscribe, OnAlgoFeedback);
				}

				// Animation is switched on in the global Highcharts options only after the initial
				// data has been drawn.
				jsResult = $"Highcharts.setOptions({{plotOptions: {{series: {{animation: true}}}}}});"; 
				await RunJavascript(jsResult);
			}
			catch (Exception ex)
			{
				await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(PrivateInitialize));
				//swallow
			}
		}

		/// <summary>
		/// Times become milliseconds since DateTime.UnixEpoch. Subtract ignores DateTimeKind, so a
		/// local time counts in local wall-clock terms. Every x value in this control uses the same
		/// conversion, so axis bounds and points line up.
		/// </summary>
		private async Task SetXAxisRange(DateTime? startDate, DateTime? endDate)
		{
            // Both null changes nothing; when only one bound is given, only that bound is updated.
            if (startDate == null && endDate == null)
            {
				return;
            }
            else if(startDate != null && endDate != null)
			{
				double xAxisStartTime = startDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
				double xAxisEndTime = endDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

				string updateJS = $"Highcharts.charts[0].update({{" +
					$"xAxis: {{min: {xAxisStartTime}, " +
					$"max: {xAxisEndTime}}}" +
					$"}});";

				await this.RunJavascript(updateJS);
			}
			else if (startDate != null && endDate == null)
			{
				double xAxisStartTime = startDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

				string updateJS = $"Highcharts.charts[0].update({{" +
					$"xAxis: {{min: {xAxisStartTime}}}" +
					$"}});";

				await this.RunJavascript(updateJS);
			}
			else if (startDate == null && endDate != null)
			{
				double xAxisEndTime = endDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

				string updateJS = $"Highcharts.charts[0].update({{" +
					$"xAxis: {{max: {xAxisEndTime}}}" +
					$"}});";

				await this.RunJavascript(updateJS);
			}
		}

		/// <summary>
		/// Expectation keys are second offsets from the start time, so key 60 with a 10:00 start
		/// plots at 10:01. Before the algo starts, points are anchored at the current time and the
		/// x labels are hidden.
		/// </summary>
		private async Task BuildExpectations(ISessionAlgo sessionSmartTWap, SmartTWAPExpectations smartTWAPExpectations)
		{
			DateTime start = DateTime.UtcNow.ToLocalTime();

			AlgoInfoDTO algoInfo = sessionSmartTWap.GetAlgoInfo();
			if (algoInfo.StartedUTC != null)
			{
				start = algoInfo.StartedUTC.Value.ToLocalTime();

				await this.RunJavascript($"Highcharts.charts[0].update({{xAxis: {{labels: {{enabled: true}} }} }})");

			}
			else
			{
				await this.RunJavascript($"Highcharts.charts[0].update({{xAxis: {{labels: {{enabled: false}} }} }})");
			}

			// Clears only the target and band series before they are rebuilt.
			string jsResult = $"Highcharts.charts[0].series[{_seriesIndex_Target}].setData();";
			jsResult = jsResult + " " + $"Highcharts.charts[0].series[{_seriesIndex_TargetBand}].setData();";
			await this.RunJavascript(jsResult);
			
			List<string> jsResults = new List<string>();
			// Lower and Upper are indexed with each Target key, so both must contain every key or
			// the indexer throws KeyNotFoundException.
			foreach (int x in smartTWAPExpectations.Target.Keys)
			{
				DateTime dt = start.AddSeconds(x);
				double xPointTime = dt.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
				// Invariant formatting writes decimals with '.', which JavaScript needs regardless
				// of the UI culture.
				jsResults.Add(FormattableString.Invariant($"Highcharts.charts[0].series[{_seriesIndex_Target}].addPoint([{xPointTime},{smartTWAPExpectations.Target[x]}]);"));
				jsResults.Add(FormattableString.Invariant($"Highcharts.charts[0].series[{_seriesIndex_TargetBand}].addPoint([{xPointTime},{smartTWAPExpectations.Lower[x]},{smartTWAPExpectations.Upper[x]}]);"));
			}

			// All addPoint calls go in one script, which needs only one round trip through the
			// semaphore.
			string jsString = String.Join(' ', jsResults.ToArray());

			await this.RunJavascript(jsString);
		}

		/// <summary>
		/// Polls the page's isLoaded() every 20 ms for up to 10 seconds. ExecuteScriptAsync returns
		/// JSON, so a JavaScript true arrives as the string "true". The "" and "Disposed" results
		/// from RunJavascript just keep the loop going.
		/// </summary>
		private async Task WaitForLoad()
		{
			DateTime timeoutEndTime = DateTime.UtcNow.AddSeconds(10);
			string result = "";
			while (timeoutEndTime > DateTime.UtcNow && result != "true")
			{
				result = await RunJavascript("isLoaded()");
				await Task.Delay(20);
			}

            // A disposed control ends the wait quietly instead of throwing.
            if (result != "true" && !this.IsDisposed)
			{
				throw new TimeoutException("Time out waiting for algo chart to load");
			}


		}

		/// <summary>
		/// Only the server-side SmartTWAP redraws here, and only while its state is Running. The
		/// axis start comes from the event's StartedUTC, while the expectations come from the algo
		/// itself.
		/// </summary>
		private async Task OnAlgoInfo(AlgoInfoDTO info)
		{
			try
			{
				if (this._algo == null)
				{
					return;
				}
				if (this._algo is SmartTWAP SessionSmartTWAP)
				{
					if (SessionSmartTWAP.GetAlgoInfo().State == AlgorithmState.Running)
					{
						SmartTWAPParams smartParams = SessionSmartTWAP.GetParams();
						SmartTWAPExpectations smartExpectations = SessionSmartTWAP.GetAlgoExpectations();
						if (info.StartedUTC != null)
						{
							await SetXAxisRange(info.StartedUTC.Value.ToLocalTime(), info.StartedUTC.Value.ToLocalTime().AddSeconds(smartParams.TotalTimeSpanInSeconds));
						}

						await BuildExpectations(SessionSmartTWAP, smartExpectations);
					}
				}
			}
			catch (Exception ex)
			{
				await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnAlgoInfo));
				//swallow
			}
		}

		/// <summary>
		/// Fixed series positions in Highcharts.charts[0]; all setData, addPoint, highlight, toggle
		/// and colour calls address series through these.
		/// </summary>
		int _seriesIndex_TargetBand = 0;
		int _seriesIndex_Target = 1;
		int _seriesIndex_Actual = 2;
		int _seriesIndex_FilledPlusOpen = 3;


		/// <summary>
		/// Number of feedback points on the chart since the last history plot;
		/// SetChartDataFromHistory resets it.
		/// </summary>
		private int _algoFeedbackSnapshotsCurrentlyPlotted = 0;
		const int _maxAlgoFeedbackSnapshotsToPlot = 800;
		/// <summary>
		/// Drops events that arrive while no TWAP is bound, for example after Initialize has
		/// unbound it.
		/// </summary>
		private async Task OnAlgoFeedback(ExecutionAlgoFeedbackDTO feedback)
		{
			try
			{
				if (this._algo == null)
				{
					return;
				}
				await AddAlgoDataPoint(feedback);
			}
			catch (Exception ex)
			{
				await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnAlgoFeedback));
				//swallow
			}
		}

		/// <summary>
		/// Sets series opacity back to 1, so a following HighlightSeries starts from undimmed
		/// series.
		/// </summary>
		public async Task ClearHighlighting()
		{
			// Reset the opacity of all series
			string jsCode = @"Highcharts.charts[0].series.forEach(series => {
            if (series.index !== this.index) {
              series.update({
                opacity: 1
              })
            }
          });";

			await RunJavascript(jsCode);
		}

		/// <summary>
		/// Each highlight clears first, so only one series stands out at a time.
		/// </summary>
		public async Task HighlighSeries_TargetBand()
		{
			await ClearHighlighting();
			await HighlightSeries(_seriesIndex_TargetBand);
		}
		public async Task HighlighSeries_Target()
		{
			await ClearHighlighting();
			await HighlightSeries(_seriesIndex_Target);
		}
		public async Task HighlighSeries_Actual()
		{
			await ClearHighlighting();
			await HighlightSeries(_seriesIndex_Actual);
		}
		public async Task HighlighSeries_FilledPlusOpen()
		{
			await ClearHighlighting();
			await HighlightSeries(_seriesIndex_FilledPlusOpen);
		}
		/// <summary>
		/// Dims every series except the given index to 0.2 opacity.
		/// </summary>
		private async Task HighlightSeries(int seriesIndex)
		{
			string jsCode = $@"Highcharts.charts[0].series.forEach(series => {{
            if (series.index !== {seriesIndex}) {{
              series.update({{
                opacity: 0.2
              }})
            }}
          }});";

			await RunJavascript(jsCode);
		}


		public async Task ToggleSeriesEnabled_TargetBand()
		{
			await ToggleSeriesEnabled(_seriesIndex_TargetBand);
		}
		public async Task ToggleSeriesEnabled_Target()
		{
			await ToggleSeriesEnabled(_seriesIndex_Target);
		}
		public async Task ToggleSeriesEnabled_Actual()
		{
			await ToggleSeriesEnabled(_seriesIndex_Actual);
		}
		public async Task ToggleSeriesEnabled_FilledPlusOpen()
		{
			await ToggleSeriesEnabled(_seriesIndex_FilledPlusOpen);
		}
		/// <summary>
		/// Flips the visibility of the series at that index; a second call restores it.
		/// </summary>
		private async Task ToggleSeriesEnabled(int seriesIndex)
		{
			string jsCode = $@"Highcharts.charts[0].series.forEach(series => {{
            if (series.index === {seriesIndex}) {{
              series.setVisible(!series.visible);
            }}
          }});";

			await RunJavascript(jsCode);
		}

		/// <summary>
		/// The theme setters wait for the page and have no catch, so a call made before the page is
		/// ready can wait 10 seconds and then throw TimeoutException to the caller.
		/// </summary>
		public async Task ThemeSetBackColour(Color color)
		{
			await WaitForLoad();
			string themeJS = "Highcharts.charts[0].update({chart: {backgroundColor: '" + color.HexCode() + "'}});";
			await this.RunJavascript(themeJS);
		}
		public async Task ThemeSetTargetBandColour(Color color)
		{
			await WaitForLoad();
			string themeJS = $"Highcharts.charts[0].series[{_seriesIndex_TargetBand}].update({{color: '{color.HexCode()}'}});"; ;
			await this.RunJavascript(themeJS);
		}

		public async Task ThemeSetTargetColour(Color color)
		{
			await WaitForLoad();
			string themeJS = $"Highcharts.charts[0].series[{_seriesIndex_Target}].update({{color: '{color.HexCode()}'}});";
			await this.RunJavascript(themeJS);
		}
		public async Task ThemeSetActualColour(Color color)
		{
			await WaitForLoad();
			string themeJS = $"Highcharts.charts[0].series[{_seriesIndex_Actual}].update({{color: '{color.HexCode()}'}});"; ;
			await this.RunJavascript(themeJS);
		}
		public async Task ThemeSetFilledPlusOpenColour(Color color)
		{
			await WaitForLoad();
			string themeJS = $"Highcharts.charts[0].series[{_seriesIndex_FilledPlusOpen}].update({{color: '{color.HexCode()}'}});"; ;
			await this.RunJavascript(themeJS);
		}

		/// <summary>
		/// Applies one colour to the grid lines, axis lines and ticks of both axes in six updates.
		/// </summary>
		public async Task SetChartAxisColour(Color color)
		{
			await WaitForLoad();
			string chartAxisColour = $@"Highcharts.charts[0].update({{yAxis: {{gridLineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{gridLineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{yAxis: {{lineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{lineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{yAxis: {{tickColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{tickColor: '{color.HexCode()}'}}}});
";
			await this.RunJavascript(chartAxisColour);
		}


		/// <summary>
		/// Applies one colour to the legend items and to the labels of both axes.
		/// </summary>
		public async Task SetChartGeneralTextColour(Color color)
		{
			await WaitForLoad();
			string chartAxisColour = $@"Highcharts.charts[0].update({{legend: {{itemStyle: {{color: '{color.HexCode()}'}}}}}});
            Highcharts.charts[0].update({{yAxis: {{labels: {{style:{{color: '{color.HexCode()}'}}}}}}}});
            Highcharts.charts[0].update({{xAxis: {{labels: {{style:{{color: '{color.HexCode()}'}}}}}}}});
";
			await this.RunJavascript(chartAxisColour);
		}

	

		/// <summary>
		/// Replots the actual and filled-plus-open series from the full history, downsampled. The
		/// target is 800 points for a cached algo and round(800 / 1.5) = 533 for a live one, which
		/// leaves room for live points before the 800 limit. Example: 2000 live snapshots give
		/// ceiling(2000 / 533) = 4, so every fourth TWAP item is plotted, about 500 points.
		/// </summary>
		public async Task SetChartDataFromHistory(ISessionAlgo algo)
		{
			List<List<object>> dataPoints_FilledOnly = new List<List<object>>();
			List<List<object>> dataPoints_FilledPlusOpen = new List<List<object>>();

			decimal skipValue = algo.WasLoadedFromCache() ? _maxAlgoFeedbackSnapshotsToPlot : decimal.Round(_maxAlgoFeedbackSnapshotsToPlot / 1.5m);

            var histroy = algo.GetFeedbackSnapshotBases();

			// An empty history gives 0, raised to 1 below so that every item is plotted.
			decimal modValue = decimal.Ceiling(histroy.Count/skipValue);
			if (modValue < decimal.One)
			{
				modValue = decimal.One;
			}
			_algoFeedbackSnapshotsCurrentlyPlotted = 0;
			int index = 0;
			foreach (var item in histroy)
			{
				if (item is SmartTWAPFeedbackDTO twapDto)
				{
					// The index advances only over SmartTWAP items, while modValue comes from the
					// count of all snapshots.
					bool pointIndexIsAlignedWithSkipValue = index++ % modValue == decimal.Zero;
					if (pointIndexIsAlignedWithSkipValue)
					{
						_algoFeedbackSnapshotsCurrentlyPlotted++;
						double pointTime = item.FeedbackDateTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
						dataPoints_FilledOnly.Add(new List<object> { pointTime, twapDto.FilledVolumeAbs });
						// Filled plus open is filled volume plus the absolute unfilled active
						// volume, which for a short position is a negative number.
						dataPoints_FilledPlusOpen.Add(new List<object> { pointTime, twapDto.FilledVolumeAbs + Math.Abs(twapDto.UnfilledActiveVolume) });
					}
				}
			}

			// Each pair serializes as a JSON array [time, volume], and setData replaces the whole
			// series in one call.
			string jsResultFilled = $"Highcharts.charts[0].series[{_seriesIndex_Actual}].setData({JsonConvert.SerializeObject(dataPoints_FilledOnly)});";

			string jsResultFilledPlus = $"Highcharts.charts[0].series[{_seriesIndex_FilledPlusOpen}].setData({JsonConvert.SerializeObject(dataPoints_FilledPlusOpen)});";
			List<string> jsResults = new List<string>() { jsResultFilled, jsResultFilledPlus };
			string jsString = String.Join(' ', jsResults.ToArray());
			await this.RunJavascript(jsString);
		}

		/// <summary>
		/// Non-TWAP feedback is ignored. Rebuilds use the bound _algo, not the algo that produced
		/// this point.
		/// </summary>
		public async Task AddAlgoDataPoint(ExecutionAlgoFeedbackDTO newDataPoint)
		{
			//since we are updating highstock live with algo feedback events as the come from db
			//this means has  stock has a max points limit and will kill old points and re-scale
			try
			{
				SmartTWAPFeedbackDTO feedback = newDataPoint as SmartTWAPFeedbackDTO;
				if (feedback == null)
				{
					return;
				}
				this._algoFeedbackSnapshotsCurrentlyPlotted++;
				// Passing the limit replots the downsampled history, which resets the counter to
				// that plot's size, about 533 for a live algo; the new point is still appended
				// after that.
				if (this._algoFeedbackSnapshotsCurrentlyPlotted > _maxAlgoFeedbackSnapshotsToPlot)
				{
					//if we are going to breach the max allowed points (when using continualy refreshed strategy) then reset chart
					//otherwise if we use infinite mode then it'll get really busy really fast
					await SetChartDataFromHistory(this._algo);
				}

				List<string> jsResults = new List<string>();
				double pointTime = newDataPoint.FeedbackDateTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
				jsResults.Add(FormattableString.Invariant($"Highcharts.charts[0].series[{_seriesIndex_Actual}].addPoint([{pointTime},{feedback.FilledVolumeAbs}]);"));
				jsResults.Add(FormattableString.Invariant($"Highcharts.charts[0].series[{_seriesIndex_FilledPlusOpen}].addPoint([{pointTime},{feedback.FilledVolumeAbs + Math.Abs(feedback.UnfilledActiveVolume)}]);"));

				string jsString = String.Join(' ', jsResults.ToArray());

				await this.RunJavascript(jsString);
			}
			catch (Exception ex)
			{
				await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(AddAlgoDataPoint));
				//swallow
			}
		}


		/// <summary>
		/// Counts ObjectDisposedExceptions over the control's lifetime.
		/// </summary>
		private int _objectDisposedExceptionCounter = 0;
		/// <summary>
		/// Returns the script result as JSON text. It returns "" when the WebView is disposed or
		/// disposing, or when the script call failed and was logged, and "Disposed" when an
		/// ObjectDisposedException escapes.
		/// </summary>
		private async Task<string> RunJavascript(string JS)
		{
			try
			{
				await _webViewSemaphore.WaitAsync();
				try
				{
					// Checked while holding the semaphore, so no other script can be in flight
					// during the check.
					if (this.webView21.IsDisposed || this.webView21.Disposing)
					{
						return "";
					}
					string result = "";
					// The delegate writes its outcome into result through the closure; a failure
					// leaves it as "".
					Func<Task> action = async () =>
					{
						try
						{
							await this.webView21.EnsureCoreWebView2Async(null);
							result = await this.webView21.ExecuteScriptAsync(JS);
						}
						catch (Exception ex)
						{
							try
							{
								await WinFormsServiceProvider.Logger.Error_UI(ex, "RunJavascript");
								result = "";
							}
							catch (Exception)
							{
                                //swallow
                            }
						}
					};

					// WebView2 must be used on its UI thread. Invoke runs the delegate there and
					// hands back its Task, and awaiting that Task keeps the semaphore held until
					// the script has finished.
					if (this.InvokeRequired)
					{
						await (Task)this.Invoke(action);
					}
					else
					{
						await action();
					}

					return result;
				}
				finally
				{
					// Also runs on the early return for a disposed WebView, so the semaphore is
					// never left taken.
					_webViewSemaphore.Release();
				}
			}
			catch (ObjectDisposedException)
			{
				_objectDisposedExceptionCounter++;
				// Logs a warning on every fifth occurrence: the 5th, 10th, 15th and so on.
				if (_objectDisposedExceptionCounter % 5 == 0)
				{
					await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
				}
			}

			return "Disposed";
		}

		/// <summary>
		/// Unsubscribing comes first so that the feeds stop calling into a control that is being
		/// torn down.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			UnsubscribeFromAlgoFeeds();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The algo is captured into a local before the task starts, so setting _algo to null right
		/// afterwards in Initialize does not change which algo is unsubscribed. The task is not
		/// awaited, and its failures are ignored.
		/// </summary>
		private async void UnsubscribeFromAlgoFeeds()
		{
			try
			{
				if (_algo != null && _algo is ISessionAlgo executionAlgo)
				{
					_ = Task.Run(async () =>
					{
						try
						{
							await executionAlgo.SubscribeToInfoNotifications(SWSubscribeType.UnSubscribe, OnAlgoInfo);
							await executionAlgo.SubscribeToFeedbackNotifications(SWSubscribeType.UnSubscribe, OnAlgoFeedback);
						}
						catch (Exception)
						{
							//catch exceptions 
						}
					});
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(UnsubscribeFromAlgoFeeds));
				}
				catch (Exception )
				{
					//swallow if unable to log error
				}
			}
		}

		private System.ComponentModel.IContainer components;
		private WebView2 webView21;

		/// <summary>
		/// Fills the control with the WebView and hooks GeneralAlgoChart_Load to the Load event, so
		/// the page is built when the control first loads.
		/// </summary>
		private void InitializeComponent()
		{
			this.webView21 = new WebView2();
			((System.ComponentModel.ISupportInitialize)this.webView21).BeginInit();
			this.SuspendLayout();
			// 
			// webView21
			// 
			this.webView21.AllowExternalDrop = true;
			this.webView21.CreationProperties = null;
			this.webView21.DefaultBackgroundColor = Color.White;
			this.webView21.Dock = DockStyle.Fill;
			this.webView21.Location = new Point(0, 0);
			this.webView21.Name = "webView21";
			this.webView21.Size = new Size(454, 262);
			this.webView21.TabIndex = 0;
			this.webView21.ZoomFactor = 1D;
			// 
			// GeneralAlgoChart
			// 
			this.AutoScaleDimensions = new SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.webView21);
			this.Name = "GeneralAlgoChart";
			this.Size = new Size(454, 262);
			this.Load += new EventHandler(this.GeneralAlgoChart_Load);
			((System.ComponentModel.ISupportInitialize)this.webView21).EndInit();
			this.ResumeLayout(false);
		}
	}
}
