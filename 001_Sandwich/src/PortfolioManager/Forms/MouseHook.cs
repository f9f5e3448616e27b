using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Raises MouseAction on every mouse-button press in the application while at least one
    /// listener is started, so an open drop-down can close when the user clicks elsewhere.
    /// </summary>
    public static class MouseHook
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;

        private static readonly HashSet<Guid> _startedListeners = new HashSet<Guid>();
        private static readonly ButtonDownFilter _filter = new ButtonDownFilter();

        public static event EventHandler MouseAction;

        public static Guid CreateListenerId() => Guid.NewGuid();

        public static void Start(Guid listenerId)
        {
            lock (_startedListeners)
            {
                if (_startedListeners.Add(listenerId) && _startedListeners.Count == 1)
                    Application.AddMessageFilter(_filter);
            }
        }

        public static void Stop(Guid listenerId)
        {
            lock (_startedListeners)
            {
                if (_startedListeners.Remove(listenerId) && _startedListeners.Count == 0)
                    Application.RemoveMessageFilter(_filter);
            }
        }

        private class ButtonDownFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN)
                    MouseAction?.Invoke(null, EventArgs.Empty);
                return false;
            }
        }
    }
}
