/*
 * Produces a one-line text form of adaptive chase feedback. ToString wraps the output of
 * PrintMembers in the type name and braces, and PrintMembers lets the base feedback record write
 * its members first, then adds the four chase-specific values.
 */
using MITEVEX.Models.EngineModels.Algos.Execution;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record AdaptiveChaseFeedbackDTO : ExecutionAlgoFeedbackDTO, IExecutionAlgoFeedback
    {
        [DisplayName("Reference Price (at last snapshot)")]
        public decimal? ReferencePrice { get; set; }

        [DisplayName("Best Price (at last snapshot)")]
        public decimal? BestPrice { get; set; }

        [DisplayName("For internal algo use")]
        public decimal TotalVolumeLessReservedVolume { get; set; }

        [DisplayName("For internal algo use")]
        public decimal VolumeBeyondWhichToPlaceFinalTrade { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("AdaptiveChaseFeedbackDTO");
            sb.Append(" { ");
            // PrintMembers here always returns true, so a space always comes before the closing
            // brace.
            if (PrintMembers(sb))
                sb.Append(' ');
            sb.Append('}');
            return sb.ToString();
        }

        protected override bool PrintMembers(StringBuilder builder)
        {
            // The separator is added only when the base reports that it wrote something, which
            // avoids a leading comma.
            if (base.PrintMembers(builder))
                builder.Append(", ");
            // A null ReferencePrice or BestPrice interpolates as an empty string, for example
            // "ReferencePrice = , BestPrice = 101.5".
            builder.Append($"ReferencePrice = {ReferencePrice}");
            builder.Append($", BestPrice = {BestPrice}");
            builder.Append($", TotalVolumeLessReservedVolume = {TotalVolumeLessReservedVolume}");
            builder.Append($", VolumeBeyondWhichToPlaceFinalTrade = {VolumeBeyondWhichToPlaceFinalTrade}");
            return true;
        }
    }
}
