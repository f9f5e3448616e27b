/*
 * Maps each SmartTWAP explanation stage to its help text, returning an empty string for any other
 * value.
 */
namespace MITEVEX.Models.UIModels
{
    public static class SmartTWAPInfoStageExtensions
    {
        /// <summary>
        /// The figures in the Deviation text follow from the Example stage: 5% of the 1,000-unit
        /// total gives the 50-unit band either side of linear TWAP volume.
        /// </summary>
        public static string GetDescription(this SmartTWAPInfoStage stage) => stage switch
        {
            SmartTWAPInfoStage.Example =>
            "The SmartTWAP targets TWAP. Increasing the deviation will allow algo to try be maker. In this example we will assume a total trade quantity of 1,000 units.",
            SmartTWAPInfoStage.Deviation =>
            "Observe how changing the deviation changes the shape of the boundary. The larger the deviation the more passive the algo becomes as there is a larger area where the algo can execute. In the case of a 1,000 unit trade, if the deviation were set to 5%, the algo can trade up to 50 units away from linear TWAP volume.",
            SmartTWAPInfoStage.TimeOnBook =>
            "Changes in the deviation will also affect the maximum amount of time the algo is allowed to try be maker before executing taker orders to stay within the bounds. While the algo is managing limit orders, the orders will be constantly adjusted to be close to BBO and quantities are randomized to obscure the behaviour.",
            SmartTWAPInfoStage.Taper =>
            "The algo tapers the boundary at the start so that the algo does not place too much on the book early on. Similarly it tapers at the end to ensure that the algo does not overtrade and that the algo finishes at the correct time.",
            _ => string.Empty,
        };
    }
}
