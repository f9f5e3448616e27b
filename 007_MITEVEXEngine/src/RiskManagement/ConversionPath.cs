/*
 * Describes a currency pair conversion path, either one direct pair or a chain of intermediate
 * pairs, each with an inversion flag. ToString checks that exactly one of the two forms is
 * present, throwing ArgumentException otherwise, and then renders the path as pair text.
 * BobReference links the path to an exchange name and site.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.RiskManagement
{
    // Class to represent a conversion path
    public class ConversionPath
    {
        public string DirectPair { get; set; } = default;
        public bool Invert { get; set; } = false;
        public List<string> IntermediatePairs { get; set; } = new List<string>();
        public List<bool> IntermediateInversions { get; set; } = new List<bool>();
        public BobReference BobReference { get; set; } = default;
        public List<BobReference> BobReferences { get; set; } = new List<BobReference>();
        public override string ToString()
        {
            bool hasDirectPair = !string.IsNullOrEmpty(DirectPair);
            bool hasIntermediatePairs = IntermediatePairs.Count > 0;

            // Path must have either direct pair or intermediate pairs, but not both
            if (hasDirectPair && hasIntermediatePairs)
            {
                throw new ArgumentException("Path cannot have both direct pair and intermediate pairs");
            }

            if (!hasDirectPair && !hasIntermediatePairs)
            {
                throw new ArgumentException("Path must have either direct pair or intermediate pairs");
            }

            // For direct pair path
            if (hasDirectPair)
            {
                // Inversion moves the first three characters to the end, so "BTCUSDT" becomes
                // "USDTBTC"; a pair shorter than three characters makes Substring throw.
                if (Invert)
                {
                    // Reverse the pair
                    return $"{DirectPair.Substring(3, DirectPair.Length - 3)}{DirectPair.Substring(0, 3)}";
                }
                return DirectPair;
            }

            // For intermediate pairs path
            if (IntermediatePairs.Count != IntermediateInversions.Count)
            {
                throw new ArgumentException("Number of intermediate pairs must match number of inversions");
            }

            List<string> displayPairs = new List<string>();
            for (int i = 0; i < IntermediatePairs.Count; i++)
            {
                string pair = IntermediatePairs[i];
                bool inversion = IntermediateInversions[i];

                // Apply inversion by reversing the pair string if needed
                string displayPair = inversion
                    ? $"{pair.Substring(3, pair.Length - 3)}{pair.Substring(0, 3)}"
                    : pair;

                displayPairs.Add(displayPair);
            }

            // A two step path renders as "ETHBTC → BTCUSD".
            return string.Join(" → ", displayPairs);
        }
    }

    /// <summary>
    /// Pairs an exchange name with an exchange site.
    /// </summary>
    public class BobReference
    {
        public ExchangeName BobName { get; set; }
        public ExchangeSite BobSite { get; set; }
    }
}
