using MITEVEX.Models.DTO.System;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// The main window's summary of the health lights: the worst level and the texts it rotates
    /// through on the online status menu item.
    /// </summary>
    public class OverallSandwichHealthHelper
    {
        public NannyStatusLevel Status { get; set; }

        public List<string> StatusTextItems { get; } = new List<string>();

        public int DisplayIndex { get; set; }
    }
}
