/*
 * Keeps one shared, keyed set of balance rows for a grid and republishes it whenever balances
 * change. Live deltas arrive through the balances subscription set up in the private constructor
 * and are merged into the dictionary under a lock; after each merge the whole dictionary is pushed
 * as the display list and listeners are notified. A second path loads balances from a JSON file,
 * builds randomised copies of them, and replays those copies on a background loop through the same
 * merge. Optional timing counters measure how long each replayed merge takes.
 */
using System.Diagnostics;
using Newtonsoft.Json;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.ServiceProviders;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Tokens;

namespace Sandwich.PortfolioManager.Forms;

public class DOM_Balances : DisplayObjectManager<DisplayBalance>
{
    /// <summary>
    /// Lazily builds the single instance; the semaphore makes sure concurrent first callers share
    /// one object, and if construction throws the getter returns null.
    /// </summary>
    public static DOM_Balances Instance
    {
        get
        {
            _creationSemaphore.Wait();
            try
            {
                return _instance ??= new DOM_Balances();
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                _creationSemaphore.Release();
            }
        }
    }

    private static DOM_Balances _instance;

    private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);

    /// <summary>
    /// Rows keyed by UniqueId; every read and write inside the merge methods happens while
    /// _balancesLock is held.
    /// </summary>
    private Dictionary<int, DisplayBalance> _displayBalances = new();
    private bool _simInitialised = false;
    private readonly SemaphoreSlim _balancesLock = new SemaphoreSlim(1);

    /// <summary>
    /// Source balances loaded from the file; during replay it is swapped for the list currently
    /// being applied.
    /// </summary>
    private List<SWBalanceDTO> _balances;
    /// <summary>
    /// Snapshots built by PrecalculateLists that the simulation loop cycles through.
    /// </summary>
    private readonly List<List<SWBalanceDTO>> _precalculatedBalancesList = new();
    
    private DOM_Balances()
    {
        try
        {
            WinFormsServiceProvider.SWFunnel.SubscribeToBalances(SWSubscribeType.Subscribe, IncomingBalances);
        }
        catch (Exception e)
        {
            WinFormsServiceProvider.Logger?.Error(e, ".ctor");
        }
    }

    /// <summary>
    /// Added or updated entries go through UpdateBalances, which takes the lock itself, so the lock
    /// is only taken here for deletions. Unknown deleted ids are skipped, and listeners are
    /// notified after the lock is released.
    /// </summary>
    private async Task IncomingBalances(SWBalanceNotification balanceDeltas)
    {
        try
        {
            if (!balanceDeltas.AddedOrUpdated.IsNullOrEmpty())
                await UpdateBalances(balanceDeltas.AddedOrUpdated);
            if (balanceDeltas.Deleted.Count > 0)
            {
                await _balancesLock.WaitAsync();
                try
                {
                    foreach (SWBalanceDTO balance in balanceDeltas.Deleted)
                    {
                        if(_displayBalances.ContainsKey(balance.UniqueId))
                            _displayBalances.Remove(balance.UniqueId);
                    }
                    SetDisplayList(_displayBalances.Values.ToList());
                }
                finally
                {
                    _balancesLock.Release();
                }
                await RaiseDisplayListUpdated(this);
            }

        }
        catch (Exception e)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(e);
            }
            catch (Exception)
            { }
        }
    }

    /// <summary>
    /// Merge rule per entry: an unknown id is added only when IsNonZero is true, a known id is
    /// removed when IsNonZero is false and updated in place otherwise. A failing entry is reported
    /// and the rest still run; the list is rebuilt and the event raised once, while the lock is
    /// still held.
    /// </summary>
    private async Task UpdateBalances(List<SWBalanceDTO> newBalances)
    {
        await _balancesLock.WaitAsync();
        try
        {
            foreach (var balance in newBalances)
            {
                try
                {
                    var id = balance.UniqueId;

                    if (!_displayBalances.ContainsKey(id))
                    {
                        if (balance.IsNonZero())
                        {
                            var newBalance = new DisplayBalance(balance);
                            _displayBalances.Add(id, newBalance);
                        }
                    }
                    else if (!balance.IsNonZero())
                    {
                        _displayBalances.Remove(id);
                    }
                    else _displayBalances[id].Update(balance);
                }
                catch (Exception e)
                {
                    await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, LoggerLevel.Error);
                }
            }

            SetDisplayList(_displayBalances.Values.ToList());
            await RaiseDisplayListUpdated(this);
        }
        catch (Exception e)
        {
            await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, LoggerLevel.Error);
        }
        finally
        {
            _balancesLock.Release();
        }
    }

    private async Task InitialiseSim()
    {
        WinFormsServiceProvider.SWFunnel.SubscribeToBalances(SWSubscribeType.Subscribe, IncomingBalances);

        await Task.Delay(500);
        _simInitialised = true;

    }

    public int UpdateFrequencyInMilliseconds { get; set; }

    public async Task LoadFromFile()
    {
        await InitialiseSim();
        // The path is relative, so it resolves against the process working directory.
        var json = File.ReadAllText("Data\\Balances.json");
        _balances = JsonConvert.DeserializeObject<List<SWBalanceDTO>>(json);
        // Emptying the rows first means every loaded balance is built as a new DisplayBalance row.
        _displayBalances.Clear();
        await UpdateBalances(_balances);
    }

    /// <summary>
    /// Each snapshot draws 0 to 4 per balance: with changeItemCountBetweenLists a 0 drops the
    /// balance, so snapshot sizes differ; a 1 scales the amounts by random factors below 1 and
    /// stamps the time; any other draw keeps an unchanged copy.
    /// </summary>
    public int PrecalculateLists(int numberOfCollections, bool changeItemCountBetweenLists)
    {
        _precalculatedBalancesList.Clear();
        for (int i = 0; i < numberOfCollections; i++)
        {
            List<SWBalanceDTO> temps = new();
            foreach (var balance in _balances)
            {
                var changeStatus = Random.Shared.Next(5);
                if (!changeItemCountBetweenLists || changeStatus != 0)
                {
                    // The JSON round trip builds a new object, so scaling it never alters the
                    // entries in _balances.
                    var newBalance = JsonConvert.DeserializeObject<SWBalanceDTO>(JsonConvert.SerializeObject(balance));
                    if (changeStatus == 1)
                    {
                        newBalance.BaseCurrency_WalletBalance *= (decimal)(Random.Shared.NextDouble());
                        newBalance.BaseCurrency_Available *= (decimal)(Random.Shared.NextDouble());
                        newBalance.BaseCurrency_Available *= (decimal)(Random.Shared.NextDouble());
                        newBalance.LastUpdateTimeUTC = DateTime.UtcNow;
                    }
                    temps.Add(newBalance);
                }
            }
            _precalculatedBalancesList.Add(temps);
        }
        return _precalculatedBalancesList.Count;
    }

    private bool _isSimulationRunning = false;
    private int _simulationGeneration;
    public bool IsSimulating => _isSimulationRunning;

    public void ToggleSimulationState()
    {
        _isSimulationRunning = !_isSimulationRunning;
        // Bumping the generation makes an older loop, possibly still inside its delay, exit at its
        // next check even if the state is toggled back on quickly.
        _simulationGeneration++;
        if (_isSimulationRunning)
        {
            RunSimulationLoop();
        }
    }

    private void RunSimulationLoop()
    {
        var generation = _simulationGeneration;
        Task.Run(async () =>
        {
            var index = 0;
            // Index is advanced before use, so with three snapshots the order is 1, 2, 0, 1; with
            // one snapshot it stays at 0.
            while (_isSimulationRunning && generation == _simulationGeneration)
            {
                index++;
                if (index >= _precalculatedBalancesList.Count)
                    index = 0;
                _balances = _precalculatedBalancesList[index];

                if (RecordStats)
                {
                    UpdateStopWatch.Start();
                }

                await UpdateBalances(_balances);

                if (RecordStats)
                {
                    UpdateStopWatch.Stop();
                    NumberOfUpdatesRun++;
                }
                // Sets the pause between replayed updates; the time spent merging is added on top
                // of it.
                await Task.Delay(UpdateFrequencyInMilliseconds);

            }

        });
    }


    public void ToggleRecordStats()
    {
        RecordStats = !RecordStats;
        if (RecordStats)
        {
            ResetStats();
        }
    }

    /// <summary>
    /// RecordStats is switched off while the counters are cleared and then restored, so calling
    /// this from ToggleRecordStats keeps recording on.
    /// </summary>
    public void ResetStats()
    {
        var wasRecordStats = RecordStats;
        RecordStats = false;
        UpdateStopWatch.Reset();
        StartedRecordingStatsAt = DateTime.UtcNow;
        NumberOfUpdatesRun = 0;
        NumberOfUpdatesEnqueued = 0;
        RecordStats = wasRecordStats;
    }

    public bool RecordStats { get; set; }
    public int NumberOfUpdatesRun { get; set; }
    /// <summary>
    /// Never restarted between runs, so it accumulates the total merge time since the last reset.
    /// </summary>
    public Stopwatch UpdateStopWatch { get; } = new Stopwatch();
    public int NumberOfUpdatesEnqueued { get; set; }
    public DateTime StartedRecordingStatsAt { get; set; }
}
