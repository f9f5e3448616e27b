/*
 * Event argument that carries one SWInstrument_Display, set once through the constructor and
 * read-only to handlers afterwards.
 */
using Sandwich.Forms;
using Sandwich.PortfolioManager.Models;
using MITEVEX.Models;

namespace Sandwich.PortfolioManager
{
    public class InstrumentSelectedEventArgs : EventArgs
    {
        public SWInstrument_Display SelectedInstrument { get; private set; }  // Get selected instrument
        public InstrumentSelectedEventArgs(SWInstrument_Display instrument) => this.SelectedInstrument = instrument;
    }
}
