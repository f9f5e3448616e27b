namespace MITEVEX.Engine.UserInterface;

/// <summary>
/// The icon shown beside an engine message.
/// </summary>
public enum EngineIcon
{
	None,
	Information,
	Warning,
	Error,
}
