namespace MITEVEX.Models.DTO.Private
{
    /// <summary>
    /// Balances + Positions + Orders + Fills loading/completion progress of the ISWExchange.
    /// </summary>
    public record SWBPOFProgressDTO(string ApiKeyUniqueId, bool BalancesDone, bool PositionsDone, bool OrdersDone, bool FillsDone);
}
