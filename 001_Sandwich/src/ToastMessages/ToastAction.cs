/*
 * Actions for a toast message: show, wait or close.
 */
using Sandwich.CustomControls;
using System.Windows.Forms;

namespace ToastMessages
{
    public enum ToastAction
    {
        Show,
        Wait,
        Close
    }
}
