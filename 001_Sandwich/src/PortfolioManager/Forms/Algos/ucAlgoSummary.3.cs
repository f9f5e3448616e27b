using Sandwich.ServiceProviders;
using System.ComponentModel;
using System.Windows.Forms;
using MITEVEX.Engine.Algos.Execution;
using HtmlAgilityPack;
using System.Net.Http.Json;
using MITEVEX.Engine.Exchanges;
using System.Reflection.Metadata;
using System.ComponentModel.Design;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.Windows.Forms.VisualStyles;
using System.Runtime.CompilerServices;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class ucAlgoSummary : UserControl, IAlgoInsight
    {
        #region Display Classes

        private partial class AlgoDisplaySummary : INotifyPropertyChanged
        {
            public AlgoButtonText Button { get; set; }
            public string QuantityExchangeUnit { get; set; }
            public string BaseCurrency { get; set; }
            public DisplayAlgo MainAlgo { get; private set; }
            public object ColumnOptions => null;

            public event PropertyChangedEventHandler PropertyChanged;

            public AlgoDisplaySummary(DisplayAlgo algo)
            {
                UpdateAlgo(algo);
            }
            /// <summary>
            /// Copies fields from the algo and returns the names of properties that changed. Symbol
            /// and Type are always notified together, so a change to either repaints both. The key
            /// set keeps each name from being raised twice.
            /// </summary>
            public List<string> UpdateAlgo(DisplayAlgo algo)
            {
                Dictionary<string, string> fieldsToNotify = new();
                if (Id != algo.AlgoGuid)
                {
                    Id = algo.AlgoGuid;
                    fieldsToNotify.TryAdd(nameof(Id), "");
                }
                if (Symbol != algo.SymbolEx)
                {
                    Symbol = algo.SymbolEx;
                    fieldsToNotify.TryAdd(nameof(Symbol), "");
                    fieldsToNotify.TryAdd(nameof(Type), "");
                }
                if (Type != algo.InstrumentKind)
                {
                    Type = algo.InstrumentKind;
                    fieldsToNotify.TryAdd(nameof(Type), "");
                    fieldsToNotify.TryAdd(nameof(Symbol), "");
                }
                if (Name != algo.AlgoName)
                {
                    Name = algo.AlgoName;
                    fieldsToNotify.TryAdd(nameof(Name), "");
                }
                if (Exchange != algo.Exchange)
                {
                    Exchange = algo.Exchange;
                    fieldsToNotify.TryAdd(nameof(Exchange), "");
                }
                if (CreationSource != algo.CreationSource)
                {
                    CreationSource = algo.CreationSource;
                    fieldsToNotify.TryAdd(nameof(CreationSource), "");
                }
                if (Account != algo.AccountName)
                {
                    Account = algo.AccountName;
                    fieldsToNotify.TryAdd(nameof(Account), "");
                }
                if (OrderQty != algo.TotalOrderVolume)
                {
                    OrderQty = algo.TotalOrderVolume;
                    fieldsToNotify.TryAdd(nameof(OrderQty), "");
                }
                if (FilledQty != algo.FilledQuantity)
                {
                    FilledQty = algo.FilledQuantity;
                    fieldsToNotify.TryAdd(nameof(FilledQty), "");
                }
                if (State != algo.State)
                {
                    State = algo.State;
                    fieldsToNotify.TryAdd(nameof(State), "");
                }
                if (BuySell != algo.Side)
                {
                    BuySell = algo.Side;
                    fieldsToNotify.TryAdd(nameof(BuySell), "");
                }
                if (QuantityExchangeUnit != algo.QuantityExchangeUnit)
                {
                    QuantityExchangeUnit = algo.QuantityExchangeUnit;
                    fieldsToNotify.TryAdd(nameof(QuantityExchangeUnit), "");
                }
                if (BaseCurrency != algo.BaseCurrency)
                {
                    BaseCurrency = algo.BaseCurrency;
                    fieldsToNotify.TryAdd(nameof(BaseCurrency), "");
                }

                // MainAlgo must be set before the button is worked out, because the account
                // helpers read MainAlgo.Algo.ApiKeyUniqueId.
                MainAlgo = algo;

                // The order of checks matters. Cleared algos always offer Delete. For historic
                // algos, a missing account comes before loading, and loading comes before the
                // open-orders lookup, so orders are only checked on a loaded account.
                AlgoButtonText buttonText = AlgoButtonText.None;
                if (algo.IsCleared)
                {
                    buttonText = AlgoButtonText.Delete;
                }
                else if (algo.Algo is IHistoricAlgo historicAlgo)
                {
                    if (!historicAlgo.HadUnfilledOrders)
                        buttonText = AlgoButtonText.Delete;
                    else if (!AccountExists())
                        buttonText = AlgoButtonText.LoadAccount;
                    else if (AccountBusyLoading())
                        buttonText = AlgoButtonText.Loading;
                    else if (HistoricAlgoHasOpenOrders())
                        buttonText = AlgoButtonText.CancelOrders;
                    else
                        buttonText = AlgoButtonText.Delete;
                }
                else if (algo.Algo is ISessionAlgo sessionAlgo)
                {
                    // For session algos, the run state wins over unfilled orders. CancelOrders is
                    // offered only when the algo is neither Stopped nor Started.
                    if (algo.State == AlgorithmState.Stopped)
                        buttonText = AlgoButtonText.Start;
                    else if (algo.State == AlgorithmState.Running)
                        buttonText = AlgoButtonText.Stop;
                    else if (sessionAlgo.HasUnfilledOrders)
                        buttonText = AlgoButtonText.CancelOrders;
                    else
                        buttonText = AlgoButtonText.Clear;
                }
                if (Button != buttonText)
                {
                    Button = buttonText;
                    fieldsToNotify.TryAdd(nameof(Button), "");
                }

                foreach (var kvp in fieldsToNotify)
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(kvp.Key));
                return fieldsToNotify.Keys.ToList();
            }

            /// <summary>
            /// A missing account counts as not loading. AccountExists is checked first, so that
            /// case does not reach here.
            /// </summary>
            private bool AccountBusyLoading()
            {
                var account = SandwichManager.Instance.GetAccounts().FirstOrDefault(x => x.Key.UniqueId == MainAlgo.Algo.ApiKeyUniqueId);
                if (account == null)
                    return false;
                return new List<SandwichManager_Account_Status>() { SandwichManager_Account_Status.Refreshing, SandwichManager_Account_Status.Connecting, SandwichManager_Account_Status.Reconnecting }.Contains(account.Status);
            }

            private bool AccountExists()
            {
                return SandwichManager.Instance.GetAccounts().Exists(x => x.Key.UniqueId == MainAlgo.Algo.ApiKeyUniqueId);
            }
            /// <summary>
            /// An open order is one that is active on the algo's account and whose ClientOrderId
            /// belongs to the algo.
            /// </summary>
            private bool HistoricAlgoHasOpenOrders()
            {
                var account = SandwichManager.Instance.GetAccounts().FirstOrDefault(x => x.Key.UniqueId == MainAlgo.Algo.ApiKeyUniqueId);
                if (account == null)
                    return false;
                //Need to check if account has active orders associated with the algo
                return account.Orders.Where(x => x.IsActive()).Where(x => MainAlgo.Algo.ClientOrderIds.Contains(x.ClientOrderId)).Any();
            }
        }

        #endregion



        /// <summary>
        /// Cancels open orders for the given algos. Simulation goes through the DOM instead of the
        /// exchange. Otherwise session algos cancel their own orders, while historic algos have
        /// their active orders collected per account and sent as one batch.
        /// </summary>
        private async Task CancelOpenOrdersOnAlgos(List<DisplayAlgo> algos)
        {
            if (_simmulation)
            {
                DOM_Algos.Instance.Sim_CancelOpenOrdersOnAlgos(algos);
            }
            else
            {
                //Tell All SessionAlgos to cancel their Open Orders.
                foreach (var sessionAlgo in WinFormsServiceProvider.ExecutionAlgoManager.GetSessionAlgos().Where(x => algos.Count(y => y.AlgoGuid == x.Guid) == 1))
                    await sessionAlgo.CancelAllOpenOrders();

                //Tell Historical algos to cancel their orders
                var historicAlgos = (await WinFormsServiceProvider.ExecutionAlgoManager.GetLiteHistoricalAlgos()).Where(x => algos.Count(y => y.AlgoGuid == x.Guid) == 1);
                // With no historic algos there is nothing to batch, mark or refresh, so this
                // returns before the grid reset at the end.
                if (!historicAlgos.Any())
                    return;

                var accounts = SandwichManager.Instance.GetAccounts();
                var ordersByAccount = new Dictionary<string, List<SWOrder>>();
                foreach (var historicAlgo in historicAlgos)
                {
                    // A historic algo whose account is not loaded is skipped. It is still marked
                    // as having no unfilled orders below, even though none of its orders were
                    // cancelled.
                    var account = accounts.Where(x => x.Key.UniqueId == historicAlgo.ApiKeyUniqueId).FirstOrDefault();
                    if (account == null)
                        continue;
                    var orders = account.Orders.Where(x => x.IsActive()).Where(x => historicAlgo.ManagesClientOrderId(x.ClientOrderId)).ToList();
                    // Orders are grouped by account UniqueId, so several algos on one account add
                    // to a single list. Each cancel request carries that key.
                    if (ordersByAccount.TryGetValue(account.Key.UniqueId, out var accountOrders))
                        accountOrders.AddRange(orders);
                    else
                        ordersByAccount.Add(account.Key.UniqueId, orders);
                }

                var cancelOrders = new List<SWCancelOrder>();
                foreach (var kvp in ordersByAccount)
                {
                    foreach (var order in kvp.Value)
                        cancelOrders.Add(new SWCancelOrder() { ApiKeyUniqueId = kvp.Key, OrderId = order.Id, OrderActionSource = OrderActionSource.SpecificBotStop });
                }
                // All cancels go out in one call before any algo is marked, so the marking below
                // never runs ahead of the cancel request.
                await SandwichManager.Instance.CancelOrders(cancelOrders);
                // The short pause gives account order state time to change before the rows are
                // rebuilt. Without it, HistoricAlgoHasOpenOrders could still see the orders as
                // active and show CancelOrders again.
                await Task.Delay(500);

                //Mark algos as having no unfilled orders
                foreach (var historicAlgo in historicAlgos)
                {
                    // The flag must be cleared before the change notification and the grid reset.
                    // Otherwise UpdateAlgo still reads HadUnfilledOrders as true.
                    await WinFormsServiceProvider.ExecutionAlgoManager.MarkHistoricalAlgoAsNoUnfilledOrders(historicAlgo.Guid);
                    //Call algo changes on the manager
                    DOM_Algos.Instance.ManuallyNotifyAlgoChanged(historicAlgo.Guid);
                }

                //Force a reset on the row states
                this.UpdateAlgos(DOM_Algos.Instance.GetDisplayList());
            }
        }

        /// <summary>
        /// Brings the binding list in line with the filtered algos. Existing rows are updated in
        /// place, new algos are appended, and rows whose Id is absent from the filtered list are
        /// removed.
        /// </summary>
        private void UpdateAlgoRows(BindingList<AlgoDisplaySummary> bindingList, List<DisplayAlgo> filteredAlgoList)
        {
            //The list of algos to remove
            var removeAlgos = bindingList.Select(x => x.Id).ToList();
            foreach (var algo in filteredAlgoList)
            {
                // SingleOrDefault throws if two rows share a Guid, so the list must hold at most
                // one row per algo.
                var row = bindingList.SingleOrDefault(x => x.MainAlgo.AlgoGuid == algo.AlgoGuid);
                if (row != null)
                {
                    //update
                    if (removeAlgos.Contains(algo.AlgoGuid))
                        removeAlgos.Remove(algo.AlgoGuid);
                    row.UpdateAlgo(algo);
                }
                else
                {
                    //insert
                    bindingList.Add(new AlgoDisplaySummary(algo));

                }
            }


            foreach (var algoToRemove in removeAlgos)
            {
                // Removal goes by the row's cached Id, but matching above goes by
                // MainAlgo.AlgoGuid. The two stay equal because UpdateAlgo always syncs Id from
                // the algo.
                var currentRow = bindingList.SingleOrDefault(x => x.Id == algoToRemove);
                if (currentRow != null)
                    bindingList.Remove(currentRow);
            }

            // A pending selection is applied once after the rows are rebuilt and then cleared,
            // whether or not a matching row was found.
            if (_algoToSelectInMultiAlgoMode != Guid.Empty)
            {
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    var templateAlgo = row.DataBoundItem as AlgoDisplaySummary;
                    if (templateAlgo != null && templateAlgo.MainAlgo.AlgoGuid == _algoToSelectInMultiAlgoMode)
                    {
                        row.Selected = true;
                        // The event is raised only when the selection really changes, so a repeat
                        // of the same algo does not notify listeners again.
                        if (_selectedAlgo == templateAlgo)
                            break;
                        _selectedAlgo = templateAlgo;
                        OnSelectionChanged.Invoke(this, new AlgoSummaryEventArgs(_selectedAlgo?.Id ?? Guid.Empty));
                        break;
                    }
                }
                _algoToSelectInMultiAlgoMode = Guid.Empty;
            }
        }
    }
}
