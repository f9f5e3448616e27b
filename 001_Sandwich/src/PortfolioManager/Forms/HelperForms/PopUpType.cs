/*
 * Kinds of pop-up the app can show, from update checks and rate-limit warnings to payment and
 * sleep-wakeup notices.
 */
using Sandwich.CustomControls;
using MITEVEX.WebService;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public enum PopUpType
    {
        CheckForUpdate,
        UnsafeShutdown,
        LogReminder,
        TimeSync,
        DecimalFormat,
        RateLimitWarning,
        RateLimitExceeded,
        RateLimitIPBanned,
        PaymentDue,
        AutomationReInitialize,
        PCWakeupAfterSleep,
        SunsetWinforms
    }
}
