namespace MITEVEX.Engine.Algos.Execution
{
    internal static class AlgoMathExtensions
    {
        public static decimal Abs(this decimal value) => Math.Abs(value);

        /// <summary>
        /// A normally distributed draw with mean x1 and standard deviation stdDev (Box-Muller).
        /// </summary>
        public static decimal NextGaussian(this Random random, decimal x1, decimal stdDev)
        {
            double u1 = 1.0 - random.NextDouble();
            double u2 = random.NextDouble();
            double standardNormal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
            return x1 + stdDev * (decimal)standardNormal;
        }
    }
}
