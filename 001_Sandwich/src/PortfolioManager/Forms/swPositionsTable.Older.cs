using Sandwich.Forms.ToastNotifications;
using System.ComponentModel;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.PositionUtilities;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Theming;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.HelperForms;
using MITEVEX.Models.EngineModels;
namespace Sandwich.PortfolioManager.Forms
{
    public partial class swPositionsTable
    {
        private async void MiCurrencyConversions_Click(object sender, EventArgs e)
        {
            try
            {
                var validTradeResult = await TryGetPositionAndAccountForTrading();
                if (!validTradeResult.populated)
                {
                    return;
                }

                var swExchange = validTradeResult.swExchange;
                var position = validTradeResult.DisplayPosition;

                // The position's own account is always first in the list.
                var accounts = new List<SWExchangeKeyDTO>() { swExchange.SWExchangeInfo.KeyDTO };
                if (swExchange.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.Binance)
                {
                    //Spot accounts
                    accounts.AddRange(ServiceProviders.WinFormsServiceProvider.SubWay.GetExchangesKeysDTO.Where(x => ExchangeDetails.TotalSupportedMarginPairingsOn(x.ExchangeName) < ExchangeDetails.TotalSupportedMarginPairingsOn(ExchangeName.Binance)));
                }
                else if (swExchange.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.KrakenSpot)
                {
                    //Add spot account if it exists.
                    if (ServiceProviders.WinFormsServiceProvider.SubWay.TryGetSWExchange(swExchange.SWExchangeInfo.KeyDTO.ExternalID, out var spotSwExchange))
                    {
                        // The ExternalID lookup may return an account that is not KrakenSpot. Only
                        // a KrakenSpot account is added.
                        if (spotSwExchange.SWExchangeInfo.ExchangeName == ExchangeName.KrakenSpot)
                        {
                            accounts.Add(spotSwExchange.SWExchangeInfo.KeyDTO);
                        }
                    }
                }

                var form = new Sandwich.Forms.CurrencyConversions.frmCoinConversions(swExchange.SWExchangeInfo.KeyDTO, accounts.ToArray(), position.SymbolExchange);
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(MiCurrencyConversions_Click)); } catch (Exception) { }
            }
        }
    }
}
