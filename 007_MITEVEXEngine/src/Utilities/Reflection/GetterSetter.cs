namespace MITEVEX.Engine.Utilities.Reflection;

/// <summary>
/// Reads one named member of an instance.
/// </summary>
public interface IGetter
{
	string Name { get; }
	Type Type { get; }
	object Get(object instance);
}

/// <summary>
/// Writes one named member of an instance.
/// </summary>
public interface ISetter
{
	string Name { get; }
	Type Type { get; }
	void Set(object instance, object value);
}

public interface IGetter<T>
{
	string Name { get; }
	Type Type { get; }
	object Get(T instance);
}

public interface ISetter<T>
{
	string Name { get; }
	Type Type { get; }
	void Set(T instance, object value);
}
