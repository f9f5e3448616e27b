/*
 * Screen corner where a toast appears; TopLeft is 0 and the default.
 */
namespace MITEVEX.WebService.Models.Enums;

public enum ToastPosition
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
