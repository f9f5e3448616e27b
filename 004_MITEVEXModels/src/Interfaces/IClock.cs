/*
 * Supplies the current time as UTC and as local DateTime values.
 */
namespace MITEVEX.Models.Interfaces;

public interface IClock
{
    DateTime UTCNow { get; }
    DateTime Now { get;}
}
