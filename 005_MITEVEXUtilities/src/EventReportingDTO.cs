/*
 * Pairs a display name with an event handler delegate, both settable after construction.
 */
namespace MITEVEX.Utilities
{
    public class EventReportingDTO(string eventHandlerName, EventHandler eventHandler)
    {
        public string EventHandlerName { get; set; } = eventHandlerName;
        public EventHandler EventHandler { get; set; } = eventHandler;
    }
}
