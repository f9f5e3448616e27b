/*
 * Child form contract that exposes a read-only form identifier.
 */
using Sandwich.CustomControls;

namespace Sandwich.PortfolioManager.Models
{
    public interface IChildForm
    {
        public string FormID { get; } 
    }
}
