/*
 * Bot overview changes split into added, changed and removed lists for display and archive;
 * archive removals carry only Guids, and lists start null.
 */
namespace MITEVEX.Models.DTO.Algo.Bots;

public class BotsChangedDTO
{
    public List<BotOverviewDTO> DisplayAdded { get; set; }
    public List<BotOverviewDTO> DisplayChanged { get; set; }
    public List<BotOverviewDTO> DisplayRemoved { get; set; }
    public List<BotOverviewDTO> ArchiveAdded { get; set; }
    public List<BotOverviewDTO> ArchivedChanged { get; set; }
    public List<Guid> ArchivedRemovedAndDeleted { get; set; }
}
