/*
 * Mutable pair that holds a message identifier and a count.
 */
namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public class MessageIdAndCount
    {
        public int MessageId { get; set; }
        public int Count { get; set; }
    }
}
