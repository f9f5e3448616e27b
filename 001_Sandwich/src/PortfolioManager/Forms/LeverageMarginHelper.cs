using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// The leverage and margin mode guidance of one exchange: its heading and the rich text file
    /// that explains it.
    /// </summary>
    public class LeverageMarginHelper
    {
        public LeverageMarginHelper(ExchangeName exchangeName)
        {
            Exchange = exchangeName;
            HeadingText = $"{exchangeName} - Leverage and Margin Mode";
            FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LeverageMargin", $"{exchangeName}.rtf");
        }

        public ExchangeName Exchange { get; }

        public string HeadingText { get; }

        public string FilePath { get; }

        public static LeverageMarginHelper GetHelper(ExchangeName exchangeName) => new LeverageMarginHelper(exchangeName);
    }
}
