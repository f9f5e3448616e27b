/*
 * Payment progress states; Unknown is 0, so an unset value reads as Unknown.
 */
namespace MITEVEX.WebService.Models;

public enum PaymentStatus
{
    Unknown,
    WaitingForPayment,
    Noticed,
    PartiallyPaid,
    Confirmed,
    Expired,
}
