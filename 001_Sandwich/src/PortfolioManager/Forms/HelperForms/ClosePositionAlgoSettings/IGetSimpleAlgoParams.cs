/*
 * Try-style lookup of a close-position algo configuration by name, returned through an out
 * parameter.
 */
using MITEVEX.Models.DTO.Settings;

namespace Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings
{
    public interface IGetSimpleAlgoParams
    {
        bool TryGetGetAlgoParams(string name, out ClosePositionWithAlgoConfiguration prms);
    }
}
