using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Engine.Utilities.Reflection;
using System.ComponentModel;
using System.Linq;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange;

/// <summary>
/// Collects one backtest's parameters, daily R multiples and summary stats, and renders them as a
/// CSV header row and a matching data row.
/// </summary>
public class BacktestFeedback
{
	public List<Tuple<string, string>> Parameters { get; } = [];
	public List<DailyRMultipleReturn> DailyRMultiples { get; private set; } = [];
	public List<SummaryStat> SummaryStats { get; } = [];

	public void SetupParameters<T>(T poco)
	{
		var properties = ReflectionHelper<T>.Instance.GetPropertyInfosList();

		foreach (var property in properties)
		{
			// Filtering the params - only those that are not irrelevant from BrowsableAttribute perspective
			var nonBrowsable = property.GetCustomAttributes(false).Contains(BrowsableAttribute.No);

			if (!nonBrowsable)
			{
				var getter = ReflectionHelper<T>.Instance.GetGetter(property);
				// Null property values are written as "null" so the value row keeps one field per
				// parameter name.
				var value = getter(poco)?.ToString() ?? "null";

				Parameters.Add(new Tuple<string, string>(property.Name, value));
			}
		}
	}

	public void SetDailyRMultiples(List<DailyRMultipleReturn> rMultiples)
	{
		DailyRMultiples = rMultiples;
		// Stats are appended and SummaryStats is never cleared, so call this once per instance or
		// the header and payload gain a second set.
		CalculateSummaryStats();
	}

	private void CalculateSummaryStats()
	{
		SummaryStats.Add(new SummaryStat("Sum", DailyRMultiples.Sum(x => x.RMultiple)));
		SummaryStats.Add(new SummaryStat("Min", DailyRMultiples.Select(x => x.RMultiple).DefaultIfEmpty().Min()));
		SummaryStats.Add(new SummaryStat("Max", DailyRMultiples.Select(x => x.RMultiple).DefaultIfEmpty().Max()));

		var mean = DailyRMultiples.Select(x => x.RMultiple).DefaultIfEmpty().Average();
		SummaryStats.Add(new SummaryStat("Mean", mean));
		SummaryStats.Add(new SummaryStat("Median", DailyRMultiples.Select(x => x.RMultiple).Median()));

		var stDev = DailyRMultiples.Select(x => x.RMultiple).SampleStandardDeviation();
		SummaryStats.Add(new SummaryStat("StDev", stDev));

		if (stDev == 0)
		{
			// The equation for sharpe is (returns - riskFreeRate) / stdev
			// where riskFreeRate == 0 in this calculation, and we assume returns
			// are greater than 1. Otherwise this can go to infinity in this
			// scenario giving pathologically bad sharpe values.
			SummaryStats.Add(new SummaryStat("Sharpe", 0));
		}
		else
		{
			// Per-day mean over sample deviation, with no annualisation, e.g. mean 0.5 and stDev 2
			// give 0.25.
			SummaryStats.Add(new SummaryStat("Sharpe", mean / stDev));
		}

		// Only losing days count, measured around their own mean rather than zero, e.g. days -1
		// and -3 give about 1.414. Zero days are excluded.
		var downSideDeviation = DailyRMultiples.Where(x => x.RMultiple < 0).Select(x => x.RMultiple).SampleStandardDeviation();

		if (downSideDeviation == 0)
		{
			// The equation for sortino is (returns - riskFreeRate) / downSideDeviation
			// where riskFreeRate == 0 in this calculation, and we assume returns
			// are greater than 1. Otherwise this can go to infinity in this
			// scenario giving pathologically bad sortino values.
			SummaryStats.Add(new SummaryStat("Sortino", 0));
		}
		else
		{
			// Example: mean 0.5 over a downside deviation of 1.414 gives about 0.354.
			SummaryStats.Add(new SummaryStat("Sortino", mean / downSideDeviation));
		}

		// Check if DailyRMultiples is not empty to prevent division by zero
		if (DailyRMultiples.Count() > 0)
		{
			// Winning, losing, zero counts
			SummaryStats.Add(new SummaryStat("Winning %", (decimal)DailyRMultiples.Where(x => x.RMultiple > 0).Count() / DailyRMultiples.Count()));
			// These are fractions from 0 to 1, not percentages, e.g. 3 losing days of 10 give 0.3.
			// The three shares sum to 1.
			SummaryStats.Add(new SummaryStat("Losing %", (decimal)DailyRMultiples.Where(x => x.RMultiple < 0).Count() / DailyRMultiples.Count()));
			SummaryStats.Add(new SummaryStat("Zero %", (decimal)DailyRMultiples.Where(x => x.RMultiple == 0).Count() / DailyRMultiples.Count()));
			SummaryStats.Add(new SummaryStat("Num days", DailyRMultiples.Count()));
		}
		else
		{
			SummaryStats.Add(new SummaryStat("Winning %", 0));
			SummaryStats.Add(new SummaryStat("Losing %", 0));
			SummaryStats.Add(new SummaryStat("Zero %", 0));
			SummaryStats.Add(new SummaryStat("Num days", 0));
		}
	}

	/// <summary>
	/// Column order must match GetPayload. Fields are not quoted, so a comma inside a name or a
	/// formatted date shifts every later column.
	/// </summary>
	public string GetHeaderRow()
	{
		var key1 = string.Join(",", Parameters.Select(x => x.Item1));
		var key2 = string.Join(",", DailyRMultiples.Select(x => x.DateTime.ToString()));
		var key3 = string.Join(",", SummaryStats.Select(x => x.Name));
		// An empty part still contributes an empty field, e.g. with no parameters the row starts
		// with a comma.
		return string.Join(",", [key1, key3, key2]);
	}

	public string GetPayload()
	{
		var key1 = string.Join(",", Parameters.Select(x => x.Item2));
		var key2 = string.Join(",", DailyRMultiples.Select(x => x.RMultiple));
		var key3 = string.Join(",", SummaryStats.Select(x => x.Value));
		// Same part order as GetHeaderRow, so each value sits under its name.
		return string.Join(",", [key1, key3, key2]);
	}
}
