/*
 * Holds one time-stamped sample of fill progress: the UTC time, seconds since start, and the
 * filled volume with its absolute value. Display attributes label each property.
 */
using System.ComponentModel;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Algos.Execution
{
    public class TheBusyBastardInternalModel
    {
        [DisplayName("DateTimeUTC")]
        [Description("DateTimeUTC")]
        public DateTime DateTimeUTC { get; set; }

        [DisplayName("Seconds since start")]
        [Description("Seconds since start")]
        public int SecondsSinceStart { get; set; }

        [DisplayName("Volume Filled Absolute Value")]
        [Description("Volume Filled Absolute Value")]
        public decimal FilledVolumeAbs { get; set; }

        [DisplayName("Volume Filled")]
        [Description("Volume Filled")]
        public decimal FilledVolume { get; set; }

        /// <summary>
        /// Serialises the whole sample with SWSerializer rather than returning the type name.
        /// </summary>
        public override string ToString()
        {
            return SWSerializer.Serialize(this);
        }
    }
}
