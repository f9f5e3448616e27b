/*
 * Groups one algorithm's list of orders with its guid and a UTC time.
 */
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public record AlgoOrders
    {
        public Guid AlgoGuid { get; set; }


        public DateTime DateTimeUTC { get; set; }

        public List<SWOrderDTO> Orders { get; set; }
    }
}
