/*
 * General extension helpers: lazy reverse iteration over a list, reading an enum's
 * DescriptionAttribute, turning a colour into hex, and restoring a maximized form through the
 * Win32 ShowWindow call. It also supplies the label and number formatting for each
 * ColumnFormatting option. The Descriptions table provides the labels, and FormatValue turns a
 * decimal into text according to the chosen option.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using Sandwich.CustomControls;
using MITEVEX.Core.Utilities;

namespace Sandwich.Forms;

public static class ExtensionMethods
{
    /// <summary>
    /// The fixed-decimal options show their pattern as the label. An option missing from this table
    /// falls back to its enum name.
    /// </summary>
    private static readonly Dictionary<ColumnFormatting, string> Descriptions = new()
    {
        { ColumnFormatting.None, "None" },
        { ColumnFormatting.SignificantDigits, "Significant Digits" },
        { ColumnFormatting.Magnitude, "Magnitude" },
        { ColumnFormatting.RemoveTrailingZeros, "Remove Trailing 0s" },
        { ColumnFormatting.ZeroDecimals, "#,###" },
        { ColumnFormatting.TwoDecimals, "#,###.00" },
        { ColumnFormatting.FourDecimals, "#,###.0000" },
        { ColumnFormatting.SixDecimals, "#,###.000000" },
        { ColumnFormatting.EightDecimals, "#,###.00000000" },
        { ColumnFormatting.Abbreviated, "Use letters to abbreviate large numbers" },
    };

    #region Win 32 Bullshit

    private const uint SW_RESTORE = 0x0009;

    [DllImport("user32.dll")]
    private static extern int ShowWindow(IntPtr hWnd, uint Msg);

    #endregion Win 32 Bullshit

    #region General

    /// <summary>
    /// Walks indices from the last down to zero as the caller enumerates, without copying the list:
    /// [a, b, c] yields c, b, a, and an empty list yields nothing.
    /// </summary>
    public static IEnumerable<T> FastReverse<T>(this IList<T> items)
    {
        for (int i = items.Count - 1; i >= 0; i--)
            yield return items[i];
    }

    /// <summary>
    /// Returns null when the value has no single defined name, such as an undefined number, or when
    /// its field has no DescriptionAttribute. A ColumnFormatting argument picks the more specific
    /// overload below instead of this reflection lookup.
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        Type type = value.GetType();
        string name = Enum.GetName(type, value);
        if (name != null)
        {
            System.Reflection.FieldInfo field = type.GetField(name);
            if (field != null)
            {
                if (Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) is System.ComponentModel.DescriptionAttribute attr)
                {
                    return attr.Description;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Produces #RRGGBB in upper-case hex and drops alpha: red 255, green 10, blue 200 becomes
    /// #FF0AC8.
    /// </summary>
    public static string HexCode(this Color c)
    {
        return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
    }

    #endregion General

    public static void Restore(this Form form)
    {
        if (form.WindowState == FormWindowState.Maximized)
        {
            // The standard uses an SW_SHOWNORMAL call here, and the app doesn't behave properly:
            // if the window is maximized, its bar can't be dragged. Using SW_RESTORE makes
            // resizing work as it should.
            ShowWindow(form.Handle, SW_RESTORE);
        }
    }

    /// <summary>
    ///     Used to populate setting dropdowns
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string GetDescription(this ColumnFormatting value)
    {
        if (!Descriptions.TryGetValue(value, out string result))
        {
            return value.ToString();
        }
        else
            return result;
    }

    /// <summary>
    /// Every fixed pattern uses the invariant culture, so separators do not follow the user's
    /// locale. For example, 1234.56 gives 1,234.56 under TwoDecimals and 1,235 under ZeroDecimals.
    /// Values not listed are formatted the same way as None.
    /// </summary>
    public static string FormatValue(decimal displayDecimal, ColumnFormatting formattingOld)
    {
        switch (formattingOld)
        {
            case ColumnFormatting.None:
            {
                return displayDecimal.ToString(CultureInfo.InvariantCulture);
            }
            case ColumnFormatting.SignificantDigits:
            {
                // Rounds to four significant places before passing the result to ToNiceNumber.
                return NumberUtils.ToNiceNumber(NumberUtils.RoundToSignificantPlaces(displayDecimal, 4));
            }
            case ColumnFormatting.Magnitude:
            {
                return NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(displayDecimal));
            }
            case ColumnFormatting.RemoveTrailingZeros:
            {
                int decimalPlaces;
                // The count of decimal places returned by TrimDecimal is not used.
                return NumberUtils.ToNiceNumber(NumberUtils.TrimDecimal(displayDecimal, out decimalPlaces));
            }
            case ColumnFormatting.ZeroDecimals:
            {
                return displayDecimal.ToString("N0", CultureInfo.InvariantCulture);
            }
            case ColumnFormatting.TwoDecimals:
            {
                return displayDecimal.ToString("N2", CultureInfo.InvariantCulture);
            }
            case ColumnFormatting.FourDecimals:
            {
                return displayDecimal.ToString("N4", CultureInfo.InvariantCulture);
            }
            case ColumnFormatting.SixDecimals:
            {
                return displayDecimal.ToString("N6", CultureInfo.InvariantCulture);
            }
            case ColumnFormatting.EightDecimals:
            {
                return displayDecimal.ToString("N8", CultureInfo.InvariantCulture);
            }
            case ColumnFormatting.Abbreviated:
            {
                return NumberUtils.AbbreviateNumber(displayDecimal);
            }
            default:
            {
                return displayDecimal.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
