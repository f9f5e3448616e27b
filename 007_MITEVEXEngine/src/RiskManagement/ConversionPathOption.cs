using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.RiskManagement
{
    // Class to represent a potential conversion path with metadata
    public class ConversionPathOption
    {
        public ConversionPath Path { get; set; }

        // Computed to make it easier to sort
        public int PathLength
        {
            get
            {
                // A single intermediate pair also yields 1, so IsDirectConversion is true for it
                // as well; a null Path throws.
                return Path.IntermediatePairs.Count > 0 ? Path.IntermediatePairs.Count : 1;
            }
        }

        // Indicates if this is a direct conversion path
        public bool IsDirectConversion => PathLength == 1;

        // Track which Bob has the primary responsibility for data
        public IBob PrimaryBob { get; set; } = default;
    }
}
