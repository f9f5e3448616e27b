/*
 * Exposes one integer UniqueId.
 */
namespace MITEVEX.Models.Interfaces;
public interface IHasUniqueIdentifier
{
    int UniqueId { get; }
}
