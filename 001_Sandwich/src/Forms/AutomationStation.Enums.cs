/*
 * Lists the column number-formatting choices. Each carries a Description attribute that holds its
 * display text, such as #,###.00 for TwoDecimals, and a UI can read these attributes through
 * System.ComponentModel to label the options.
 */
using System.ComponentModel;

namespace Sandwich.Forms
{
    public enum ColumnFormatting
    {
        [Description("(none)")]
        None,
        [Description("Significant Digits")]
        SignificantDigits,
        [Description("Magnitude")]
        Magnitude,
        [Description("Remove Trailing 0s")]
        RemoveTrailingZeros,
        [Description("#,###")]
        ZeroDecimals,
        [Description("#,###.00")]
        TwoDecimals,
        [Description("#,###.0000")]
        FourDecimals,
        [Description("#,###.000000")]
        SixDecimals,
        [Description("#,###.00000000")]
        EightDecimals,
        [Description("Use letters to abbreviate large numbers ")]
        Abbreviated
    }
}
