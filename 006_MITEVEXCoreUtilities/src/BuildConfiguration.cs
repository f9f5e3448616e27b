/*
 * Build configuration levels, stored as explicit integer values.
 */
namespace MITEVEX.Core.Utilities;

public enum BuildConfiguration
{
	Unknown = 0,
	Debug = 1,
	RC = 2,
	Stable = 3
}
