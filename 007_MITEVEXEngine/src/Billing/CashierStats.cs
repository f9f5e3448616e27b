/*
 * Holds a snapshot of four cashier statistics as an immutable positional record, which compares by
 * value rather than by reference.
 */
using System.Collections.Concurrent;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace MITEVEX.Engine.Billing
{
    public record CashierStats(int OrdersAlreadySentForCompletionCount,
        double AverageBulkOrderSendTimerTickRun,
        int BufferLength,
        double BufferRunTime);
}
