/*
 * Feedback record for the algorithm of this name, with the same four decimal lines as
 * SmartTWAPFeedbackDTO: upper and lower deviation lines, a target volume line and the filled
 * volume. The members are declared separately, so a change to one record does not carry over to
 * the other.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record TheBusyBastardFeedbackDTO : ExecutionAlgoFeedbackDTO
    {

        [DisplayName("UpperDeviationLine Absolute Value")]
        [Description("UpperDeviationLine Absolute Value")]
        public decimal UpperDeviationLine { get; set; }
        [DisplayName("TargetVolumeLine Absolute Value")]
        [Description("TargetVolumeLine Absolute Value")]
        public decimal TargetVolumeLine { get; set; }
        [DisplayName("LowerDeviationLine Absolute Value")]
        [Description("LowerDeviationLine Absolute Value")]
        public decimal LowerDeviationLine { get; set; }
        [DisplayName("Volume Filled Absolute Value")]
        [Description("Volume Filled Absolute Value")]
        public decimal FilledVolumeAbs { get; set; }

        public override string ToString()
        {
            // Follows the record print format under this type's label, for example
            // "TheBusyBastardFeedbackDTO { ..., FilledVolumeAbs = 5 }".
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("TheBusyBastardFeedbackDTO");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }
    }
}
