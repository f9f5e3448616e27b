/*
 * Holds two decimal volumes that the limit-chase algorithm uses internally, as the display labels
 * say, and extends the base feedback record.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record LimitChaseFeedbackDTO : ExecutionAlgoFeedbackDTO
    {

        [DisplayName("For internal algo use")]
        public decimal TotalVolumeLessReservedVolume { get; set; }
        [DisplayName("For internal algo use")]
        public decimal VolumeBeyondWhichToPlaceFinalTrade { get; set; }
        
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("LimitChaseFeedbackDTO");
            stringBuilder.Append(" { ");
            // This yields text such as "LimitChaseFeedbackDTO { ..., TotalVolumeLessReservedVolume
            // = 10, VolumeBeyondWhichToPlaceFinalTrade = 2 }", with the base members first.
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }
    }
}
