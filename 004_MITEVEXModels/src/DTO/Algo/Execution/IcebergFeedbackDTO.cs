/*
 * Carries iceberg feedback: a planned order count and an optional next placement size on top of
 * the base record's members, with a ToString in record print format.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record IcebergFeedbackDTO : ExecutionAlgoFeedbackDTO
    {


        [DisplayName("Total Number of Orders to Place")]
        public int TotalNumberOfOrdersToPlace { get; set; }
        [DisplayName("Next Order Placement Size")]
        public decimal? NextOrderPlacementSize { get; set; }
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("IcebergFeedbackDTO");
            stringBuilder.Append(" { ");
            // PrintMembers writes the base members, then these, and returns true only if it wrote
            // any, which decides the space before '}'.
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }
    }
}
