/*
 * Pairs a start and end time; nothing checks that Start precedes End.
 */
namespace MITEVEX.Models.EngineModels
{
    public class DateTimeGap
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
