namespace MITEVEX.Engine.Models;

/// <summary>
/// Set by a model when one of its values changes, and cleared by whoever has sent the change on.
/// </summary>
public interface IIsDirty
{
	bool IsDirty { get; set; }
}
