/*
 * Holds the shared UI rules for algo rows: which action button an algo shows and its colour,
 * whether it may be removed or archived, and the start, stop, trade and detail actions.
 * GetButtonText is the central rule. StartAlgos and StopAlgos filter the selection through it, ask
 * the user to confirm, and then match the kept rows to session algos by guid. Account checks find
 * loaded exchanges by API key unique id, so algos loaded from cache depend on their account being
 * loaded. All members are static, and the only shared state is the colour table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Models;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities.Algos;

namespace Sandwich.PortfolioManager.Forms.Algos;

/// <summary>
/// One name/value row for a detail view; IsBest can only be set when the object is created, and the
/// label colour starts as the plain metrics colour.
/// </summary>
public class AlgoDetailDisplayPair
{
    public AlgoDetailDisplayPair(string name, string value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; private set; }
    public string Value { get; private set; }
    public bool IsBest { get; init; }

    public Color ValueLabelColor { get; set; } = ThemeColors.AlgoMetrics_PlainLabelValueForeColor;
}

public static class SharedDisplayAlgoUIHelper
{
    /// <summary>
    /// AlgoButtonText.None has no entry, so TryGetAlgoButtonColor returns false for it and the
    /// caller chooses a default.
    /// </summary>
    private static Dictionary<AlgoButtonText, Color> _algoButtonColors = new()
    {
        { AlgoButtonText.Stop, Color.Red },
        { AlgoButtonText.Delete, Color.FromArgb(127, 127, 127) },
        { AlgoButtonText.Start, ThemeColors.AlgoMetrics_MarketVWAPForeColor },
        { AlgoButtonText.CancelOrders, Color.DarkOrange },
        { AlgoButtonText.Archive, Color.FromArgb(127, 127, 127) },
        { AlgoButtonText.LoadAccount, ThemeColors.LoadingBlue },
        { AlgoButtonText.Loading, ThemeColors.LoadingBlue }
    };

    public static bool TryGetAlgoButtonColor(AlgoButtonText button, out Color color) =>
        _algoButtonColors.TryGetValue(button, out color);


    /// <summary>
    /// Collects the API key, exchange symbol and instrument kind that the DMA trade window needs. A
    /// live algo supplies them from its parameters. An algo loaded from cache only has info, so its
    /// account must be among the loaded exchanges, and the instrument kind comes from the bob for
    /// that exchange and site. A missing piece ends the method without a message, except an
    /// unloaded account, which shows an error.
    /// </summary>
    public static async Task TradeDMA(DisplayAlgo displayAlgo)
    {
        if (displayAlgo.Algo == null)
            return;

        MITEVEX.Models.DTO.Private.ApiKeyDTO apiKey = null;

        var symbolExchange = string.Empty;

        var instrumentKind = InstrumentKind.None;

        if (!displayAlgo.Algo.WasLoadedFromCache())
        {
            var args = displayAlgo.Algo.GetParamsBase();

            apiKey = args.ApiKeyDTO;
            symbolExchange = args.AccountInstrument.SymbolExchange;
            instrumentKind = args.AccountInstrument.InstrumentKind;
        }
        else
        {
            var info = displayAlgo.Algo.GetAlgoInfo();

            // SingleOrDefault throws if two loaded exchanges share the same unique id.
            var account =
                WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().SingleOrDefault(x =>
                    x.SWExchangeInfo.KeyDTO.UniqueId == info.ApiKeyUniqueId);

            if (account == null)
            {
                swMessageBox.Show(
                    $"This algo was started with account {info.AccountName} which is not loaded.{Environment.NewLine}Please load the account before trading on the account",
                    "Account not loaded", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            apiKey = account.SWExchangeInfo.KeyDTO;

            symbolExchange = info.SymbolExchange;

            var bob = await WinFormsServiceProvider.SubWay.GetBob(info.ExchangeName, account.SWExchangeInfo.KeyDTO.Site, true);

            // If the instrument is not found, instrumentKind stays None and the check below
            // returns before the window opens.
            if (bob.TryGetSWInstrument(info.SymbolSW, out var instrument))
            {
                if (instrument == null)
                    return;

                instrumentKind = instrument.InstrumentKind;
            }
        }

        if (apiKey == null)
            return;

        // The pattern rejects both null and empty symbols.
        if (symbolExchange is "" or null)
            return;

        if (instrumentKind == InstrumentKind.None)
            return;

        await frmSandwich.RunningInstance.ShowTradeDMA(apiKey, symbolExchange, instrumentKind, true);
    }

    /// <summary>
    /// Returns true only when the algo's account is loaded and its status is Initialising, Loading
    /// or Queued; an account that is not loaded counts as not busy.
    /// </summary>
    public static bool AccountBusyLoading(DisplayAlgo displayAlgo)
    {
        var account =
            WinFormsServiceProvider.SubWay.GetLoadedSWExchanges()
                .FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.UniqueId == displayAlgo.ApiKeyUniqueId);

        if (account == null)
            return false;

        return new List<SWExchangeLoadingStatus>
        {
            SWExchangeLoadingStatus.Initialising, SWExchangeLoadingStatus.Loading,
            SWExchangeLoadingStatus.Queued
        }.Contains(account.SWExchangeInfo.LoadingStatus);
    }

    public static bool AccountExists(DisplayAlgo displayAlgo)
    {
        var account =
            WinFormsServiceProvider.SubWay.GetLoadedSWExchanges()
                .Exists(x => x.SWExchangeInfo.KeyDTO.UniqueId == displayAlgo.ApiKeyUniqueId);

        return account;
    }

    /// <summary>
    /// Checks in priority order: archived comes first; then algos loaded from cache, decided by
    /// account state and order flags; then live algos, decided by state. A non-archived row with no
    /// Algo gets None. For example, a cached algo whose account is loaded and idle, with
    /// MayHaveUnfilledOrders true, gets CancelOrders.
    /// </summary>
    public static AlgoButtonText GetButtonText(DisplayAlgo algo)
    {
        var value = AlgoButtonText.None;

        if (algo.IsArchived)
            value = AlgoButtonText.Archive;
        else
        {
            if (algo.Algo == null)
                return value;

            if (algo.Algo.WasLoadedFromCache())
            {
                // LoadAccount must be checked before Loading, because AccountBusyLoading also
                // returns false for an account that is not loaded.
                if (!AccountExists(algo))
                    value = AlgoButtonText.LoadAccount;
                else if (AccountBusyLoading(algo))
                    value = AlgoButtonText.Loading;
                else if (algo?.MayHaveUnfilledOrders == true)
                    value = AlgoButtonText.CancelOrders;
                else value = AlgoButtonText.Delete;
            }
            else
            {
                // Ready maps to Start and Running to Stop. Any other state shows CancelOrders
                // while orders are still unfilled, otherwise Delete.
                if (algo.State == AlgorithmState.Ready)
                    value = AlgoButtonText.Start;
                else if (algo.State == AlgorithmState.Running)
                    value = AlgoButtonText.Stop;

                else if (algo.Algo.HasUnfilledOrders())
                    value = AlgoButtonText.CancelOrders;
                else
                    value = AlgoButtonText.Delete;
            }
        }

        return value;
    }

    /// <summary>
    /// True only for a removable algo that is not already archived.
    /// </summary>
    public static bool CanArchive(DisplayAlgo algo)
    {
        if (CanRemove(algo) && !algo.IsArchived)
            return true;

        return false;
    }


    /// <summary>
    /// An algo is removable if it is null, loaded from cache, or Ready. A Running algo is never
    /// removable. Any other state is removable only when no unfilled orders remain or a cancel-all
    /// has already been attempted.
    /// </summary>
    public static bool CanRemove(DisplayAlgo displayAlgo)
    {
        var algo = displayAlgo.Algo;

        if (algo == null)
            return true;

        if (algo.WasLoadedFromCache())
            return true;

        if (algo.GetAlgoInfo().State == AlgorithmState.Ready)
            return true;

        if (algo.GetAlgoInfo().State != AlgorithmState.Running)
        {
            if (!algo.HasUnfilledOrders() || displayAlgo.AttemptedToCancelAllOrdersInTerminalState)
                return true;
        }

        return false;
    }

    public static async Task LoadAccounts(List<DisplayAlgo> algos)
    {
        if (algos == null)
            return;

        // Passes one unique id per algo, duplicates included, to the shared account loader.
        await WinFormsAlgoUIHelper.LoadAccounts(algos.Select(x => x.ApiKeyUniqueId).ToList());
    }

    public static async Task StartAlgos(IEnumerable<DisplayAlgo> algos, bool areGrouped)
    {
        // Where is lazy, so GetButtonText runs again for the count below and again inside the guid
        // match for every session algo.
        algos = algos.Where(x => GetButtonText(x) == AlgoButtonText.Start);

        var count = algos.Count();

        if (count == 0)
        {
            swMessageBox.Show("There are no algos ready to start.", "Info");
            return;
        }

        var txt = "";

        if (areGrouped)
        {
            txt = "You have a group selected\n";
        }

        txt += $"Are you sure you want to start {count} algos?";

        if (swMessageBox.Show(
                txt,
                "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            return;
        }

        // A session algo is started only when exactly one filtered row carries its guid; a guid
        // selected twice is skipped.
        var algosToStart = WinFormsServiceProvider.ExecutionAlgoManager.GetSessionAlgos()
            .Where(x => algos.Count(y => y.AlgoGuid == x.GetAlgoInfo().AlgoGuid) == 1);

        // Starts run one after another, each awaited before the next begins.
        foreach (var algo in algosToStart)
        {
            await algo.Start();
        }

        // A status toast appears only when the online monitor's last check was not Online, so the
        // user learns the started algos may not be trading.
        if (WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck ==
            MITEVEX.Models.UtilitiesModels.OnlineStatus.Online)
            return;

        frmSandwich.RunningInstance.CreateAndShowAlgoOnlineStatusToast(WinFormsServiceProvider.OnlineMonitor
            .StatusAtLastCheck);
    }

    public static async Task StopAlgos(IEnumerable<DisplayAlgo> algos, bool areGrouped)
    {
        // An empty selection and a selection with no running algos get different messages, so the
        // empty check comes before the filter.
        if (algos.Count() == 0)
        {
            swMessageBox.Show("There are currently no selected algos.", "Info");
            return;
        }

        algos = algos.Where(x => GetButtonText(x) == AlgoButtonText.Stop);

        var count = algos.Count();

        if (count == 0)
        {
            swMessageBox.Show("There are currently no running algos.", "Info");
            return;
        }

        var txt = "";

        if (areGrouped)
        {
            txt = "You have a group selected\n";
        }

        txt += $"Are you sure you want to stop {count} algos?";

        if (swMessageBox.Show(
                txt,
                "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            return;
        }

        // Uses the same exactly-one-match rule as StartAlgos, applied to the rows filtered to
        // Stop.
        var algosToStop = WinFormsServiceProvider.ExecutionAlgoManager.GetSessionAlgos()
            .Where(x => algos.Count(y => y.AlgoGuid == x.GetAlgoInfo().AlgoGuid) == 1);

        var tasks = new List<Task>();

        // Unlike starting, all stop calls are created first and then awaited together, so the
        // stops run concurrently.
        foreach (var algo in algosToStop)
        {
            tasks.Add(algo.Stop(AlgorithmStopReason.Manually));
        }

        await Task.WhenAll(tasks).WithAggregatedExceptions();
    }

    public static async Task ShowAlgoDetail(DisplayAlgo algo)
    {
        if (algo == null)
            return;

        if (algo.Algo == null)
            return;
       
        // The child form is keyed by the algo guid, and the algo is passed to frmAlgoInsights as
        // its argument.
        ChildFormManager.Instance.ShowChildForm(algo.AlgoGuid, typeof(frmAlgoInsights),
            [algo.Algo]);
    }
}
