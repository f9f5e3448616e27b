/*
 * Why a ticket is opened: DMA 0, adding an action, cloning an algo or closing a position.
 */
namespace MITEVEX.Models.UIModels;

public enum TicketsPurpose
{
    DMA,
    AddAction,
    CloneAlgo,
    ClosePosition,
}
