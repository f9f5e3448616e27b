using MITEVEX.Models.Enums;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

namespace Sandwich.Forms
{
    /// <summary>
    /// The user's Adaptive Chase defaults per aggression level; a level never set gives the
    /// built-in defaults of that level.
    /// </summary>
    public class AdaptiveChaseSettings
    {
        public Dictionary<AggressionLevel, AdaptiveChaseDefaults> Defaults { get; set; } = new();

        public AdaptiveChaseDefaults GetDefault(AggressionLevel level) =>
            Defaults.TryGetValue(level, out AdaptiveChaseDefaults defaults) ? defaults : new AdaptiveChaseDefaults(level);

        public void SetDefault(AggressionLevel level, AdaptiveChaseDefaults defaults) => Defaults[level] = defaults;
    }

    /// <summary>
    /// Minimum and maximum clip size of an algo as a fraction of its total quantity.
    /// </summary>
    public class AlgoDefaultClipSizeSettings
    {
        public static decimal GetDefaultMinClipSize() => 0.05m;
        public static decimal GetDefaultMaxClipSize() => 0.15m;

        public decimal MinClipSize { get; set; } = GetDefaultMinClipSize();
        public decimal MaxClipSize { get; set; } = GetDefaultMaxClipSize();
    }
}
