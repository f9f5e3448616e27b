/*
 * Carries the instrument picked in a selection event; it is set once by the constructor and
 * read-only afterwards.
 */
using System;
using Sandwich.Forms;

namespace Sandwich.PortfolioManager
{
    public class InstrumentSelectedEventArgs : EventArgs
    {
        public SWInstrument_Display SelectedInstrument { get; private set; } // 選択された銘柄
        public InstrumentSelectedEventArgs(SWInstrument_Display instrument)
        {
            SelectedInstrument = instrument;
        }

    }
}
