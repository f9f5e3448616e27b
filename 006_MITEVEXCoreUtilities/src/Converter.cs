/*
 * Custom System.Text.Json converters that let numeric, boolean, date, colour and string properties
 * accept looser JSON than the defaults: quoted numbers and booleans, culture-formatted decimals,
 * epoch-millisecond dates, and number text read as strings. Each Read checks reader.TokenType and
 * either parses a string token itself or falls back to the reader's typed getter, which throws
 * when the token is of another kind. Writers emit the plain JSON form, so output does not echo
 * every shape the readers accept. The decimal readers use the culture fields of SWSerializer,
 * which registers all of these converters in its options.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Core.Utilities;

public class IntConverter : JsonConverter<int>
{
    public override int Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A quoted integer such as "42" parses here with the current culture. A string that fails,
        // say "4.2", falls through to GetInt32, which throws because the token is not a number.
        if (reader.TokenType == JsonTokenType.String)
        {
            if (int.TryParse(reader.GetString(), out int value))
                return value;
        }
        return reader.GetInt32();
    }

    public override void Write(Utf8JsonWriter writer, int value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value);
    }
}

public class NullableIntConverter : JsonConverter<int?>
{
    public override int? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }

        // Unlike IntConverter, an unparseable string such as "abc" or "" yields null instead of an
        // exception.
        if (reader.TokenType == JsonTokenType.String)
        {
            if (int.TryParse(reader.GetString(), out int result))
            {
                return result;
            }
            else
                return null;
        }

        // Any other token, such as true or an object, makes GetInt32 throw.
        return reader.GetInt32();
    }

    public override void Write(Utf8JsonWriter writer, int? value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();

        }
        else
        {
            writer.WriteNumberValue(value.Value);
        }
    }
}


public class DecimalJsonConverter : JsonConverter<decimal>
{
    public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // The invariant attempt drops AllowThousands so a comma is never read as a group
        // separator. "1,5" fails there and reads as 1.5 under fr-FR. "1.234,5" fails both
        // invariant and fr-FR and reads as 1234.5 under de-DE. Likewise "1,234" becomes 1.234, not
        // 1234.
        if (reader.TokenType == JsonTokenType.String && reader.TokenType is JsonTokenType.String)
        {
            string value = reader.GetString()!;
            // Tente de convertir en utilisant la culture invariante
            if (decimal.TryParse(value, NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out decimal result))
            {
                return result;
            }
            // Si échoue, tente de convertir avec la culture fr-FR
            if (decimal.TryParse(value, NumberStyles.Number, SWSerializer._frCulture, out result))
            {
                return result;
            }
            // Si échoue, tente de convertir avec la culture de-DE
            if (decimal.TryParse(value, NumberStyles.Number, SWSerializer._deCulture, out result))
            {
                return result;
            }
        }
        // A string that none of the three cultures can parse reaches GetDecimal, which throws for
        // a string token. Number tokens are read directly here.
        return reader.GetDecimal();
    }

    public override void Write(Utf8JsonWriter writer, decimal value, JsonSerializerOptions options)
    {
        // Écrit la valeur décimale dans le JSON sous forme de nombre
        writer.WriteNumberValue(value);
    }
}

public class NullableDecimalConverter : JsonConverter<decimal?>
{
    public override decimal? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }

        if (reader.TokenType == JsonTokenType.String)
        {
            string value = reader.GetString()!;
            // An empty string maps to null instead of going through the three parse attempts.
            if (value == "")
                return null;

            // Tente de convertir en utilisant la culture invariante
            if (decimal.TryParse(value, NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out decimal result))
            {
                return result;
            }
            // Si échoue, tente de convertir avec la culture fr-FR
            if (decimal.TryParse(value, NumberStyles.Number, SWSerializer._frCulture, out result))
            {
                return result;
            }
            // Si échoue, tente de convertir avec la culture de-DE
            if (decimal.TryParse(value, NumberStyles.Number, SWSerializer._deCulture, out result))
            {
                return result;
            }
        }

        if (reader.TokenType == JsonTokenType.Number)
            return reader.GetDecimal();

        // Reached by a string no culture could parse and by tokens such as true, so bad input
        // gives null rather than an exception.
        return null;
    }

    public override void Write(Utf8JsonWriter writer, decimal? value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else
        {
            // Write the nullable decimal value to the serialized object
            writer.WriteNumberValue(value.Value);
        }
    }
}

public class LongConverter : JsonConverter<long>
{
    public override long Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.String)
        {
            // Same shape as IntConverter with the 64-bit range: a quoted "9000000000" parses,
            // while a failed parse ends in GetInt64 throwing.
            if (long.TryParse(reader.GetString(), out long value))
            {
                return value;
            }
        }

        return reader.GetInt64();
    }

    public override void Write(Utf8JsonWriter writer, long value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value);
    }
}


public class NullableLongConverter : JsonConverter<long?>
{
    public override long? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }

        if (reader.TokenType == JsonTokenType.String)
        {
            // As with NullableIntConverter, a quoted value that is not a long gives null here.
            if (long.TryParse(reader.GetString(), out long result))
            {
                return result;
            }
            else
                return null;
        }

        return reader.GetInt64();
    }

    public override void Write(Utf8JsonWriter writer, long? value, JsonSerializerOptions options)
    {
        if (value is null)
        {
            writer.WriteNullValue();

        }
        else
        {
            writer.WriteNumberValue(value.Value);
        }
    }

}

public class BoolConverter : JsonConverter<bool>
{
    public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.String)
        {
            // bool.TryParse accepts "true" or "false" in any letter case, with surrounding white
            // space. Other strings such as "1" or "yes" reach GetBoolean, which throws for a
            // string token.
            if (bool.TryParse(reader.GetString(), out bool value))
                return value;
        }

        return reader.GetBoolean();
    }

    public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
    {
        writer.WriteBooleanValue(value);
    }

}

public class NullableBoolConverter : JsonConverter<bool?>
{
    public override bool? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            // Si la valeur JSON est null, retourne null (bool? accepte null)
            return null;
        }

        // An empty string is treated as absent. A non-empty string that is not a boolean, such as
        // "yes", still falls through to GetBoolean and throws, unlike the nullable number
        // converters.
        if (reader.TokenType == JsonTokenType.String)
        {
            // Vérifie si la chaîne de caractères est "true" ou "false" et la convertit
            if (reader.GetString() == "")
            {
                return null;
            }

            if (bool.TryParse(reader.GetString(), out bool value))
            {
                return value;
            }
        }

        // Si la valeur est un booléen dans le JSON, le retourner directement
        return reader.GetBoolean();
    }

    public override void Write(Utf8JsonWriter writer, bool? value, JsonSerializerOptions options)
    {
        if (value.HasValue)
        {
            // Si la valeur booléenne n'est pas null, l'écrire comme booléen
            writer.WriteBooleanValue(value.Value);
        }
        else
        {
            // Si la valeur booléenne est null, écrire "null" dans le JSON
            writer.WriteNullValue();
        }
    }
}

/// <summary>
/// Reads a string token as it is, and a number or boolean token as its raw text, since some
/// venues send numbers where a string is expected.
/// </summary>
public class StringConverter : JsonConverter<string>
{
    public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        switch (reader.TokenType)
        {
            case JsonTokenType.Null:
                return null;
            case JsonTokenType.String:
                return reader.GetString();
            // Number and boolean tokens come back as their exact source text, so 12.50 gives
            // "12.50" and true gives "true" with no reformatting. HasValueSequence is set when the
            // token spans several buffer segments, where ValueSpan would not hold the whole text.
            case JsonTokenType.Number:
            case JsonTokenType.True:
            case JsonTokenType.False:
                return System.Text.Encoding.UTF8.GetString(reader.HasValueSequence ? System.Buffers.BuffersExtensions.ToArray(reader.ValueSequence) : reader.ValueSpan.ToArray());
            default:
                // Objects and arrays are parsed whole, which leaves the reader on the value's last
                // token as a converter must. They are returned as raw JSON text such as {"a":1}.
                using (var document = JsonDocument.ParseValue(ref reader))
                    return document.RootElement.GetRawText();
        }
    }

    public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value);
    }
}

/// <summary>
/// Accepts a date string or a number of milliseconds since the Unix epoch (UTC).
/// </summary>
public class DateTimeConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A number token is taken as whole milliseconds and passed to TimeUtils. A fractional
        // number makes GetInt64 throw.
        if (reader.TokenType == JsonTokenType.Number)
            return TimeUtils.DateTimeFromMilliseconds(reader.GetInt64());

        string text = reader.GetString();
        // A quoted digit string is handled like a number token. Any other string goes to
        // DateTime.Parse, where RoundtripKind makes a trailing Z give DateTimeKind.Utc and no zone
        // give Unspecified. A token that is neither number nor string makes GetString throw.
        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long milliseconds))
            return TimeUtils.DateTimeFromMilliseconds(milliseconds);

        return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        // "O" writes the round-trip ISO 8601 form with seven fractional digits and a zone suffix
        // that follows value.Kind. For Utc and Unspecified values, Read parses this back to the
        // same ticks and Kind.
        writer.WriteStringValue(value.ToString("O", CultureInfo.InvariantCulture));
    }
}

/// <summary>
/// A null token or an empty string gives null; otherwise as DateTimeConverter.
/// </summary>
public class NullableDateTimeConverter : JsonConverter<DateTime?>
{
    /// <summary>
    /// A single shared instance serves every call, since DateTimeConverter keeps no state.
    /// </summary>
    private static readonly DateTimeConverter _dateTimeConverter = new();

    public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // GetString here only tests for emptiness; DateTimeConverter reads the same token again.
        if (reader.TokenType == JsonTokenType.Null || (reader.TokenType == JsonTokenType.String && string.IsNullOrEmpty(reader.GetString())))
            return null;

        return _dateTimeConverter.Read(ref reader, typeof(DateTime), options);
    }

    public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
    {
        if (value == null)
            writer.WriteNullValue();
        else
            _dateTimeConverter.Write(writer, value.Value, options);
    }
}

/// <summary>
/// Reads a number or a numeric string of any size; writes a JSON number.
/// </summary>
public class BigIntegerConverter : JsonConverter<BigInteger>
{
    public override BigInteger Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Number tokens are taken as raw UTF-8 text, so integers beyond the long range keep every
        // digit. NumberStyles.Integer allows only a sign, digits and surrounding white space, so
        // 1.5 or 1e3 throws FormatException.
        string text = reader.TokenType == JsonTokenType.String
            ? reader.GetString()
            : System.Text.Encoding.UTF8.GetString(reader.HasValueSequence ? System.Buffers.BuffersExtensions.ToArray(reader.ValueSequence) : reader.ValueSpan.ToArray());
        return BigInteger.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public override void Write(Utf8JsonWriter writer, BigInteger value, JsonSerializerOptions options)
    {
        // The digits are written unquoted and never pass through double, so
        // 123456789012345678901234567890 stays exact. WriteRawValue still checks that the text is
        // valid JSON.
        writer.WriteRawValue(value.ToString(CultureInfo.InvariantCulture));
    }
}

/// <summary>
/// Writes a colour as "#AARRGGBB"; reads that form, "#RRGGBB" or a colour name.
/// </summary>
public class ColorConverter : JsonConverter<System.Drawing.Color>
{
    public override System.Drawing.Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        string text = reader.GetString();
        // Only the nine-character "#AARRGGBB" form is handled here. Its eight hex digits fill one
        // int, so "#FF102030" gives alpha 255, red 0x10, green 0x20, blue 0x30. Values above
        // 7FFFFFFF parse as negative ints, which is the layout FromArgb takes.
        if (text.StartsWith("#") && text.Length == 9)
            return System.Drawing.Color.FromArgb(int.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture));

        // Other text, such as "#102030" or "red", is left to ColorTranslator.FromHtml.
        return System.Drawing.ColorTranslator.FromHtml(text);
    }

    public override void Write(Utf8JsonWriter writer, System.Drawing.Color value, JsonSerializerOptions options)
    {
        // X8 always gives eight upper-case hex digits with alpha first, so written colours are
        // read back by the nine-character branch above.
        writer.WriteStringValue($"#{value.ToArgb():X8}");
    }
}
