/*
 * Keeps the algo summary grid's rows in step with a list of display algos and cancels open orders
 * on chosen algos. AlgoDisplaySummary is the row model: UpdateAlgo copies values from a
 * DisplayAlgo and raises PropertyChanged only for the properties whose values changed.
 * UpdateAlgoRows compares the binding list with a filtered algo list by algo guid. It updates rows
 * that match, appends new ones, drops rows that are gone, and then applies any pending selection.
 * CancelOpenOrdersOnAlgos either sends the cancel to the DOM simulation or asks matching session
 * algos to cancel, then rebuilds the rows through UpdateAlgos.
 */
using Sandwich.ServiceProviders;
using System.ComponentModel;
using System.Windows.Forms;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Utilities.Algos;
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
            /// <summary>
            /// Replaced on every UpdateAlgo call, so the row always points at the latest
            /// DisplayAlgo, but no change notification is raised for it.
            /// </summary>
            public DisplayAlgo MainAlgo { get; private set; }
            public object ColumnOptions => null;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// PropertyChanged can have no subscribers yet here, so this first UpdateAlgo call only
            /// fills the fields.
            /// </summary>
            public AlgoDisplaySummary(DisplayAlgo algo)
            {
                UpdateAlgo(algo);
            }
            public List<string> UpdateAlgo(DisplayAlgo algo)
            {
                // Used as a set of property names, and the values are ignored. TryAdd keeps each
                // name once even when several branches add it, so one property is never notified
                // twice.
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
                    // A change to either Symbol or Type raises notifications for both.
                    fieldsToNotify.TryAdd(nameof(Type), "");
                }
                if (Type != algo.InstrumentKind)
                {
                    Type = algo.InstrumentKind;
                    fieldsToNotify.TryAdd(nameof(Type), "");
                    fieldsToNotify.TryAdd(nameof(Symbol), "");
                }
                if (Name != algo.AlgoName.ToString())
                {
                    Name = algo.AlgoName.ToString();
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
                // A null volume counts as 0, so going from null to 0 is not treated as a change.
                if (OrderQty != (algo.TotalOrderVolume ?? 0))
                {
                    OrderQty = algo.TotalOrderVolume ?? 0;
                    fieldsToNotify.TryAdd(nameof(OrderQty), "");
                }
                if (FilledQty != (algo.FilledQuantity ?? 0))
                {
                    FilledQty = algo.FilledQuantity ?? 0;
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

                MainAlgo = algo;

                // The button text is worked out from the whole algo, not from one field, so it is
                // compared after all the other fields.
                AlgoButtonText buttonText = SharedDisplayAlgoUIHelper.GetButtonText(algo);
                if (Button != buttonText)
                {
                    Button = buttonText;
                    fieldsToNotify.TryAdd(nameof(Button), "");
                }

                // Events fire only after every field is updated, so handlers read a consistent
                // row. The returned names tell the caller which properties changed.
                foreach (var kvp in fieldsToNotify)
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(kvp.Key));
                return fieldsToNotify.Keys.ToList();
            }

        }

        #endregion



        /// <summary>
        /// Cancels open orders for the given algos. Simulation goes through the DOM instead of the
        /// exchange. Otherwise session algos cancel their own orders.
        /// </summary>
        private async Task CancelOpenOrdersOnAlgos(List<DisplayAlgo> algos)
        {
            if (_simulation)
            {
                algos.ForEach(DOM_Algos.Instance.Sim_CancelOpenOrdersOnAlgos);
            }
            else
            {
                //Tell All SessionAlgos to cancel their Open Orders.
                foreach (var sessionAlgo in WinFormsServiceProvider.ExecutionAlgoManager.GetSessionAlgos().Where(x => algos.Count(y => y.AlgoGuid == x.GetAlgoGuid()) == 1))
                    await DOM_Algos.Instance.OnAlgoInfo(await sessionAlgo.CancelAllOpenOrdersForAlgoInTerminalStateAndReturnAlgoInfo());

                //Force a reset on the row states
                await this.UpdateAlgos(DOM_Algos.Instance.GetDisplayList());
            }
        }

        private void UpdateAlgoRows(BindingList<AlgoDisplaySummary> bindingList, List<DisplayAlgo> filteredAlgoList)
        {
            //The list of algos to remove
            var removeAlgos = bindingList.Select(x => x.Id).ToList();
            foreach (var algo in filteredAlgoList)
            {
                // SingleOrDefault throws if two rows share a guid, so at most one row per algo
                // must exist. Matching uses MainAlgo.AlgoGuid while removal uses Id; UpdateAlgo
                // sets both from the same AlgoGuid.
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


            // Whatever is left are rows whose algo is no longer in the filtered list.
            foreach (var algoToRemove in removeAlgos)
            {
                var currentRow = bindingList.SingleOrDefault(x => x.Id == algoToRemove);
                if (currentRow != null)
                    bindingList.Remove(currentRow);
            }

            // A pending selection is applied once, after the rows are in place, so the target row
            // can exist.
            if (_algoToSelectInMultiAlgoMode != Guid.Empty)
            {
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    var templateAlgo = row.DataBoundItem as AlgoDisplaySummary;
                    if (templateAlgo != null && templateAlgo.MainAlgo.AlgoGuid == _algoToSelectInMultiAlgoMode)
                    {
                        row.Selected = true;
                        // The row is still marked selected, but no event is raised when it was
                        // already the selected algo.
                        if (_selectedAlgo == templateAlgo)
                            break;
                        _selectedAlgo = templateAlgo;
                        OnSelectionChanged.Invoke(this, new AlgoSummaryEventArgs(_selectedAlgo?.Id ?? Guid.Empty));
                        break;
                    }
                }
                // Cleared even when no row matched, so a missing algo is not retried on later
                // updates.
                _algoToSelectInMultiAlgoMode = Guid.Empty;
            }
        }
    }
}
