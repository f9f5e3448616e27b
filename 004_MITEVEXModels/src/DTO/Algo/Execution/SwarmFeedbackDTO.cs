/*
 * Feedback for the swarm algorithm that adds a planned order count to the base record, printed by
 * ToString as the type name plus its members in braces.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record SwarmFeedbackDTO : ExecutionAlgoFeedbackDTO
    {


        [DisplayName("Total Number of Orders to Place")]
        public int TotalNumberOfOrdersToPlace { get; set; }
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("SwarmFeedbackDTO");
            stringBuilder.Append(" { ");
            // The extra space only follows printed members, giving text such as "SwarmFeedbackDTO
            // { ..., TotalNumberOfOrdersToPlace = 4 }".
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }
    }
}
