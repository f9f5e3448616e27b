/*
 * Contract for supplying the icon shown on a tab.
 */
using System.Drawing;

namespace Sandwich.Theming
{
    public interface IIconProvider
    {
        Icon GetTabIcon();
    }
}
