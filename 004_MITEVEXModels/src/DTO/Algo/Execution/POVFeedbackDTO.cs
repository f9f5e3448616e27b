/*
 * Feedback record for the POV algorithm: the exchange volume in the latest interval, an optional
 * next placement time and an internal volume figure, printed by ToString in record format.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record POVFeedbackDTO : ExecutionAlgoFeedbackDTO
    {

        [DisplayName("Exchange Volume In Latest Interval")]
        public decimal VolumeInLatestInterval { get; set; }
        /// <summary>
        /// Because this is nullable, both a JSON null and a missing key leave it null after Read.
        /// </summary>
        [DisplayName("Next Order Placement Time")]
        public DateTime? NextOrderPlacementTimeUTC { get; set; }
        [DisplayName("For internal algo use")]
        public decimal TotalVolumeLessReservedVolume { get; set; }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("POVFeedbackDTO");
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
