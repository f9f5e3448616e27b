/*
 * A bindable model for a dialog that adjusts the margin on one position. Its setters raise
 * PropertyChanged on the form's UI thread, and they also notify the display strings that read the
 * changed value. On construction it subscribes to the manager's position and balance events, and
 * each event goes through an overridable hook that by default calls the abstract Refresh, where
 * subclasses set the margin, maximum and liquidation values. TransferMargin sends a signed amount
 * to the exchange and shows the outcome as a toast. Dispose detaches the event handlers from the
 * singleton.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Forms.ToastNotifications;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    /// <summary>
    /// Subclasses supply Refresh and may override the two update hooks and the margin precision.
    /// </summary>
    internal abstract class AdjustMargin_Base : INotifyPropertyChanged, IDisposable
    {
        public SWPosition Position { get; private set; }
        public SandwichManager_Account Account { get; private set; }
        Form? _frm;

        IncDec _increaseDecrease;
        /// <summary>
        /// The setter also notifies Description, Max_Description and Max_String, because each of
        /// them reads the direction.
        /// </summary>
        public IncDec IncreaseDecrease
        {
            get
            {
                return _increaseDecrease;
            }
            set
            {
                _increaseDecrease = value;
                OnPropertyChanged(nameof(IncreaseDecrease));
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(Max_Description));
                OnPropertyChanged(nameof(Max_String));
            }
        }

        /// <summary>
        /// Rounds the value for display first, then uses the decimal count of the rounded result as
        /// the N-format precision, so the text shows exactly the digits that are left after
        /// rounding.
        /// </summary>
        protected string FormatNumberToMagnitude(decimal value)
        {
            decimal rounded = NumberUtils.RoundDecimalForDisplay(value);
            int decimals = NumberUtils.GetDecimals(rounded);

            return rounded.ToString($"N{decimals}");
        }

        public string Description
        {
            get
            {
                return $"{IncreaseDecrease} Margin on {Position.SymbolExchange}";
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// An empty name returns without raising anything.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            try
            {
                if (propertyName == "")
                {
                    return;
                }

                // When called from a worker thread, the method re-enters itself through Invoke so
                // that bound handlers run on the form's thread.
                if (_frm.InvokeRequired)
                {
                    _frm.Invoke(new Action(() =>
                    {
                        OnPropertyChanged(propertyName);
                    }));
                    return;
                }
                PropertyChanged?.Invoke(this, new(propertyName));
            }
            catch (ObjectDisposedException)
            {

            }
        }


        public string CurrentMargin_String
        {
            get
            {
                // The precision comes from MarginIncreaseDecimals, so with the default of 2 a
                // value of 12.5 shows as "12.50" followed by a space and the currency.
                return CurrentMargin_Value.ToString($"N{MarginIncreaseDecimals()}") + " " + CurrentMargin_Currency;
            }
        }

        decimal _currentMargin_Value;
        public decimal CurrentMargin_Value
        {
            get
            {
                return _currentMargin_Value;
            }
            set
            {
                _currentMargin_Value = value;
                OnPropertyChanged(nameof(CurrentMargin_Value));
                OnPropertyChanged(nameof(CurrentMargin_String));
            }
        }

        string? _currentMargin_Currency;
        public string? CurrentMargin_Currency
        {
            get
            {
                return _currentMargin_Currency;
            }
            set
            {
                _currentMargin_Currency = value;
                OnPropertyChanged(nameof(CurrentMargin_Currency));
                OnPropertyChanged(nameof(CurrentMargin_String));
            }
        }

        public string Max_Description
        {
            get
            {
                return $"Max. {IncreaseDecrease}";
            }
        }

        public string Max_String
        {
            get
            {
                string result = "";

                if (Max.HasValue)
                {
                    result = Max.Value.ToString($"N{MarginIncreaseDecimals()}") + " " + Max_Currency;
                }
                else
                {
                    // With no known maximum, the text shows a dash followed by the currency.
                    result = "- " + Max_Currency;
                }

                return result;
            }
        }

        string? _max_Currency;
        public string? Max_Currency
        {
            get
            {
                return _max_Currency;
            }
            set
            {
                _max_Currency = value;
                OnPropertyChanged(nameof(Max_Currency));
                OnPropertyChanged(nameof(Max_String));
            }
        }

        decimal? _max_Increase;
        public decimal? Max_Increase
        {
            get
            {
                return _max_Increase;
            }
            set
            {
                _max_Increase = value;
                OnPropertyChanged(nameof(Max_Increase));
                // Max_String reads this value through Max, so it must be notified as well.
                OnPropertyChanged(nameof(Max_String));
            }
        }

        decimal? _max_Decrease;
        public decimal? Max_Decrease
        {
            get
            {
                return _max_Decrease;
            }
            set
            {
                _max_Decrease = value;
                OnPropertyChanged(nameof(Max_Decrease));
                OnPropertyChanged(nameof(Max_String));
            }
        }

        /// <summary>
        /// Returns Max_Increase when the direction is Increase and Max_Decrease for any other
        /// direction.
        /// </summary>
        public decimal? Max { get { if (IncreaseDecrease == IncDec.Increase) return Max_Increase; return Max_Decrease; } }




        public string Liquidation_String
        {
            get
            {
                // The precision follows the value's own decimal count rather than
                // MarginIncreaseDecimals, so a value of 1234.567 shows three decimals.
                int decimals = NumberUtils.GetDecimals(Liquidation_Value);

                return Liquidation_Value.ToString($"N{decimals}") + " " + Liquidation_Currency;
            }
        }

        string? _liquidation_Currency;
        public string? Liquidation_Currency
        {
            get
            {
                return _liquidation_Currency;
            }
            set
            {
                _liquidation_Currency = value;
                OnPropertyChanged(nameof(Liquidation_Currency));
                OnPropertyChanged(nameof(Liquidation_String));
            }
        }

        decimal _liquidation_Value;
        public decimal Liquidation_Value
        {
            get
            {
                return _liquidation_Value;
            }
            set
            {
                _liquidation_Value = value;
                OnPropertyChanged(nameof(Liquidation_Value));
                OnPropertyChanged(nameof(Liquidation_String));
            }
        }

        /// <summary>
        /// Called by the default position and balance hooks, and meant to reload every displayed
        /// value.
        /// </summary>
        public abstract Task Refresh();

        public AdjustMargin_Base(SandwichManager_Account account, SWPosition position, Form frm)
        {
            Position = position;
            Account = account;
            _frm = frm;

            // The singleton holds these handlers, which keeps this object alive until Dispose
            // removes them.
            SandwichManager.Instance.OnPositions += Instance_OnPositions;
            SandwichManager.Instance.OnBalances += Instance_OnBalances;
        }

        /// <summary>
        /// The handler is async void, so exceptions are caught and logged here and never leave the
        /// event.
        /// </summary>
        private async void Instance_OnPositions(object? sender, PositionEventArgs e)
        {
            try
            {
                // Replaces the position with the entry that has the same account name and Id. If
                // the position is no longer in the list, this gives null, and the hook still runs.
                Position = e.Positions.FirstOrDefault(x => x.AccountName == Position.AccountName && x.Id == Position.Id);

                await OnPositionUpdate();
            }
            catch (Exception ex)
            {
                Loggers.Instance.LoggerSync.Error_UI(ex, "Instance_OnPositions");
            }
        }
        /// <summary>
        /// A subclass can override this hook to react to position changes differently. The default
        /// simply refreshes.
        /// </summary>
        protected virtual async Task OnPositionUpdate()
        {
            await Refresh();
        }

        private async void Instance_OnBalances(object? sender, BalanceEventArgs e)
        {
            try
            {
                await OnBalances(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance.LoggerSync.Error(ex, "Instance_OnBalances");
            }
        }
        /// <summary>
        /// The balance arguments are passed on for overrides. The default ignores them and
        /// refreshes.
        /// </summary>
        protected virtual async Task OnBalances(BalanceEventArgs e)
        {
            await Refresh();
        }

        public async Task TransferMargin(decimal marginToTransfer)
        {
            // Only these two exchange names are handled; for any other account the method returns
            // without a request or a toast.
            if (Account.ExchangeName != ExchangeName.Binance_USDM && Account.ExchangeName != ExchangeName.Bybit_USDT)
            {
                return;
            }

            // The direction sets the sign: a value of 5 is sent as +5 for Increase and as -5 for
            // Decrease.
            SWMarginAndLeverageFeedback feedback = await Account.SWExchange.TransferPositionMargin(Position, ((IncreaseDecrease == IncDec.Increase ? 1 : -1) * marginToTransfer));
            // A null feedback shows no toast.
            if (feedback != null)
            {
                // The toast type is chosen from the feedback's Success flag.
                ToastManager.Instance.ShowToast(feedback.DisplayString, feedback.Success ? MITEVEX.Engine.UserInterface.ToastType.Success : MITEVEX.Engine.UserInterface.ToastType.Error);
            }
        }

        /// <summary>
        /// Sets the precision of CurrentMargin_String and Max_String, and defaults to two decimals.
        /// </summary>
        public virtual int MarginIncreaseDecimals()
        {
            return 2;
        }
        public void Dispose()
        {
            // Without this, the singleton would keep calling into a closed dialog.
            SandwichManager.Instance.OnBalances -= Instance_OnBalances;
            SandwichManager.Instance.OnPositions -= Instance_OnPositions;
            // Clears the references so the form, position and account are no longer reachable from
            // this object.
            _frm = null;
            Position = null;
            Account = null;
        }
    }
}
