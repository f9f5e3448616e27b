/*
 * Holds the identity, exchange, symbol, account, timestamps, state and stop reason of one
 * execution algorithm run, and renders them as a single line of text. ToString writes the type
 * name and braces and hands the body to PrintMembers. PrintMembers appends every property as "Name
 * = value" in declaration order, separated by commas. It is virtual and returns true, so a derived
 * record can append its own members after these.
 */
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.WebService.Models;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record AlgoInfoDTO : IAlgoInfo
    {
        public DateTime InfoDateTimeUTC { get; set; }

        public Guid AlgoGuid { get; set; }

        public OrderCreationSource CreationSource { get; set; }

        public ExecutionAlgoName AlgoName { get; set; }

        public string ApiKeyUniqueId { get; set; }

        public ExchangeName ExchangeName { get; set; }

        public ExchangeSite Site { get; set; }

        public string SymbolSW { get; set; }

        public string SymbolExchange { get; set; }

        public string AccountName { get; set; }

        public bool HadUnfilledOrders { get; set; }

        public bool HadCompleted { get; set; }

        public DateTime ConstructedUTC { get; set; }

        /// <summary>
        /// ConstructedUTC is a plain DateTime and always prints a value, while CreatedUTC,
        /// StartedUTC and EndedUTC are nullable and print as empty text until they are set.
        /// </summary>
        public DateTime? CreatedUTC { get; set; }

        public DateTime? StartedUTC { get; set; }

        public DateTime? EndedUTC { get; set; }

        public AlgorithmState State { get; set; }

        public AlgorithmDisplayState DisplayState { get; set; }

        public AlgorithmStopReason AlgoStopReason { get; set; }

        public bool ComputerSettingsAllowSleepWhenAlgoStarted { get; set; }

        public int MaxNumberOfItemsInFeedbackSnapshots { get; set; }

        public SWConcDictionary<string, string> UniqueOrderIds { get; set; }

        public DateTime? LogsSent { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("AlgoInfoDTO");
            sb.Append(" { ");
            // PrintMembers always returns true, so the result always ends with a space before the
            // brace, for example "AlgoInfoDTO { InfoDateTimeUTC = ..., LogsSent = }".
            if (PrintMembers(sb))
                sb.Append(' ');
            sb.Append('}');
            return sb.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when it
            // is nearly exhausted. This could happen if formatting a member leads back into this
            // method.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            // DateTime values are formatted with the current culture's default pattern here,
            // unlike the fixed UTC format used by AlgoLogEntryDTO.ToString.
            builder.Append($"InfoDateTimeUTC = {InfoDateTimeUTC}");
            builder.Append($", AlgoGuid = {AlgoGuid}");
            builder.Append($", CreationSource = {CreationSource}");
            builder.Append($", AlgoName = {AlgoName}");
            builder.Append($", ApiKeyUniqueId = {ApiKeyUniqueId}");
            builder.Append($", ExchangeName = {ExchangeName}");
            builder.Append($", Site = {Site}");
            builder.Append($", SymbolSW = {SymbolSW}");
            builder.Append($", SymbolExchange = {SymbolExchange}");
            builder.Append($", AccountName = {AccountName}");
            builder.Append($", HadUnfilledOrders = {HadUnfilledOrders}");
            builder.Append($", HadCompleted = {HadCompleted}");
            builder.Append($", ConstructedUTC = {ConstructedUTC}");
            builder.Append($", CreatedUTC = {CreatedUTC}");
            builder.Append($", StartedUTC = {StartedUTC}");
            builder.Append($", EndedUTC = {EndedUTC}");
            builder.Append($", State = {State}");
            builder.Append($", DisplayState = {DisplayState}");
            builder.Append($", AlgoStopReason = {AlgoStopReason}");
            builder.Append($", ComputerSettingsAllowSleepWhenAlgoStarted = {ComputerSettingsAllowSleepWhenAlgoStarted}");
            builder.Append($", MaxNumberOfItemsInFeedbackSnapshots = {MaxNumberOfItemsInFeedbackSnapshots}");
            // The dictionary appears as whatever its own ToString returns.
            builder.Append($", UniqueOrderIds = {UniqueOrderIds}");
            // Appends LogsSent, which prints as empty text while it is null.
            builder.Append($", LogsSent = {LogsSent}");
            return true;
        }
    }
}
