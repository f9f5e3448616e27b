/*
 * Feedback for the scale algorithm that adds only a planned order count to the members of the base
 * record.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record ScaleFeedbackDTO : ExecutionAlgoFeedbackDTO
    {


        /// <summary>
        /// As a non-nullable int, this stays 0 when it is never set or when Read finds no matching
        /// key.
        /// </summary>
        [DisplayName("Total Number of Orders to Place")]
        public int TotalNumberOfOrdersToPlace { get; set; }
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("ScaleFeedbackDTO");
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
