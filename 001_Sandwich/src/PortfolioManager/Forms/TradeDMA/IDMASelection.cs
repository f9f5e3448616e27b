/*
 * Contract for switching the selected instrument or account asynchronously. The exchange name is
 * optional and defaults to null.
 */
using Sandwich.Forms;
using MITEVEX.Models;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public interface IDMASelection
    {
        Task SelectNewInstrument(SWInstrument_Display instrument);
        Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName = null);
    }
}
