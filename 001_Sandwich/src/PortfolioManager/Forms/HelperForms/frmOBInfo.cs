/*
 * Shows diagnostic counters that other code writes into the public properties, and measures how
 * evenly two 20 ms timers really fire. The WinForms timer copies every property into its label on
 * each tick and tracks the average gap between its own ticks. A PeriodicTimer loop makes the same
 * measurement for its own label. The Reset button raises OnReset and clears both measurements. The
 * numeric box raises OnIntervalChanged, and listeners read its value through NewDisplayInterval.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmOBInfo : Form
    {
        public int SnapshotsReceived { get; set; }
        public int SnapshotsProcessed { get; set; }
        public int QueuedCount { get; set; }
        public int Dropped { get; internal set; }
        public double ProcessTime { get; internal set; }
        public double AveReceiveDelay { get; internal set; }
        public int DisplayTimerInterval { get; internal set; }
        public DateTime DisplayTimerDate { get; internal set; }
        public int NothingToProcess { get; internal set; }
        public double DisplayProcessTime { get; internal set; }
        public double DisplayTimerActualInterval { get; internal set; }
        /// <summary>
        /// The designer limits the box to 1..1000, so this conversion always yields an int in that
        /// range.
        /// </summary>
        public int NewDisplayInterval => Convert.ToInt32(numericUpDown1.Value);

        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// DateTime.MinValue means no tick has been seen yet, so the next tick only records a start
        /// time and adds no gap.
        /// </summary>
        private DateTime _timerDateTick = DateTime.MinValue;
        private double _timerTickCount;
        private double _timerSumMiliseconds;
        /// <summary>
        /// Makes sure the box is seeded from DisplayTimerInterval only once, so later edits by the
        /// user are not overwritten on every tick.
        /// </summary>
        private bool _intervalSetYet;
        private PeriodicTimer _timerPeriod;
        private double _timerPeriodTickCount;
        private double _timerPeriodSumMiliseconds;
        private DateTime _timerPeriodDateTick = DateTime.MinValue;

        public frmOBInfo()
        {
            InitializeComponent();

            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 20;
            _timer.Tick += _timer_Tick;
            _timer.Start();

            _timerPeriod = new PeriodicTimer(new TimeSpan(0, 0, 0, 0, 20));
        }
        private void _timer_Tick(object sender, EventArgs e)
        {
            // Example: ticks at 0, 21 and 41 ms give a count of 2 and a sum of 41, for an average
            // of 20.5 ms.
            if (_timerDateTick == DateTime.MinValue)
                _timerDateTick = DateTime.UtcNow;
            else
            {
                _timerTickCount++;
                _timerSumMiliseconds += (DateTime.UtcNow - _timerDateTick).TotalMilliseconds;
                _timerDateTick = DateTime.UtcNow;
            }

            lblSSprocessed.Text = $"{SnapshotsProcessed}";
            lblSSreceived.Text = $"{SnapshotsReceived}";
            lblQueueCount.Text = $"{QueuedCount}";
            lblDropped.Text = $"{Dropped}";
            lblProcessTime.Text = $"{ProcessTime}";
            lblAveReceiveDelay.Text = $"{AveReceiveDelay}";
            lblDisplayTimerInterval.Text = $"{DisplayTimerInterval}";
            lblDisplayTimerDate.Text = $"{DisplayTimerDate:HH:mm:ss.ffffff}";
            lblNothingToProcess.Text = $"{NothingToProcess}";
            lblDisplayProcessTime.Text = $"{DisplayProcessTime}";
            lblDisplayTimerActualInterval.Text = $"{DisplayTimerActualInterval}";
            // Until one gap has been measured, the count and the sum are both 0, and the double
            // division shows NaN.
            lblThisTimer.Text = $"{_timer.Interval} - {(_timerSumMiliseconds / _timerTickCount):N4}";

            if (DisplayTimerInterval > 0 && !_intervalSetYet)
            {
                // Setting Value raises ValueChanged, so this also fires OnIntervalChanged once.
                // The value must lie within the box's 1..1000 range.
                numericUpDown1.Value = DisplayTimerInterval;
                _intervalSetYet = true;
            }
        }

        public event EventHandler OnReset;
        public event EventHandler OnIntervalChanged;
        private void button1_Click(object sender, EventArgs e)
        {
            // Listeners are notified first. The local state is then cleared, so the next tick of
            // each timer starts a fresh measurement.
            OnReset?.Invoke(this, EventArgs.Empty);
            lblThisTimer.Text = "-";
            _timerDateTick = DateTime.MinValue;
            _timerTickCount = 0;
            _timerSumMiliseconds = 0;

            lblThisTimerPeriod.Text = "-";
            _timerPeriodDateTick = DateTime.MinValue;
            _timerPeriodTickCount = 0;
            _timerPeriodSumMiliseconds = 0;
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            OnIntervalChanged?.Invoke(this, EventArgs.Empty);
        }

        private async void frmOBInfo_Load(object sender, EventArgs e)
        {
            try
            {
                // WaitForNextTickAsync returns false once the PeriodicTimer is disposed, which
                // ends the loop. When the method starts on the UI thread, each continuation
                // resumes there, so the label can be set directly.
                while (await _timerPeriod.WaitForNextTickAsync())
                {
                    if (_timerPeriodDateTick == DateTime.MinValue)
                        _timerPeriodDateTick = DateTime.UtcNow;
                    else
                    {
                        _timerPeriodTickCount++;
                        _timerPeriodSumMiliseconds += (DateTime.UtcNow - _timerPeriodDateTick).TotalMilliseconds;
                        _timerPeriodDateTick = DateTime.UtcNow;
                    }

                    // Shows the WinForms timer's configured interval beside the PeriodicTimer's
                    // measured average gap.
                    lblThisTimerPeriod.Text = $"{_timer.Interval} - {(_timerPeriodSumMiliseconds / _timerPeriodTickCount):N4}";
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Any failure while logging is swallowed, so no exception escapes this async
                    // void method.
                    await WinFormsServiceProvider.Logger.Error(ex, "frmOBInfo_Load");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
