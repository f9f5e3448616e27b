/*
 * Records an edited grid cell's row, column, prior back colour and editing flag.
 */
namespace Sandwich.PortfolioManager.Forms;

internal class EditCellData
{
    public int Row { get; set; }

    public int Col { get; set; }

    public System.Drawing.Color OriginalBackColour { get; set; }

    public bool IsEditing { get; set; }
}
