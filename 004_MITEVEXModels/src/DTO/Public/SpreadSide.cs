/*
 * Bid is 0, so an unset SpreadSide reads as Bid rather than as a neutral value.
 */
namespace MITEVEX.Models.DTO.Public
{
    public enum SpreadSide
    {
        Bid,
        Offer,
    }
}
