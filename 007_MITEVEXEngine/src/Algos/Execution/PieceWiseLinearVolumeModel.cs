/*
 * Builds a three-segment line through exactly four (x, y) points and evaluates it at a given x.
 * The constructor checks the point count and computes each segment's slope and intercept once.
 * CalculateY then picks a segment using the two inner x points as breakpoints. The three rounding
 * methods pass that value to InstrumentHelper to fit the instrument's quantity step.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Algos.Execution
{
    public class PieceWiseLinearVolumeModel
    {
        IAccountInstrument _instrument;
        /// <summary>
        /// Only indexes 1 and 2 are read after construction, as the breakpoints in CalculateY.
        /// </summary>
        int[] _xPoints;

        decimal _slope1;
        decimal _intercept1;

        decimal _slope2;
        decimal _intercept2;

        decimal _slope3;
        decimal _intercept3;

        public PieceWiseLinearVolumeModel(IAccountInstrument instrument, int[] xPoints, decimal[] yValues)
        {
            // Any length other than four for either array is rejected before an index is read.
            if (xPoints.Length != 4 || yValues.Length != 4)
            {
                throw new ArgumentException($"Invalid number of x points or y values provided as input to {nameof(PieceWiseLinearVolumeModel)}. The model only supports 4 points at this time.");
            }

            _instrument = instrument;
            _xPoints = xPoints;
            SetupSlopesAndIntercepts(xPoints, yValues);
        }

        private void SetupSlopesAndIntercepts(int[] xPoints, decimal[] yValues)
        {
            // Each adjacent pair is checked for zero x distance before dividing. Order is not
            // checked, so descending x values are accepted.
            if (xPoints[1] - xPoints[0] == 0)
                throw new ArgumentException($"The x distance between two points cannot be zero in {nameof(PieceWiseLinearVolumeModel)}.");
            // For points (0,0), (10,4), (20,16), (30,20): slope1 = 4 / 10 = 0.4 and intercept1 =
            // 0. Then slope2 = 12 / 10 = 1.2 and intercept2 = 4 − 1.2 × 10 = −8.
            _slope1 = (yValues[1] - yValues[0]) / (xPoints[1] - xPoints[0]);
            _intercept1 = yValues[0] - _slope1 * xPoints[0];

            if (xPoints[2] - xPoints[1] == 0)
                throw new ArgumentException($"The x distance between two points cannot be zero in {nameof(PieceWiseLinearVolumeModel)}.");
            _slope2 = (yValues[2] - yValues[1]) / (xPoints[2] - xPoints[1]);
            _intercept2 = yValues[1] - _slope2 * xPoints[1];

            if (xPoints[3] - xPoints[2] == 0)
                throw new ArgumentException($"The x distance between two points cannot be zero in {nameof(PieceWiseLinearVolumeModel)}.");
            _slope3 = (yValues[3] - yValues[2]) / (xPoints[3] - xPoints[2]);
            _intercept3 = yValues[2] - _slope3 * xPoints[2];
        }

        /// <summary>
        /// With the points above, x = 15 falls in the middle segment and gives 1.2 × 15 − 8 = 10.
        /// </summary>
        public decimal CalculateY(decimal x)
        {
            // An x below the first point still uses segment one, extending that line backwards.
            if (x < _xPoints[1])
            {
                return _slope1 * x + _intercept1;
            }
            else if (x < _xPoints[2])
            {
                return _slope2 * x + _intercept2;
            }
            else
            {
                // Covers x from the third point upward, including values past the last point,
                // which extend segment three.
                return _slope3 * x + _intercept3;
            }
        }

        /// <summary>
        /// The int argument is widened to decimal for CalculateY, then rounded up to the quantity
        /// step.
        /// </summary>
        public decimal GetRoundedUpDependentVariable(int independentVariable)
        {
            var y = CalculateY(independentVariable);
            return InstrumentHelper.RoundQuantityStepSizeUp(_instrument, y);
        }
        public decimal GetRoundedDownDependentVariable(int independentVariable)
        {
            var y = CalculateY(independentVariable);
            return InstrumentHelper.RoundQuantityStepSizeDown(_instrument, y);
        }
        /// <summary>
        /// Based on AwayFormatting if used. Just a standard rounding up or down otherwise.
        /// </summary>
        /// <param name="independentVariable"></param>
        /// <returns></returns>
        public decimal GetRoundedDependentVariable(int independentVariable)
        {
            var y = CalculateY(independentVariable);
            return InstrumentHelper.RoundToQuantityStepSize(_instrument, y);
        }

    }
}
