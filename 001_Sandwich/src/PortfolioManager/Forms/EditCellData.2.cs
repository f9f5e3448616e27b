/*
 * Holds the row, column, original back colour and editing flag of one grid cell.
 */
namespace Sandwich.PortfolioManager.Forms;

internal class EditCellData
{
	public int Row { get; set; }

	public int Col { get; set; }

	public System.Drawing.Color OriginalBackColour { get; set; }

	public bool IsEditing { get; set; }

	public EditCellData()
	{
	}
}
