/*
 * Compares a stream of prices with a target price and raises the condition's fire event.
 * Subclasses push each new value into NumberChangeCallBack, which records it as LastValue and
 * shuts the condition down once the automation has expired. Otherwise it either treats the price
 * as reached or resets. A reached price fires at once, or, when SecondsToRemainWithinRange is set,
 * starts a one-shot timer whose callback fires only if the condition is still met.
 * _conditionHasReversed links these steps so that, after a fire, no further fire happens until a
 * non-met price has run Reset.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Automations.Conditions
{
    public abstract class PriceOverTimeBasedConditionWorker : BaseConditionWorker
    {
        #region Constructors

        public PriceOverTimeBasedConditionWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, IBob bob,
            PriceOverTimeBasedConditionModel pricedBasedConditionModel,
            AutomationServicePackage automationServicePackage) : base(logger, pricedBasedConditionModel, automationServicePackage)
        {
            this.Bob = bob;
            this._priceOverTimeBasedConditionModel = pricedBasedConditionModel;
        }

        #endregion Constructors

        #region Fields

        private PriceOverTimeBasedConditionModel _priceOverTimeBasedConditionModel;

        protected readonly IBob Bob;

        /// <summary>
        /// False until StartConditionProcess_Internal has finished Initialize; prices before that
        /// are recorded but never fire.
        /// </summary>
        private bool _conditionIsRunning;
        private System.Threading.Timer _timer;
        /// <summary>
        /// Null before any fire or reset, false after a fire, true after a Reset; only false blocks
        /// PricePointReached.
        /// </summary>
        private bool? _conditionHasReversed;

        #endregion Fields

        #region Public Methods

        protected async Task NumberChangeCallBack(decimal number)
        {
            try
            {
                this.LastValue = number;

                // Expiry is checked on every price, before any evaluation.
                if (this.AutomationModel?.ExpireyDateUtc != null && this.AutomationModel.ExpireyDateUtc <= SWDateTime.UTCNow)
                {
                    AddLogEntry($"Automation has expired, shutting down condition");
                    await ShutdownCondition();
                    return;
                }

                if (AutomationManager.VerboseLoggingEnabled)
                {
                    AddLogEntry($"NumberChangeCallBack entered with price of {number} Condition is {ConditionIsMet}", AutomationLogLevel.Verbose );
                }

                // False and null both lead to Reset, which refreshes the met state, stops a
                // pending window timer and re-arms firing.
                if (ConditionIsMet == true)
                {
                    await PricePointReached(number);
                }
                else
                {
                    Reset();
                }
            }
            catch (Exception e)
            {
                // Logged and swallowed, so a failing price does not propagate to the code feeding
                // prices.
                await AutomationServicePackage.Logger.Error(e);
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override bool? EvaluateConditionIsMet()
        {
            // Null until the first price arrives. With target 100 and
            // GreaterThanOrEqualToTargetPrice, 100 gives true and 99.5 gives false; an unknown
            // operator gives false.
            if ((this.LastValue is not decimal currentPrice))
                return null;

            if (_priceOverTimeBasedConditionModel.Parameters.PriceBasedConditionOperator == PriceBasedConditionOperators.GreaterThanOrEqualToTargetPrice)
                return currentPrice >= _priceOverTimeBasedConditionModel.Parameters.TargetPrice;
            else if (_priceOverTimeBasedConditionModel.Parameters.PriceBasedConditionOperator == PriceBasedConditionOperators.LessThanOrEqualToTargetPrice)
                return currentPrice <= _priceOverTimeBasedConditionModel.Parameters.TargetPrice;

            return false;
        }


        #endregion

        protected override decimal? GetDistanceToConditionMet_Internal()
        {
            if ((this.LastValue is not decimal lastValue))
                return null;

            // Relative gap to the target without sign: target 110 with last price 100 gives
            // 110/100 - 1 = 0.1, and target 90 gives -0.1, so also 0.1. A last price of zero makes
            // the decimal division throw DivideByZeroException.
            decimal metric = (_priceOverTimeBasedConditionModel.Parameters.TargetPrice / lastValue) - decimal.One;

            return Math.Abs(metric);
        }

        #region Private Methods

        /// <summary>
        /// Exceptions escaping an async void method are rethrown on the thread pool, so everything
        /// is caught, including failures while logging. The fire happens only if the condition is
        /// still met at expiry. After a fire only the timer is cleared; otherwise Reset runs.
        /// </summary>
        private async void TimerCallback(object state)
        {
            try
            {
                if (this.ConditionIsMet == true)
                {
                    await FireConditionEvent();
                    ClearTimer();
                }
                else
                    Reset();
            }
            catch (Exception e)
            {
                try
                {
                    await AutomationServicePackage.Logger.Error(e);
                }
                catch { }
            }
        }

        private Task PricePointReached(decimal price)
        {
            if (!_conditionIsRunning)
                return Task.CompletedTask;

            if (this._conditionHasReversed == false)
                return Task.CompletedTask;

            if (this.AutomationModel != null)
                this.AutomationModel.Parameters[$"[@{ConditionModelBase.Name}]"] = price;

            if (this._priceOverTimeBasedConditionModel.Parameters.SecondsToRemainWithinRange.HasValue)
            {
                // A timer already running is left alone, so the window counts from the first
                // qualifying price rather than the latest.
                if (_timer == null)
                {
                    AddLogEntry($"Price point of {_priceOverTimeBasedConditionModel.Parameters.TargetPrice} reached with a price of {price}. Starting timer of {_priceOverTimeBasedConditionModel.Parameters.SecondsToRemainWithinRange.Value}");
                    _timer = new System.Threading.Timer(TimerCallback);
                    // Seconds become milliseconds, so 30 gives 30000, and Timeout.Infinite as the
                    // period makes the timer fire once.
                    _timer.Change(this._priceOverTimeBasedConditionModel.Parameters.SecondsToRemainWithinRange.Value * 1000, Timeout.Infinite);
                }
                return Task.CompletedTask;
            }
            else
            {
                AddLogEntry($"Price point of {_priceOverTimeBasedConditionModel.Parameters.TargetPrice} reached with a price of {price}.");
            }
            return FireConditionEvent();
        }

        private Task FireConditionEvent()
        {
            // Set before raising, so prices arriving while the event runs are turned away by
            // PricePointReached until Reset.
            this._conditionHasReversed = false;

            return RaiseConditionFired();
        }

        protected override async Task StartConditionProcess_Internal()
        {
            await Initialize();

            this._conditionIsRunning = true;


            // A price held from before the start is replayed, so a condition already met can fire
            // without waiting for the next tick.
            if (this.LastValue is decimal lastValue)
                await NumberChangeCallBack(lastValue);

        }

        private void Reset()
        {
            UpdateConditionIsMet();

            ClearTimer();


            this._conditionHasReversed = true;
        }

        protected void ClearTimer()
        {
            // Disposed and nulled so the next reached price in PricePointReached creates a fresh
            // timer; it is protected so subclass shutdowns can stop a pending window.
            _timer?.Dispose();
            _timer = null;
        }

        #endregion
    }
}
