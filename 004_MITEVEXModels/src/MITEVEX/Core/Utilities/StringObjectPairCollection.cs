namespace MITEVEX.Core.Utilities;

/// <summary>
/// A query parameter or header. Equal when key and value are equal.
/// </summary>
public record StringObjectPair(string Key, object Value);

/// <summary>
/// Query parameters or headers in the order they were added; a key may repeat unless set through
/// AddOrOverride.
/// </summary>
public class StringObjectPairCollection : List<StringObjectPair>
{
    public void Add(string key, object value)
    {
        Add(new StringObjectPair(key, value));
    }

    /// <summary>
    /// Replaces the value of the first pair with this key in place, or adds the pair at the end.
    /// </summary>
    public void AddOrOverride(string key, object value)
    {
        var index = FindIndex(x => x.Key == key);
        if (index >= 0)
            this[index] = new StringObjectPair(key, value);
        else
            Add(key, value);
    }

    public void RemovePairWithKey(string key)
    {
        RemoveAll(x => x.Key == key);
    }

    /// <summary>
    /// Adds or overrides one pair per non-null public property of the poco's runtime type (so a subclass's
    /// hiding properties count), keyed by its JsonPropertyName (or its name); JsonIgnore'd properties are
    /// skipped. Booleans are written lower case when asked.
    /// </summary>
    public void AddOrOverrideNonNullPocoProperties<T>(T poco, bool lowerCaseBooleans = true)
    {
        foreach (var property in poco!.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            if (property.GetIndexParameters().Length > 0 || System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Text.Json.Serialization.JsonIgnoreAttribute>(property) != null)
                continue;
            var value = property.GetValue(poco);
            if (value == null)
                continue;
            var key = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Text.Json.Serialization.JsonPropertyNameAttribute>(property)?.Name ?? property.Name;
            if (value is bool b && lowerCaseBooleans)
                value = b ? "true" : "false";
            else if (value is IFormattable f)
                value = f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
            AddOrOverride(key, value);
        }
    }

    /// <summary>
    /// The first value of a repeated key wins; a null value becomes null.
    /// </summary>
    public Dictionary<string, string> ToStringStringDictionary()
    {
        var result = new Dictionary<string, string>();
        foreach (var pair in this)
            result.TryAdd(pair.Key, pair.Value?.ToString());
        return result;
    }
}
