/*
 * Holds a swappable display list and notifies subscribers on a timer. The timer fires once at
 * once, then 2000 ms after each callback finishes, raising DisplayListUpdated on a thread-pool
 * thread. Handlers that touch controls must therefore marshal to the UI thread.
 */
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class DisplayObjectManager<Tbase, Tdisplay>
    {
        public event EventHandler DisplayListUpdated;

        private List<Tdisplay> _displayList = new();
        private System.Threading.Timer _refreshTimer;

        public DisplayObjectManager()
        {
            // The first refresh is started once the field is assigned; infinite period means each callback
            // reschedules the next one itself.
            _refreshTimer = new System.Threading.Timer(RefreshTimerCallback, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            _refreshTimer.Change(0, System.Threading.Timeout.Infinite);
        }
        public List<Tdisplay> GetDisplayList()
        {
            // Returns a shallow copy, so callers can enumerate it while SetDisplayList swaps in
            // another list.
            List<Tdisplay> copyList = _displayList?.ToList();
            if (copyList == null)
            {
                copyList = new List<Tdisplay>();
            }
            return copyList;
        }
        public void SetDisplayList(List<Tdisplay> list)
        {
            _displayList = list ?? new List<Tdisplay>();
        }

        private void RefreshTimerCallback(object? state)
        {
            try
            {
                this.RaiseDisplayListUpdated(this);
            }
            catch (System.Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(RefreshTimerCallback));
            }
            finally
            {
                // Rescheduling in finally keeps the loop running after a failing handler, and
                // one-shot scheduling stops callbacks from overlapping.
                _refreshTimer?.Change(2000, System.Threading.Timeout.Infinite);
            }
        }

        internal void RaiseDisplayListUpdated(object sender)
        {
            DisplayListUpdated?.Invoke(sender, System.EventArgs.Empty);
        }
    }
}
