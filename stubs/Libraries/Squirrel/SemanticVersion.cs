// Stands in for the Squirrel.Windows updater package "Squirrel" (not served by NuGet): its version
// type, read from text such as a file version ("1.2.3.4") and compared by number.
namespace Squirrel;

public class SemanticVersion : IComparable<SemanticVersion>, IEquatable<SemanticVersion>
{
    private readonly Velopack.SemanticVersion _version;

    /// <summary>
    /// Takes two to four numbers and an optional "-label", as "1.2", "1.2.3" or "1.2.3.4-beta".
    /// </summary>
    public SemanticVersion(string version)
    {
        if (string.IsNullOrWhiteSpace(version)) throw new ArgumentNullException(nameof(version));
        var text = version.Trim();
        var dash = text.IndexOf('-');
        var label = dash < 0 ? null : text.Substring(dash + 1);
        var number = System.Version.Parse(dash < 0 ? text : text.Substring(0, dash));
        _version = new Velopack.SemanticVersion(number.Major, number.Minor, Math.Max(number.Build, 0), Math.Max(number.Revision, 0), label, null);
    }

    internal SemanticVersion(Velopack.SemanticVersion version)
    {
        _version = version;
    }

    public System.Version Version => _version.Version;

    public int CompareTo(SemanticVersion other) => other is null ? 1 : _version.CompareTo(other._version);

    public bool Equals(SemanticVersion other) => other is not null && _version.Equals(other._version);

    public override bool Equals(object obj) => Equals(obj as SemanticVersion);

    public override int GetHashCode() => _version.GetHashCode();

    public override string ToString() => _version.ToString();

    public static bool operator <(SemanticVersion left, SemanticVersion right) => Compare(left, right) < 0;

    public static bool operator >(SemanticVersion left, SemanticVersion right) => Compare(left, right) > 0;

    public static bool operator <=(SemanticVersion left, SemanticVersion right) => Compare(left, right) <= 0;

    public static bool operator >=(SemanticVersion left, SemanticVersion right) => Compare(left, right) >= 0;

    public static bool operator ==(SemanticVersion left, SemanticVersion right) => Compare(left, right) == 0;

    public static bool operator !=(SemanticVersion left, SemanticVersion right) => Compare(left, right) != 0;

    private static int Compare(SemanticVersion left, SemanticVersion right)
        => left is null ? (right is null ? 0 : -1) : left.CompareTo(right);
}
