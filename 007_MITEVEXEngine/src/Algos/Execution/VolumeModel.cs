/*
 * Defines volume curves over time for a given total quantity. An abstract base exposes one
 * rounded-volume call. An upper and a lower boundary, each built from a four-point piecewise line,
 * bracket a straight target line from zero to the full quantity.
 */
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Engine.Algos.Execution
{
    public abstract class VolumeModel
    {
        public abstract decimal GetRoundedVolume(int timeInSeconds);
    }

    public class UpperBoundaryVolumeModel : VolumeModel
    {
        PieceWiseLinearVolumeModel _linearVolumeModel;

        public UpperBoundaryVolumeModel(IAccountInstrument instrument, decimal deviationPercent, decimal roundedQuantityToTrade, int numberOfSeconds)
        {
            // Convert.ToInt32 rounds, so with deviationPercent 0.1 and 100 seconds,
            // secondsForDeviation is 10 and the breakpoints are {0, 10, 90, 100}. A result of 0
            // makes the piecewise model throw for zero x distance.
            var secondsForDeviation = Convert.ToInt32(deviationPercent * numberOfSeconds);
            var xPoints = new int[] { 0, secondsForDeviation, numberOfSeconds - secondsForDeviation, numberOfSeconds };

            // With quantity 50 and 0.1, yPoint = 2 × 50 × 0.1 = 10, so the upper curve runs 0 → 10
            // by 10 s, reaches 50 at 90 s and holds at 50.
            var yPoint = (2 * roundedQuantityToTrade) * deviationPercent;
            var yValues = new decimal[] { 0, yPoint, roundedQuantityToTrade, roundedQuantityToTrade };
            _linearVolumeModel = new PieceWiseLinearVolumeModel(instrument, xPoints, yValues);
        }

        public override decimal GetRoundedVolume(int timeInSeconds)
        {
            // Rounded down, keeping the upper boundary at or below the exact line value on the
            // step grid.
            return _linearVolumeModel.GetRoundedDownDependentVariable(timeInSeconds);
        }
    }
    public class LowerBoundaryVolumeModel : VolumeModel
    {
        PieceWiseLinearVolumeModel _linearVolumeModel;

        public LowerBoundaryVolumeModel(IAccountInstrument instrument, decimal deviationPercent, decimal roundedQuantityToTrade, int numberOfSeconds)
        {
            var secondsForDeviation = Convert.ToInt32(deviationPercent * numberOfSeconds);
            var xPoints = new int[] { 0, secondsForDeviation, numberOfSeconds - secondsForDeviation, numberOfSeconds };

            // With quantity 50 and 0.1, yPoint = (1 − 0.2) × 50 = 40. The lower curve stays at 0
            // until 10 s, reaches 40 at 90 s and ends at 50.
            var yPoint = (1 - (2 * deviationPercent)) * roundedQuantityToTrade;

            var yValues = new decimal[] { 0, 0, yPoint, roundedQuantityToTrade };
            _linearVolumeModel = new PieceWiseLinearVolumeModel(instrument, xPoints, yValues);
        }

        public override decimal GetRoundedVolume(int timeInSeconds)
        {
            var upVol = _linearVolumeModel.GetRoundedUpDependentVariable(timeInSeconds);
            // Rounding up is used here, and any negative result is clamped to zero.
            if(upVol < 0)
                return 0;

            return upVol;
        }
    }

    public class TargetVolumeModel : VolumeModel
    {
        LinearVolumeModel _linearVolumeModel;
        public TargetVolumeModel(IAccountInstrument instrument, decimal roundedQuantityToTrade, int numberOfSeconds)
        {
            var x2 = (decimal)numberOfSeconds;
            var y1 = 0m;
            var y2 = roundedQuantityToTrade;
            var x1 = 0;

            // Slope is the quantity over the duration, so 50 over 100 seconds gives 0.5, and at 30
            // s the target is 15 before rounding. A duration of zero divides by zero.
            var slope = (y2 - y1) / (x2 - x1);
            var lineZeroIntercept = y1;

            _linearVolumeModel = new LinearVolumeModel(instrument, slope, lineZeroIntercept);
        }

        public override decimal GetRoundedVolume(int timeInSeconds)
        {
            return _linearVolumeModel.GetRoundedDependentVariable(timeInSeconds);
        }
    }

}
