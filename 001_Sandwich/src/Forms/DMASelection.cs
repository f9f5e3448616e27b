using Newtonsoft.Json;
using MITEVEX.Models.Interfaces;

namespace Sandwich.Forms
{
    /// <summary>
    /// Saves form layout data for DMA windows. Captures selected instrument and account.
    /// </summary>
    public class DMASelection : FormLayoutConfig
    {
        public SWInstrument_Display SelectedInstrument { get; set; }
        /// <summary>
        /// The account is not saved and must be set again after loading; only the instrument is
        /// kept.
        /// </summary>
        [JsonIgnore]
        public ISWExchange SelectedAccount { get; set; }
        public override FormLayoutConfigType LayoutConfigType => FormLayoutConfigType.DMASelection;
    }
}
