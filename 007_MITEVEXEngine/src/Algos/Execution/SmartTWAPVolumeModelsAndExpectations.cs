/*
 * Groups the upper boundary, target and lower boundary volume models with an expectations object
 * that starts as a new instance rather than null.
 */
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Engine.Algos.Execution
{
    public class SmartTWAPVolumeModelsAndExpectations
    {
        public VolumeModel UpperBoundaryVolumeModel { get; set; }
        public VolumeModel TargetVolumeModel { get; set; }
        public VolumeModel LowerBoundaryVolumeModel { get; set; }

        public SmartTWAPExpectations Expectations { get; set; } = new SmartTWAPExpectations();
    }
}
