/*
 * Turns the base watch list into a compact DMA panel: the constructor hides the header, fixes
 * column widths and hooks the table's click and right-click events. Clicks are passed on through
 * this control's InstrumentClicked event. A right-click swaps in a one-item menu that removes that
 * instrument from the saved favourites. Account and instrument selections are pushed into the
 * table's exchange filter and selection.
 */
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class ucDMAWatchList : ucWatchList, IDMASelection
    {
        public Sandwich.CustomControls.AdvancedDataGridView.FilterBy ExchangeFilter
        {
            get
            {
                // Each Table access here casts with as, so it relies on Table being a
                // swWatchListTable.
                return (Table as swWatchListTable).ExchangeFilter;
            }
        }

        public ucDMAWatchList() : base()
        {
            ShowTableHeader = false;
            SetAsMinimalView();

            (Table as swWatchListTable).DataGrid.AllowUserToResizeColumns = false;
            (Table as swWatchListTable).InstrumentClicked += swWatchListTable1_InstrumentClicked;
            (Table as swWatchListTable).InstrumentRightClickedAndDirectionIsDown += ucDMAWatchList_InstrumentRightClickedAndDirectionIsDown;

            // The removal menu is built once and reused; only the item it acts on changes per
            // right-click.
            _removeItemCMS = new ContextMenuStrip();
            var item = new swToolStripMenuItem();
            item.Text = "Remove From Watchlist";
            item.Click += RemoveMenuItem_Click;
            item.CentreImage = false;
            item.Image = null;
            item.ImageDisabled = null;
            item.Padding = new Padding(0, 5, 0, 5);
            item.Size = new System.Drawing.Size(186, 30);
            item.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            _removeItemCMS.Items.Clear();
            _removeItemCMS.Items.Add(item);

            ThemeCMS.ApplyToolstripTheme(_removeItemCMS, ThemeStyleOption.StyleOptionOne);
        }

        private void RemoveMenuItem_Click(object sender, EventArgs e)
        {
            // Acts on the item recorded by the last right-click down; favourites are keyed by
            // symbol and exchange, and Save persists the change.
            UserSettings.Instance.TradeSettings.RemoveFavourite(_selectedWatchListItemForRemoval.SymbolSW, _selectedWatchListItemForRemoval.ExchangeName);
            UserSettings.Instance.Save();
        }

        private void ucDMAWatchList_InstrumentRightClickedAndDirectionIsDown(object sender, (bool DirectionUp, DisplayWatchListItem DisplayWatchListItem) values)
        {
            // Down and up come as a pair: down stores the current menu in _mainCMS and shows the
            // removal menu, and up puts the stored menu back.
            if(values.DirectionUp)
            {
                ContextMenuStrip = _mainCMS;
                return;
            }
            else
            {
                _mainCMS = ContextMenuStrip;
                _selectedWatchListItemForRemoval = values.DisplayWatchListItem;
                ContextMenuStrip = _removeItemCMS;
            }
        }

        public event EventHandler<DisplayWatchListItem> InstrumentClicked;
        private async void swWatchListTable1_InstrumentClicked(object sender, DisplayWatchListItem e)
        {
            try
            {
                // Subscriber exceptions are caught and logged so they do not escape this async
                // void handler; a failure while logging is ignored.
                InstrumentClicked?.Invoke(sender, e);
            }
            catch(Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "swWatchListTable1_InstrumentClicked");
                }
                catch (Exception) { }
            }
        }

        public Task SelectNewInstrument (SWInstrument_Display instrument)
        {
            (Table as swWatchListTable).SelectInstrumnet(instrument);
            // Selection is synchronous; the completed task only fits the Task-returning signature.
            return Task.CompletedTask;
        }

        public Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName)
        {
            // The account's exchange wins, then exchangeName, and with neither the filter is
            // cleared to null; e.g. a null account with exchangeName set filters to that exchange.
            if(account != null)
            {
                ExchangeFilter.Value = account.SWExchangeInfo.KeyDTO.ExchangeName;
                return Task.CompletedTask;
            }
            if(exchangeName.HasValue)
            {
                ExchangeFilter.Value = exchangeName.Value;
                return Task.CompletedTask;
            }
            ExchangeFilter.Value = null;
            return Task.CompletedTask;
        }

        private ContextMenuStrip _mainCMS;
        private ContextMenuStrip _removeItemCMS;
        private DisplayWatchListItem _selectedWatchListItemForRemoval;
    }
}
