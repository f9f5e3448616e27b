/*
 * Builds the Telegram balances screen. A button callback or the init command picks one of five
 * views. SendOrUpdateBalancesMessage then builds a fixed inline keyboard, calls the matching text
 * builder and hands the result to the base class to send or edit. Each text builder reads a
 * settings clone and the balances from TelegramDataProvider, drops dust and, if set, non-live
 * exchanges, then groups and sums user-currency NAV values. Tables sit between backticks so
 * Telegram shows them in monospace, which the padded column widths rely on. The chat-to-message
 * map is the only state kept between calls.
 */
using Telegram.BotAPI.AvailableTypes;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.TelegramBot.Controllers;

/// <summary>
/// Controller for the balances screen; it acts on button callbacks and passes on free-text
/// messages.
/// </summary>
public class BalancesTelegramController : BaseTelegramController
{
    /// <summary>
    /// The view names double as callback payloads: each button stores the enum name and
    /// HandleCallbackQuery parses it back, so renaming a member changes the callback data.
    /// </summary>
    public enum BalancesViewOptions
    {
        Summary,
        Coin,
        Exchange,
        Account,
        All
    }

    /// <summary>
    /// Message id per chat id, handed to the base-class helpers that check incoming callbacks and
    /// send or update the balances message.
    /// </summary>
    private SWConcDictionary<long, int> _chatIdToMessageId = new SWConcDictionary<long, int>();

    public BalancesTelegramController(ILogger logger, SubWay subWay, SWFunnel sWFunnel, IEngineSettingsService engineSettingsService) : base(logger, subWay, sWFunnel, engineSettingsService)
    {
    }

    /// <summary>
    /// Handles a press on the balances keyboard and redraws the message for the chosen view.
    /// </summary>
    public override async Task HandleCallbackQuery(CallbackQuery update, string path, CallbackQueryCallbackData data)
    {
        // A callback without a message or chat has nothing to update, so it is ignored.
        if (update.Message?.Chat == null) return;
        await EnsureExpectedMessageIdMatchesCallbackMessageId(_chatIdToMessageId, update, path);

        BalancesViewOptions response;
        // The parse result is not checked; on failure response keeps its default value, which is
        // the first member, Summary, so an unknown payload shows the summary.
        Enum.TryParse(data.Data, out response);
        await SendOrUpdateBalancesMessage(update.Message.Chat.Id, response);
    }

    /// <summary>
    /// Reports false for every text message; this screen is driven only by its buttons.
    /// </summary>
    public override Task<bool> HandleMessage(Message update)
    {
        return Task.FromResult(false);
    }

    /// <summary>
    /// Entry point for the screen, always opening on the summary view.
    /// </summary>
    public override async Task RunInitCommand(long chatId)
    {
        await SendOrUpdateBalancesMessage(chatId, BalancesViewOptions.Summary);
    }

    /// <summary>
    /// Nothing to release here; the message-id map is left as it is.
    /// </summary>
    public override Task CleanUp(long chatId)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Builds the keyboard, picks the text for the view and sends or updates the chat's message,
    /// returning the resulting Telegram message.
    /// </summary>
    private async Task<Telegram.BotAPI.AvailableTypes.Message> SendOrUpdateBalancesMessage(long chatId, BalancesViewOptions view)
    {
        // A label gets the check mark only when it is the active view; its callback data pairs the
        // "balances" path with the enum name, as read back by HandleCallbackQuery.
        InlineKeyboardButton btnSummary = new InlineKeyboardButton("💰 Summary " + (view == BalancesViewOptions.Summary ? "✅" : ""))
        {
            CallbackData = new CallbackQueryCallbackData("balances", BalancesViewOptions.Summary.ToString()).ToString()
        };

        InlineKeyboardButton btnAll = new InlineKeyboardButton("💰 All " + (view == BalancesViewOptions.All ? "✅" : ""))
        {
            CallbackData = new CallbackQueryCallbackData("balances", BalancesViewOptions.All.ToString()).ToString()
        };

        InlineKeyboardButton btnCoin = new InlineKeyboardButton("💰 Coin " + (view == BalancesViewOptions.Coin ? "✅" : ""))
        {
            CallbackData = new CallbackQueryCallbackData("balances", BalancesViewOptions.Coin.ToString()).ToString()
        };

        InlineKeyboardButton btnExchange = new InlineKeyboardButton("💰 Exchange " + (view == BalancesViewOptions.Exchange ? "✅" : ""))
        {
            CallbackData = new CallbackQueryCallbackData("balances", BalancesViewOptions.Exchange.ToString()).ToString()
        };

        InlineKeyboardButton btnAccount = new InlineKeyboardButton("💰 Account " + (view == BalancesViewOptions.Account ? "✅" : ""))
        {
            CallbackData = new CallbackQueryCallbackData("balances", BalancesViewOptions.Account.ToString()).ToString()
        };

        // Rows of two, two and one view buttons keep the keyboard compact.
        var inlineKeyboardButtonsRowOne = new List<InlineKeyboardButton>
        {
            btnSummary,
            btnAll
        };

        var inlineKeyboardButtonsRowTwo = new List<InlineKeyboardButton>
        {
            btnCoin,
            btnExchange
        };

        var inlineKeyboardButtonsRowThree = new List<InlineKeyboardButton>
        {
            btnAccount
        };

        // The shared home row from the base class always comes last.
        var inlineKeyboardButtons = new List<List<InlineKeyboardButton>>
        {
            inlineKeyboardButtonsRowOne, //Row 1 buttons
            inlineKeyboardButtonsRowTwo,
            inlineKeyboardButtonsRowThree,
            HomeButtonRow //Final Row Back Button
        };

        var messageText = "";

        //switch the text formatting before sending the response to the user
        switch (view)
        {
            case BalancesViewOptions.Coin:
                messageText = await GetBalanceByCoinMessageText();
                break;

            case BalancesViewOptions.Exchange:
                messageText = await GetBalanceByExchangeMessageText();
                break;

            case BalancesViewOptions.Account:
                messageText = await GetBalanceByAccountMessageText();
                break;

            case BalancesViewOptions.All:
                messageText = await GetBalanceAllMessageText();
                break;

            // Summary also serves as the fallback for any value not listed above.
            case BalancesViewOptions.Summary:
            default:
                messageText = await GetBalanceSummaryText();
                break;
        }

        // Passing the per-chat map lets the base helper work with the message stored for this
        // chat.
        return await BaseSendOrUpdate(_chatIdToMessageId, chatId, messageText, inlineKeyboardButtons);
    }

    /// <summary>
    /// Shows the grand total plus the single largest exchange and coin by user-currency NAV.
    /// </summary>
    private Task<string> GetBalanceSummaryText()
    {
        var settings = _engineSettingsService.GetEngineSettingsClone();
        var userCurrency = settings.UserBaseCurrency.ConvertToSymbolWherePossible();

        // The same two filters are repeated in every view builder, so all views count the same
        // balances.
        var filteredBalances = TelegramDataProvider.GetBalances(_sWFunnel);

        // A null NAV counts as 0 here, so such rows are dropped unless the dust limit is negative;
        // the absolute value keeps large negative balances.
        if (settings.HideDust) filteredBalances = filteredBalances.Where(x => Math.Abs(x.UserCurrency_NAV.GetValueOrDefault()) > settings.DustLimit);
        // When testnets are excluded, only Live sites remain.
        if (settings.TelegramSettings.ExcludeTestnets) filteredBalances = filteredBalances.Where(x => x.ExchangeSite == WebService.Models.ExchangeSite.Live);

        // Summing nullable values skips nulls, and an empty set sums to 0.
        var totalNAV = filteredBalances.Sum(x => x.UserCurrency_NAV);

        // This early return is what keeps the First() calls below from throwing on an empty
        // sequence.
        if (filteredBalances.Count() == 0) return Task.FromResult(GetHeaderText("💰 Balances Summary", "", true) + " You do not have any balances");

        // Groups by exchange name; sorting by name before the stable descending sort on NAV means
        // a tie goes to the alphabetically first exchange.
        var topExchange = filteredBalances.GroupBy(q => q.ExchangeName).OrderBy(g => g.Key)
                                            .Select(g => new
                                            {
                                                ExchangeName = g.First().ExchangeName,
                                                ExchangeSite = g.First().ExchangeSite,
                                                UserCurrency_NAV = g.Sum(p => p.UserCurrency_NAV)
                                            }).OrderByDescending(x => x.UserCurrency_NAV).First();

        // Same tie rule for coins, grouped by BaseCurrency but labelled with
        // BaseCurrencyToDisplay.
        var topCoin = filteredBalances.GroupBy(q => q.BaseCurrency).OrderBy(g => g.Key)
                                                .Select(g => new
                                                {
                                                    BaseCurrency = g.First().BaseCurrencyToDisplay,
                                                    UserCurrency_NAV = g.Sum(p => p.UserCurrency_NAV)
                                                }).OrderByDescending(x => x.UserCurrency_NAV).First();

        // One width for both names so the two amounts line up; e.g. a 7-character short exchange
        // name and a 4-character coin give 7.
        var maxLength = topExchange.ExchangeName.GetShortExchangeName().Length > topCoin.BaseCurrency.Length ? topExchange.ExchangeName.GetShortExchangeName().Length : topCoin.BaseCurrency.Length;

        // The _TestNet suffix is added after the padded name, only for Test sites.
        var strResponse = $"{GetHeaderText("💰 Balances Summary", "", true)}\r\n`\r\n" +
            $"Total:        {userCurrency}{totalNAV.FormatValue(TelegramFormatting.Magnitude)}\r\n" +
            $"Top Exchange: {topExchange.ExchangeName.GetShortExchangeName().TruncateAndStuff(maxLength)}{(topExchange.ExchangeSite == WebService.Models.ExchangeSite.Test ? "_TestNet" : "")} ({userCurrency}{topExchange.UserCurrency_NAV.FormatValue(TelegramFormatting.Magnitude)})\r\n" +
            $"Top Coin:     {topCoin.BaseCurrency.TruncateAndStuff(maxLength)} ({userCurrency}{topCoin.UserCurrency_NAV.FormatValue(TelegramFormatting.Magnitude)})`\r\n" +
            $"\r\nBalances can be viewed as a summary or aggregated by one of the below categories:";

        return Task.FromResult(strResponse);
    }

    /// <summary>
    /// Lists the five coins with the largest user-currency NAV, each with its own amount and its
    /// value, then an Other line and the total.
    /// </summary>
    private Task<string> GetBalanceByCoinMessageText()
    {
        var settings = _engineSettingsService.GetEngineSettingsClone();
        var userCurrency = settings.UserBaseCurrency.ConvertToSymbolWherePossible();

        var filteredBalances = TelegramDataProvider.GetBalances(_sWFunnel);

        if (settings.HideDust) filteredBalances = filteredBalances.Where(x => Math.Abs(x.UserCurrency_NAV.GetValueOrDefault()) > settings.DustLimit);
        if (settings.TelegramSettings.ExcludeTestnets) filteredBalances = filteredBalances.Where(x => x.ExchangeSite == WebService.Models.ExchangeSite.Live);

        var totalNAV = filteredBalances.Sum(x => x.UserCurrency_NAV);

        // Returns before Max is called below, which would throw on no coins.
        if (filteredBalances.Count() == 0) return Task.FromResult(GetHeaderText("💰 Balances by Coin", "(Top 5)", true) + "\r\n\r\nYou do not have any balances");

        // One entry per BaseCurrency, with both the native amount and the user-currency value
        // summed across exchanges and accounts.
        var groupedBalances = filteredBalances.GroupBy(q => q.BaseCurrency).OrderBy(g => g.Key)
                                                .Select(g => new
                                                {
                                                    BaseCurrencyToDisplay = g.First().BaseCurrencyToDisplay,
                                                    BaseCurrency = g.First().BaseCurrencyToDisplay,
                                                    UserCurrency_NAV = g.Sum(p => p.UserCurrency_NAV),
                                                    BaseCurrency_NAV = g.Sum(p => p.BaseCurrency_NAV)
                                                });

        // Take(5) on a descending order; with five or fewer coins all are shown and Other sums
        // nothing, giving 0.
        var topCoin = groupedBalances.OrderByDescending(x => x.UserCurrency_NAV).Take(5);

        // Other sums every group left out of the top five; e.g. seven coins give five rows here
        // and the remaining two summed into this one value.
        var others = groupedBalances.Where(x => !topCoin.Any(y => y.BaseCurrency == x.BaseCurrency)).Sum(x => x.UserCurrency_NAV);

        // The width is taken from the whole "coin: amount" text, e.g. "BTC: 1.5" is 8, so the
        // user-currency column starts at the same place on each row.
        var maxLength = topCoin.Max(x => $"{x.BaseCurrencyToDisplay}: {x.BaseCurrency_NAV.FormatValue(TelegramFormatting.Magnitude)}".Length);

        // The opening backtick starts the monospace block that the backtick before the footer
        // closes.
        var strResponse = $"{GetHeaderText("💰 Balances by Coin", "(Top 5)", true)}\r\n\r\n`";
        foreach (var coin in topCoin)
        {
            var pair = $"{coin.BaseCurrencyToDisplay}: {coin.BaseCurrency_NAV.FormatValue(TelegramFormatting.Magnitude)}";
            pair = pair.TruncateAndStuff(maxLength);
            pair += $" : {userCurrency}{coin.UserCurrency_NAV.FormatValue(TelegramFormatting.Magnitude)}";
            strResponse += pair;
            strResponse += Environment.NewLine;
        }
        // Other and Total are padded to the same width as the coin rows.
        strResponse += "Other".TruncateAndStuff(maxLength) + $" : {userCurrency}{others.FormatValue(TelegramFormatting.Magnitude)}";
        strResponse += Environment.NewLine;
        strResponse += Environment.NewLine;
        strResponse += "Total".TruncateAndStuff(maxLength) + $" : {userCurrency}{totalNAV.FormatValue(TelegramFormatting.Magnitude)}";
        strResponse += "`\r\n" +
            $"\r\nBalances can be viewed as a summary or aggregated by one of the below categories:";

        return Task.FromResult(strResponse);
    }

    /// <summary>
    /// Groups balances by API key and lists the five largest accounts by user-currency NAV, then
    /// Other and the total.
    /// </summary>
    private Task<string> GetBalanceByAccountMessageText()
    {
        // Account names use a fixed column of 15 rather than a measured width.
        var nameWidth = 15;
        var settings = _engineSettingsService.GetEngineSettingsClone();
        var userCurrency = settings.UserBaseCurrency.ConvertToSymbolWherePossible();

        var filteredBalances = TelegramDataProvider.GetBalances(_sWFunnel);

        if (settings.HideDust) filteredBalances = filteredBalances.Where(x => Math.Abs(x.UserCurrency_NAV.GetValueOrDefault()) > settings.DustLimit);
        if (settings.TelegramSettings.ExcludeTestnets) filteredBalances = filteredBalances.Where(x => x.ExchangeSite == WebService.Models.ExchangeSite.Live);

        var totalNAV = filteredBalances.Sum(x => x.UserCurrency_NAV);

        if (filteredBalances.Count() == 0) return Task.FromResult(GetHeaderText("💰 Balances by Account", "(Top 5)", true) + "\r\n\r\nYou do not have any balances");

        // Grouping by the key id keeps accounts apart even when they share a name; the first row's
        // AccountName labels the group.
        var groupedBalances = filteredBalances.GroupBy(q => q.ApiKeyUniqueId).OrderBy(g => g.Key)
                                                .Select(g => new
                                                {
                                                    AccountName = g.First().AccountName,
                                                    UserCurrency_NAV = g.Sum(p => p.UserCurrency_NAV)
                                                });

        // Largest five accounts by summed value.
        var topAccounts = groupedBalances.OrderByDescending(x => x.UserCurrency_NAV).Take(5);

        // Other is summed from individual rows whose account name matches none of the five shown
        // names.
        var others = filteredBalances.Where(x => !topAccounts.Any(y => y.AccountName == x.AccountName)).Sum(x => x.UserCurrency_NAV);

        var strResponse = $"{GetHeaderText("💰 Balances by Account", "(Top 5)", true)}\r\n\r\n`";
        foreach (var coin in topAccounts)
        {
            strResponse += $"{coin.AccountName.TruncateAndStuff(nameWidth)} : {userCurrency}{coin.UserCurrency_NAV.FormatValue(TelegramFormatting.Magnitude)}";
            strResponse += Environment.NewLine;
        }
        strResponse += "Other".TruncateAndStuff(nameWidth) + $" : {userCurrency}{others.FormatValue(TelegramFormatting.Magnitude)}";
        strResponse += Environment.NewLine;
        strResponse += Environment.NewLine;
        strResponse += "Total".TruncateAndStuff(nameWidth) + $" : {userCurrency}{totalNAV.FormatValue(TelegramFormatting.Magnitude)}";
        strResponse += "`\r\n" +
            $"\r\nBalances can be viewed as a summary or aggregated by one of the below categories:";

        return Task.FromResult(strResponse);
    }

    /// <summary>
    /// Same layout as the account view, grouped by exchange name and labelled with the short
    /// exchange name.
    /// </summary>
    private Task<string> GetBalanceByExchangeMessageText()
    {
        var settings = _engineSettingsService.GetEngineSettingsClone();
        var userCurrency = settings.UserBaseCurrency.ConvertToSymbolWherePossible();

        var filteredBalances = TelegramDataProvider.GetBalances(_sWFunnel);

        if (settings.HideDust) filteredBalances = filteredBalances.Where(x => Math.Abs(x.UserCurrency_NAV.GetValueOrDefault()) > settings.DustLimit);
        if (settings.TelegramSettings.ExcludeTestnets) filteredBalances = filteredBalances.Where(x => x.ExchangeSite == WebService.Models.ExchangeSite.Live);

        var totalNAV = filteredBalances.Sum(x => x.UserCurrency_NAV);

        if (filteredBalances.Count() == 0) return Task.FromResult(GetHeaderText("💰 Balances by Exchange", "(Top 5)", true) + "\r\n\r\nYou do not have any balances");

        var groupedBalances = filteredBalances.GroupBy(q => q.ExchangeName).OrderBy(g => g.Key)
                                                .Select(g => new
                                                {
                                                    ExchangeName = g.First().ExchangeName,
                                                    UserCurrency_NAV = g.Sum(p => p.UserCurrency_NAV)
                                                });

        var topExchanges = groupedBalances.OrderByDescending(x => x.UserCurrency_NAV).Take(5);

        var others = filteredBalances.Where(x => !topExchanges.Any(y => y.ExchangeName == x.ExchangeName)).Sum(x => x.UserCurrency_NAV);

        // The width follows the longest short name among the exchanges shown.
        var maxLength = topExchanges.Max(x => x.ExchangeName.GetShortExchangeName().Length);
        // Kept at 5 or more so the "Other" and "Total" labels, both five characters, fit the
        // column.
        if (maxLength < 5) maxLength = 5;

        var strResponse = $"{GetHeaderText("💰 Balances by Exchange", "(Top 5)", true)}\r\n\r\n`";
        foreach (var coin in topExchanges)
        {
            strResponse += $"{coin.ExchangeName.GetShortExchangeName().TruncateAndStuff(maxLength)} : {userCurrency}{coin.UserCurrency_NAV.FormatValue(TelegramFormatting.Magnitude)}";
            strResponse += Environment.NewLine;
        }
        strResponse += "Other".TruncateAndStuff(maxLength) + $" : {userCurrency}{others.FormatValue(TelegramFormatting.Magnitude)}";
        strResponse += Environment.NewLine;
        strResponse += Environment.NewLine;
        strResponse += "Total".TruncateAndStuff(maxLength) + $" : {userCurrency}{totalNAV.FormatValue(TelegramFormatting.Magnitude)}";
        strResponse += "`\r\n" +
            $"\r\nBalances can be viewed as a summary or aggregated by one of the below categories:";

        return Task.FromResult(strResponse);
    }

    /// <summary>
    /// Lists every remaining balance, nested by exchange and then by instrument kind, with
    /// abbreviated amounts and one grand total.
    /// </summary>
    private Task<string> GetBalanceAllMessageText()
    {
        var settings = _engineSettingsService.GetEngineSettingsClone();
        var userCurrency = settings.UserBaseCurrency.ConvertToSymbolWherePossible();

        var filteredBalances = TelegramDataProvider.GetBalances(_sWFunnel);

        if (settings.HideDust) filteredBalances = filteredBalances.Where(x => Math.Abs(x.UserCurrency_NAV.GetValueOrDefault()) > settings.DustLimit);
        if (settings.TelegramSettings.ExcludeTestnets) filteredBalances = filteredBalances.Where(x => x.ExchangeSite == WebService.Models.ExchangeSite.Live);

        var totalNAV = filteredBalances.Sum(x => x.UserCurrency_NAV);

        // The empty case returns a header and a no-balances notice.
        if (filteredBalances.Count() == 0) return Task.FromResult(GetHeaderText("💰 Balances by Exchange", "(All)", true) + "\r\n\r\nYou do not have any balances");

        var strResponse = GetHeaderText("💰 Balances", "(All)", true) + "\r\n" + "`";
        // Exchanges appear in the order they first occur in the filtered balances.
        foreach (var exchange in filteredBalances.GroupBy(x => x.ExchangeName))
        {
            // The width comes from the longest BaseCurrency across all filtered balances, not just
            // this exchange, so coin columns line up in every block; the floor of 5 applies as in
            // the exchange view.
            var maxLength = filteredBalances.Max(x => x.BaseCurrency.Length);
            if (maxLength < 5) maxLength = 5;

            var exchangeTotal = exchange.Sum(x => x.UserCurrency_NAV);

            strResponse += Environment.NewLine;
            // Each exchange header carries its own subtotal in the abbreviated format.
            strResponse += $"{exchange.Key.GetShortExchangeName()} ({userCurrency}{exchangeTotal.FormatValue(TelegramFormatting.Abbreviated)})";

            strResponse += Environment.NewLine;

            // Rows are sorted by NAV before grouping, and GroupBy keeps first-occurrence order, so
            // the instrument kind holding the largest balance comes first.
            foreach (var instrument in exchange.OrderByDescending(x => x.UserCurrency_NAV).GroupBy(x => x.ExchangeInstrumentKindToDisplay))
            {
                strResponse += " " + instrument.Key;

                strResponse += Environment.NewLine;

                // Within a kind, coins run from largest to smallest value; the two-space indent
                // nests them under the one-space kind label.
                foreach (var coin in instrument.OrderByDescending(x => x.UserCurrency_NAV))
                {
                    strResponse += $"  {coin.BaseCurrency.ToString().TruncateAndStuff(maxLength)} : {userCurrency}{coin.UserCurrency_NAV.FormatValue(TelegramFormatting.Abbreviated)}";
                    strResponse += Environment.NewLine;
                }
            }
        }

        strResponse += Environment.NewLine;

        // The grand total uses the Magnitude format like the other views, unlike the abbreviated
        // per-row amounts.
        strResponse += "Total" + $" : {userCurrency}{totalNAV.FormatValue(TelegramFormatting.Magnitude)}";
        strResponse += "`\r\n" +
            $"\r\nBalances can be viewed as a summary or aggregated by one of the below categories:";

        return Task.FromResult(strResponse);
    }
}
