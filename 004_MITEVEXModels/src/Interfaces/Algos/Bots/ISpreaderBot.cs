/*
 * Extends the bot contract with disposal, async subscriptions to spread order-book snapshots and
 * candle updates chosen by SWSubscribeType, and a synchronous candle read per Interval that
 * returns nested lists.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;

namespace MITEVEX.Models.Interfaces.Algos.Bots;

public interface ISpreaderBot : IBot, IDisposable
{
    public Task<bool> SubscribeToSpreadOrderBookSnapshots(
        SWSubscribeType subscribe,
        Func<SpreadOrderbookSnapshot, Task> callback
    );

    public Task<bool> SubscribeToSpreaderBotCandles(
        SWSubscribeType subscribe,
        Func<SpreadCandleDTOExtended, Task> callback
    );

    public List<List<SpreadCandleDTO>> GetCandles(Interval interval);
}
