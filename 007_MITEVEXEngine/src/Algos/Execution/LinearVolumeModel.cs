/*
 * Evaluates the straight line y = slope * x + intercept at an integer x and passes the result to
 * InstrumentHelper to snap it to the instrument's quantity step. Three methods do this, one each
 * for rounding up, down, or by the helper's general rounding.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Algos.Execution
{
    public class LinearVolumeModel
    {
        IAccountInstrument _instrument;
        decimal _m;
        decimal _c;

        public LinearVolumeModel(IAccountInstrument instrument, decimal slope, decimal intercept)
        {
            _instrument = instrument;
            _m = slope;
            _c = intercept;
        }

        /// <summary>
        /// The int is widened to decimal before the multiply, so a fractional slope such as 0.5
        /// gives x = 3 → y = 1.5 before any rounding.
        /// </summary>
        public decimal GetRoundedUpDependentVariable(int independentVariable)
        {
            var x = (decimal)independentVariable;
            var y = _m * x + _c;
            return InstrumentHelper.RoundQuantityStepSizeUp(_instrument, y);
        }
        /// <summary>
        /// Same line value as above, but uses the helper's downward step rounding.
        /// </summary>
        public decimal GetRoundedDownDependentVariable(int independentVariable)
        {
            var x = (decimal)independentVariable;
            var y = _m * x + _c;
            return InstrumentHelper.RoundQuantityStepSizeDown(_instrument, y);
        }
        /// <summary>
        /// Based on AwayFormatting if used. Just a standard rounding up or down otherwise.
        /// </summary>
        /// <param name="independentVariable"></param>
        /// <returns></returns>
        public decimal GetRoundedDependentVariable(int independentVariable)
        {
            var x = (decimal)independentVariable;
            var y = _m * x + _c;
            return InstrumentHelper.RoundToQuantityStepSize(_instrument, y);
        }
    }
}
