/*
 * Smart TWAP feedback record holding four decimals: upper and lower deviation lines around a
 * target volume line, plus the volume filled, each labelled as an absolute value. Record equality
 * compares runtime type, so it never equals a TheBusyBastardFeedbackDTO with identical values.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record SmartTWAPFeedbackDTO : ExecutionAlgoFeedbackDTO
    {

        /// <summary>
        /// DisplayName and Description carry the same text for ComponentModel consumers, and the
        /// JSON converter does not read them.
        /// </summary>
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
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("SmartTWAPFeedbackDTO");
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
