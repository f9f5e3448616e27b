/*
 * Specializes the watch list for DMA trading: the constructor trims the view and subscribes to the
 * table's instrument clicks, re-raising them as this control's InstrumentClicked event, while the
 * selection methods push an instrument or exchange choice down into that same table.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Models.Exchanges;
using Sandwich.Forms;
using Sandwich.CustomControls.AdvancedDataGridView;

using System;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    /// <summary>
    /// DMA extention of WatchList
    /// </summary>
    public class ucDMAWatchList : ucWatchList, IDMASelection
    {
        /// <summary>
        /// Returns the table's own filter object on each access, so setting its Value filters the
        /// table directly.
        /// </summary>
        public FilterBy ExchangeFilter
        {
            get
            {
                return (this.Table as swWatchListTable).ExchangeFilter;
            }
        }

        
        public ucDMAWatchList()
            : base()
        {
            ShowTableHeader = false;
            SetAsMinimalView();
            (this.Table as swWatchListTable).DataGrid.AllowUserToResizeColumns = false;



            (this.Table as swWatchListTable).InstrumentClicked += swWatchListTable1_InstrumentClicked;
        }
        public event EventHandler<DisplayWatchListItem> InstrumentClicked;
        private void swWatchListTable1_InstrumentClicked(object sender, DisplayWatchListItem e)
        {
            // Exceptions thrown by subscribers are logged rather than propagated back into the
            // table's click handling.
            try
            {
                InstrumentClicked?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex,"swWatchListTable1_InstrumentClicked");
            }
        }

        public async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
           (this.Table as swWatchListTable).SelectInstrumnet(instrument);
        }

        public async Task SelectNewAccount(SandwichManager_Account account, MITEVEX.WebService.Models.ExchangeName? exchangeName)
        {        
            // The account's exchange wins; the explicit exchange name applies only without an
            // account, and with neither the filter is cleared.
            if(account!=null)
            ExchangeFilter.Value = account.ExchangeName;
            else if(exchangeName!=null)
                ExchangeFilter.Value = exchangeName.Value;
            else
            ExchangeFilter.Value = null;
        }
    }
}
