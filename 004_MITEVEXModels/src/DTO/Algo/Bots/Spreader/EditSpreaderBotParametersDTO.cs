/*
 * Pairs spreader bot parameters with the Guid they are to be applied to.
 */
namespace MITEVEX.Models.DTO.Algo.Bots.Spreader;

public class EditSpreaderBotParametersDTO
{
    public Guid Guid { get; set; }
    public SpreaderBotParametersDTO Parameters { get; set; }
}
