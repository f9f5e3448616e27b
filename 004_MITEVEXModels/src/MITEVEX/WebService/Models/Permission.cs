/*
 * Feature permissions with explicit numbers, so stored values stay fixed.
 */
namespace MITEVEX.WebService.Models;

public enum Permission
{
    DBUpload = 0,
    BotFatherMenuItem = 1,
    VALR = 2,
    Testing = 3,
    AltCoinTrader = 4,
    MarkSaysNo = 5,
    TestExchange = 6,
    DebuggingMenu = 7,
    SimExchange = 8,
    CanChangeBufferDiscardWork = 9,

    /// <summary>
    /// Value 10 is unassigned; numbering resumes at 11.
    /// </summary>
    IsExemptFromSigningBuilderCodes = 11,
    CustomMenuItem = 12,

    BinanceFeeBurn = 13, //Binance - manage fees in BNB
}
