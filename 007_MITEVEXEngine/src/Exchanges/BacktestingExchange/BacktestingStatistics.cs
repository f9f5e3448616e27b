/*
 * Plain result records for backtests: one R-multiple per trade with its time and symbol, one
 * R-multiple per day, and a named summary statistic. Each constructor sets every property, and the
 * properties stay settable afterwards.
 */
using System;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange
{
	public class TradeRMultipleReturn
	{
		public TradeRMultipleReturn(DateTime dateTime, string symbolSW, decimal rmultiple)
		{
			DateTime = dateTime;
			SymbolSW = symbolSW;
			RMultiple = rmultiple;
		}

		public DateTime DateTime { get; set; }
		public string SymbolSW { get; set; }
		public decimal RMultiple { get; set; }
	}

	public class DailyRMultipleReturn
	{
		public DailyRMultipleReturn(DateTime dateTime, decimal rmultiple)
		{
			DateTime = dateTime;
			RMultiple = rmultiple;
		}

		public DateTime DateTime { get; set; }
		public decimal RMultiple { get; set; }
	}

	public class SummaryStat
	{
		public SummaryStat(string name, decimal value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; set; }
		public decimal Value { get; set; }
	}
}
