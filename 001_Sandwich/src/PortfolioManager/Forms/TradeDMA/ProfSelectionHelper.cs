/*
 * Holds two small data carriers for the trade screen. ProfSelectionHelper pairs a radio button,
 * fixed at construction, with settable controls and a popped-out widget.
 * InstrumentSelectedEventArgs carries the chosen instrument's symbol, exchange and kind.
 */
using Sandwich.SupportTools.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;
using System;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
  public class ProfSelectionHelper
  {
    public RadioButton RadioButton { get; private set; }
    public string Name { get; set; }

    public Control RightControl { get; set; }

    public Control DataGrid { get; set; }

    public ucWidgetBox PoppedOutWidget { get; set; }

    public Control NoAccountPanel { get; set; }

    public ProfSelectionHelper(RadioButton radioButton)
    {
      // RadioButton has a private setter, so this is the only place it is assigned.
      RadioButton = radioButton;
    }
  }

  public class InstrumentSelectedEventArgs : EventArgs
  {
    public SWInstrumentDTO SelectedInstrument { get; private set; }
    public string SymbolExchange { get; private set; }
    public ExchangeName Exchange { get; private set; }
    public ExchangeInstrumentKind ExchangeInstrumentKind { get; private set; }
    /// <summary>
    /// Builds the arguments from loose values, so SelectedInstrument stays null.
    /// </summary>
    public InstrumentSelectedEventArgs(string symbolExchange, ExchangeInstrumentKind exchangeInstrumentKind, ExchangeName exchange)
    {
      SymbolExchange = symbolExchange;
      Exchange = exchange;
      ExchangeInstrumentKind = exchangeInstrumentKind;
    }
    /// <summary>
    /// Copies symbol, exchange and kind from the instrument, whose members are read directly, so it
    /// must not be null.
    /// </summary>
    public InstrumentSelectedEventArgs(SWInstrumentDTO newInstrument)
    {
      SelectedInstrument = newInstrument;
      SymbolExchange = newInstrument.SymbolExchange;
      Exchange = newInstrument.ExchangeName;
      ExchangeInstrumentKind = newInstrument.ExchangeInstrumentKind;
    }
  }
}
