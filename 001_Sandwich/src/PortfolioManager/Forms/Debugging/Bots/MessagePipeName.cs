/*
 * Names of the bot-debugging message pipes, covering orderbook snapshots, notifications, feedback,
 * candles and leg info.
 */
namespace Sandwich.PortfolioManager.Forms.Debugging.Bots
{
    public enum MessagePipeName
    {
        OnAnchorOrderbookSnapshot,
        OnContraOrderbookSnapshot,
        OnSpreadOrderbookSnapshots,
        OnBotInfoNotifications,
        OnSpreaderBotFeedback,
        OnBotFeedbackSnapshot,
        OnSpreaderBotSpreadCandles,
        OnSpreaderBotLegInfo,
        OnSpreaderBotLegFeedback
    }
}
