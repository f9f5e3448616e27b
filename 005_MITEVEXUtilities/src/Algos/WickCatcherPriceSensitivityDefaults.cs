/*
 * Maps wick catcher sensitivity presets to fixed fractions of the stalk distance and back.
 * GetPriceSensitivity multiplies the distance by the preset's fraction. GetDefaultSensitivityLevel
 * divides a sensitivity by the distance and recovers a preset only on an exact decimal match.
 */
namespace MITEVEX.Utilities.Algos
{
    public enum WickCatcherSensitivityLevel
    {
        Passive,
        Neutral,
        Aggressive
    }

    public static class WickCatcherPriceSensitivityDefaults
    {
        private static readonly decimal _passiveSensitivityMultiplier = 0.5M;
        private static readonly decimal _neutralSensitivityMultiplier = 0.25M;
        private static readonly decimal _aggressiveSensitivityMultiplier = 0.1M;

        public static WickCatcherSensitivityLevel GetDefaultSensitivityLevel(decimal stalkDistance, decimal priceSensitivity)
        {           
            // A zero stalk distance throws DivideByZeroException here.
            var multiplier = priceSensitivity / stalkDistance;
            if(multiplier == _passiveSensitivityMultiplier)
            {
                return WickCatcherSensitivityLevel.Passive;
            }

            if (multiplier == _neutralSensitivityMultiplier)
            {
                return WickCatcherSensitivityLevel.Neutral;
            }

            if (multiplier == _aggressiveSensitivityMultiplier)
            {
                return WickCatcherSensitivityLevel.Aggressive;
            }

            // Only exact ratios of 0.5, 0.25 or 0.1 match: 25 over 100 is Neutral, but 24 over 100
            // throws.
            throw new ArgumentException($"{priceSensitivity} / {stalkDistance} = {multiplier} which is not a valid preset sensitivity multiplier");
        }

        public static decimal GetPriceSensitivity(decimal stalkDistance, WickCatcherSensitivityLevel level)
        {            
            // For example, distance 200 at Aggressive gives 200 × 0.1 = 20.
            return stalkDistance * GetPriceSensitivityMultiplier(level);
        }

        private static decimal GetPriceSensitivityMultiplier(WickCatcherSensitivityLevel level)
        {
            switch (level)
            {
                case WickCatcherSensitivityLevel.Passive:
                    return _passiveSensitivityMultiplier;
                case WickCatcherSensitivityLevel.Neutral:
                    return _neutralSensitivityMultiplier;
                case WickCatcherSensitivityLevel.Aggressive:
                    return _aggressiveSensitivityMultiplier;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), "Invalid sensitivity level");
            }
        }
    }
}
