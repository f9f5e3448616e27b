using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MITEVEX.Engine.UserInterface;
using MITEVEX.WebService.Models.Enums;
using ToastMessages;

namespace Sandwich.Forms.ToastNotifications
{
    /// <summary>
    /// Shows the toast messages, stacked from the corner and on the screen the user settings
    /// choose. Nothing is shown while Do Not Disturb is on. At most FillNotifationMaxCount fill
    /// toasts are on screen; further fills wait in a queue until one closes. While the mouse is
    /// over a toast (MouseEnter), no toast closes itself.
    /// </summary>
    public class ToastManager
    {
        private const int _margin = 10;

        private static readonly Lazy<ToastManager> _instance = new Lazy<ToastManager>(() => new ToastManager());
        public static ToastManager Instance => _instance.Value;

        private readonly List<frmToastMessage> _shown = new List<frmToastMessage>();
        private readonly Queue<string> _fillQueue = new Queue<string>();

        public bool MouseEnter { get; set; }

        public void ShowToast(string message, ToastType type, Action manageAction = null)
        {
            if (UserSettings.Instance.ToastNotificationDoNotDisturb)
                return;
            if (type == ToastType.Fill && _shown.Count(x => x.Type == ToastType.Fill) >= UserSettings.Instance.FillNotifationMaxCount)
            {
                _fillQueue.Enqueue(message);
                return;
            }
            var toast = manageAction == null ? new frmToastMessage(message, type) : new frmToastMessage(message, type, manageAction);
            toast.DisplayIndex = Enumerable.Range(1, _shown.Count + 1).First(i => _shown.All(x => x.DisplayIndex != i));
            toast.Location = GetLocation(toast);
            toast.FormClosed += Toast_FormClosed;
            _shown.Add(toast);
            toast.ShowToast();
        }

        /// <summary>
        /// Drops the fill toasts that wait to be shown.
        /// </summary>
        public void ClearFillQueue() => _fillQueue.Clear();

        private void Toast_FormClosed(object sender, FormClosedEventArgs e)
        {
            var toast = (frmToastMessage)sender;
            _shown.Remove(toast);
            toast.Dispose();
            if (toast.Type == ToastType.Fill && _fillQueue.Count > 0)
                ShowToast(_fillQueue.Dequeue(), ToastType.Fill);
        }

        /// <summary>
        /// The toast's place in its stack: the first sits in the chosen corner, each next one a
        /// toast's height further in.
        /// </summary>
        private static Point GetLocation(frmToastMessage toast)
        {
            Rectangle area = GetScreen().WorkingArea;
            ToastPosition position = UserSettings.Instance.ToastPosition;
            int offset = (toast.DisplayIndex - 1) * (toast.Height + _margin);
            int x = position is ToastPosition.TopRight or ToastPosition.BottomRight ? area.Right - toast.Width : area.Left;
            int y = position is ToastPosition.TopLeft or ToastPosition.TopRight
                ? area.Top + _margin + offset
                : area.Bottom - _margin - toast.Height - offset;
            return new Point(x, y);
        }

        private static Screen GetScreen()
        {
            switch (UserSettings.Instance.ToastScreen)
            {
                case ToastScreen.CursorLocation:
                    return Screen.FromPoint(Cursor.Position);
                case ToastScreen.MainSandwichScreen:
                    Form main = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x is PortfolioManager.Forms.frmSandwich);
                    return main != null ? Screen.FromControl(main) : Screen.PrimaryScreen;
                default:
                    return Screen.PrimaryScreen;
            }
        }
    }
}
