/*
 * Fires once when a configured UTC time arrives. Initialize starts a one-shot timer that ticks
 * after a second and re-arms itself every second until that time has passed, and each tick stores
 * the seconds remaining as LastValue. When the time is reached, the completion flag is set, the
 * met state is updated and the fire event is raised, and the timer is not re-armed. If the time
 * had already passed at construction, Initialize only updates the met state, and no timer or fire
 * happens in this class.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;

namespace MITEVEX.Engine.Automations.Conditions
{
    public class TimeBasedConditionWorker : BaseConditionWorker
    {
        #region Constructors

        public TimeBasedConditionWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, TimeBasedConditionModel timeBasedConditionModel,
            AutomationServicePackage automationServicePackage) : base(logger, timeBasedConditionModel, automationServicePackage)
        {
            _timeBasedConditionModel = timeBasedConditionModel;

            // Decided once at construction; a condition time at or before now skips the timer
            // altogether.
            if (this._timeBasedConditionModel.Parameters.ConditionTimeUtc <= SWDateTime.UTCNow)
                _timerHasRunToCompletion = true;
        }

        #endregion Constructors

        #region Fields

        private readonly TimeBasedConditionModel _timeBasedConditionModel;
        private System.Threading.Timer _timer;

        private bool _timerHasRunToCompletion;

        #endregion Fields

        #region Protected Methods

        protected override Task Initialize()
        {

            if (_timerHasRunToCompletion)
            {
                UpdateConditionIsMet();
                return Task.CompletedTask;
            }
            // Any previous timer is disposed first, so repeated Initialize calls leave a single
            // live timer.
            ClearTimer();

            if (_timer != null)
                return Task.CompletedTask;

            AddLogEntry("Initiating timer");
            _timer = new System.Threading.Timer(TimerCallback);

            // The first check comes after 1000 ms, and Timeout.Infinite as the period means one
            // tick per Change call, re-armed by the callback.
            _timer.Change(1000, Timeout.Infinite);

            return Task.CompletedTask;

        }

        protected override bool? EvaluateConditionIsMet()
        {
            // Null while not started and not complete, false while the timer waits, and true once
            // the time has been reached.
            if (!this._timerHasRunToCompletion && this._timer == null)
                return null;

            return this._timerHasRunToCompletion;
        }

        #endregion Protected Methods

        #region Private Methods

        private async void TimerCallback(object state)
        {
            try
            {
                // Seconds still left before the time, for example 5.0 five seconds ahead, and zero
                // or negative once it has passed.
                this.LastValue = (this._timeBasedConditionModel.Parameters.ConditionTimeUtc - SWDateTime.UTCNow).TotalSeconds;

                if (this._timeBasedConditionModel.Parameters.ConditionTimeUtc <= SWDateTime.UTCNow)
                {
                    // Set before UpdateConditionIsMet, so the refreshed state reads true.
                    this._timerHasRunToCompletion = true;
                    UpdateConditionIsMet();

                    AddLogEntry("Condition time met. Raising fire event", AutomationLogLevel.Info);

                    await RaiseConditionFired();
                }
                else
                {
                    if (AutomationManager.VerboseLoggingEnabled)
                    {
                        AddLogEntry($"Condition time of {_timeBasedConditionModel.Parameters.ConditionTimeUtc} ({_timeBasedConditionModel.Parameters.ConditionTimeUtc.ToLocalTime()} local time) not met. Will check again in 1 second.", AutomationLogLevel.Verbose);
                    }
                    // The null-conditional means a timer cleared by shutdown is not re-armed.
                    this._timer?.Change(1000, Timeout.Infinite);
                }
            }
            catch (Exception e)
            {
                try
                {
                    await this.AutomationServicePackage.Logger.Error(e);
                }
                catch { }
            }
        }

        protected override async Task StartConditionProcess_Internal()
        {
            await Initialize();

            if (_timeBasedConditionModel.LastConditionMetTimeUtc <= SWDateTime.UTCNow)
            {
                this.AddLogEntry($"Creating condition for {this._timeBasedConditionModel.Parameters.ConditionTimeUtc} which is before the current time.");
            }
        }

        protected override Task ShutdownCondition_Internal()
        {
            AddLogEntry("Shutting down condition");

            ClearTimer();

            return Task.CompletedTask;
        }

        private void ClearTimer()
        {
            // The log entry is written only when a timer actually existed.
            if (this._timer != null)
                AddLogEntry("Clearing timer");
            _timer?.Dispose();
            _timer = null;
        }

        protected override decimal? GetDistanceToConditionMet_Internal()
        {
            // Returned when the automation has no model or no first start time.
            int fallBack = 1;

            if ((this.AutomationModel == null) || (this.AutomationModel.FirstStartTimeUtc == null))
                return fallBack;

            double totalSeconds = (this._timeBasedConditionModel.Parameters.ConditionTimeUtc- this.AutomationModel.FirstStartTimeUtc.Value).TotalSeconds;
            double elapsedSeconds = (SWDateTime.UTCNow - this.AutomationModel.FirstStartTimeUtc.Value).TotalSeconds;

            // Fraction of the wait still left, measured from the first start. A condition time 600
            // s after start, checked 240 s in, gives (600 - 240) / 600 = 0.6, and past the time
            // the value goes negative and is clamped to 0. A condition time equal to the first
            // start makes the decimal division throw.
            decimal metric = ((decimal)totalSeconds - (decimal)elapsedSeconds) / (decimal)totalSeconds;

            return Math.Max(decimal.Zero, metric);
        }

        #endregion Private Methods
    }
}
