/*
 * Two records and a monitor class support debugging of bots. BotOrderDGVEntry and BotFillDGVEntry
 * each wrap an order or fill DTO, filling their inherited members from it through the shared
 * Update extension, and then tag the result with the leg it belongs to. MessageMonitor keeps a
 * pipe name, a pass-through flag and a running message count.
 */
#region

using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Net.NetworkInformation;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.DTO.Private;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;

#endregion

namespace Sandwich.PortfolioManager.Forms.Debugging.Bots;

public record BotOrderDGVEntry : SWOrderDTO
{
    public BotOrderDGVEntry(Guid legGuid, string legName, SWOrderDTO dto)
    {
        // Update runs first so the leg values set next are not overwritten by anything it assigns.
        SWModelsDTOPrivateExtensions.Update(this, dto);
        LegGuid = legGuid;
        LegName = legName;
    }

    /// <summary>
    /// This is computed again on each read, converting the UTC creation time to the machine's local
    /// zone.
    /// </summary>
    public DateTime DateTime => ExchangeOrPOCOCreationTimeUTC.ToLocalTime();

    public Guid LegGuid { get; set; }

    public string LegName { get; set; }
} 

public record BotFillDGVEntry : SWFillDTO
{
    public BotFillDGVEntry(Guid legGuid, string legName, SWFillDTO dto)
    {
        SWModelsDTOPrivateExtensions.Update(this, dto);
        LegGuid = legGuid;
        LegName = legName;
    }

    public Guid LegGuid { get; set; }

    public string LegName { get; set; }
}

public class MessageMonitor
{
    public MessagePipeName MessagePipeName { get; set; }

    public bool LetMessageThrough { get; set; } = true;

    public long MessageCount { get; set; } = 0L;

    public void IncrementMessageCount()
    {
        // The count wraps to zero once it is within 100 of Int64.MaxValue, so the increment can
        // never overflow.
        if (MessageCount > Int64.MaxValue-100) MessageCount = 0L;
        MessageCount++;
    }

    public override string ToString()
    {
        // This produces pipe name, flag and count joined by bars, for example "X|True|42".
        return MessagePipeName.ToString() + "|" + LetMessageThrough.ToString()+"|"+MessageCount.ToString();
    }
}
