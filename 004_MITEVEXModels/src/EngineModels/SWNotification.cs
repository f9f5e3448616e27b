/*
 * A generic batch of added-or-updated and deleted items; both lists start empty, not null.
 */
namespace MITEVEX.Models.EngineModels;

public class SWNotification<T>
{
   	public List<T> AddedOrUpdated { get; set; } = new List<T>();
   	public List<T> Deleted { get; set; } = new List<T>();
}
