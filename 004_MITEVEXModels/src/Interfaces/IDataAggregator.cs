/*
 * Defines a contract for folding many source rows into one aggregated context object, plus
 * extension helpers that drive it. DoRowAggregation fixes the call order: suspend notifications,
 * reset the context, aggregate each row, complete the row, then restart notifications. A null row
 * sequence makes no calls at all, so the context keeps its previous state.
 */
namespace MITEVEX.Models.Interfaces
{
    public interface IDataAggregator
    {
        object CreateEmptyRow();

        void ResetRow(object aggregatedContext);

        void CompleteAggregationRow(object aggregatedContext);

        void SuspendNotifications(object aggregatedContext);

        void RestartNotifications(object aggregatedContext);

        void AggregateSingleRowToContext(object aggregatedContext, object rowToAggregateFrom);
    }

    public static class DataAggrUtils
    {
        /// <summary>
        /// Default implementation that runs the whole suspend, reset, aggregate, complete and
        /// restart cycle.
        /// </summary>
        public static void AggregateMultipleRowsToContext(this IDataAggregator dataAggregator, object aggregatedContext, IEnumerable<object> rowsGroupToAggregateFrom) => 
               DataAggrUtils.DoRowAggregation(dataAggregator, aggregatedContext, rowsGroupToAggregateFrom);

        public static void DoRowAggregation(this IDataAggregator dataAggregator, object aggregatedContext, IEnumerable<object> rowsToAggregateFrom)
        {
            if (rowsToAggregateFrom == null)
                return;

            dataAggregator.SuspendNotifications(aggregatedContext);

            // Reset runs before the loop so earlier results are cleared; an empty but non-null
            // sequence still resets and completes the row.
            dataAggregator.ResetRow(aggregatedContext);

            foreach (var rowToAggregateFrom in rowsToAggregateFrom)
            {
                dataAggregator.AggregateSingleRowToContext(aggregatedContext, rowToAggregateFrom);
            }

            // There is no try/finally, so an exception thrown while aggregating a row skips both
            // CompleteAggregationRow and RestartNotifications.
            dataAggregator.CompleteAggregationRow(aggregatedContext);

            dataAggregator.RestartNotifications(aggregatedContext);
        }
    }
}
