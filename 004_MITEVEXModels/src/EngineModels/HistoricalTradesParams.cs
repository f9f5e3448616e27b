/*
 * Carries the date range, instrument filters, progress callback and cancellation source for a
 * historical trades request.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class HistoricalTradesParams
{
	public DateTime StartDate { get; set; }
	public DateTime EndDate { get; set; }
	/// <summary>
	/// Both lists start empty, not null, so callers can add filters directly.
	/// </summary>
	public List<string> Instruments { get; set; } = new List<string>();
	public List<ExchangeInstrumentKind> InstrumentKinds { get; set; } = new List<ExchangeInstrumentKind>();
	public Action<string, string> Feedback { get; set; }
	public CancellationTokenSource CancellationTokenSource { get; set; }
	public int Counter { get; set; } = 1;
}
