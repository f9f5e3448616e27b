namespace MITEVEX.Engine.Utilities.Reflection;

/// <summary>
/// The enum type that TypedReflectionHelper2 and TypedReflectionPocoCloner read and write with
/// typed delegates.
/// </summary>
public enum MyEnum
{
	EnumValue,
	EnumValue1,
	EnumValue2,
}
