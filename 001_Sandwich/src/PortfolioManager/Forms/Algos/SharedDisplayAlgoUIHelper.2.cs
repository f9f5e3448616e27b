/*
 * Passes the API key, exchange symbol and instrument kind behind a displayed algo to
 * frmSandwich.RunningInstance.TradeDMA. The algo is looked up by its Guid, and those three values
 * are read differently depending on whether it is a session algo or a historic one. Missing data
 * ends the call without a message, except an unloaded account for a historic algo, which shows an
 * error box.
 */
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public class SharedDisplayAlgoUIHelper
    {
        public static async Task TradeDMA(Sandwich.PortfolioManager.Forms.Algos.DisplayAlgo displayAlgo)
        {
            ApiKeyDTO key = null;
            string symbolExchange = "";
            InstrumentKind kind = InstrumentKind.Unknown;
            IExecutionAlgo executionAlgo = await TryGetAlgoFromAlgoGuid(displayAlgo.AlgoGuid);
            if (executionAlgo is MITEVEX.Engine.Algos.Execution.ISessionAlgo sessionAlgo)
            {
                key = sessionAlgo.ParamsBase.Account.Key;

                symbolExchange = sessionAlgo.ParamsBase.AccountInstrument.SymbolExchange;
                kind = sessionAlgo.ParamsBase.AccountInstrument.InstrumentKind;
            }
            else if (executionAlgo is MITEVEX.Engine.Algos.Execution.IHistoricAlgo historicAlgo)
            {
                // SingleOrDefault gives null when no loaded account has this key UniqueId, and
                // throws if more than one does.
                var sandwichAcount = SandwichManager.Instance.GetAccounts().SingleOrDefault(x=> x.Key.UniqueId == historicAlgo.ApiKeyUniqueId);
                if(sandwichAcount == null)
                {
                    Sandwich.CustomControls.swMessageBox.Show($"This algo was started with account {historicAlgo.AccountName} which is not loaded.{Environment.NewLine}Please load the account before trading on the account", "Account not loaded", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                key = sandwichAcount.Key;

                symbolExchange = historicAlgo.SymbolExchange;
                
                // The instrument kind comes from the instrument that the object returned by GetBob
                // matches to SymbolSW.
                var c = await SubWay.Instance.GetBob(historicAlgo.ExchangeName, sandwichAcount.Site, true);
                if(!c.TryGetSWInstrument(historicAlgo.SymbolSW, out var instrument))
                {
                    return;
                }

                if(instrument == null)
                {
                    return;
                }

                kind = instrument.InstrumentKind;
            }

            // An algo that was not found, or is neither a session nor a historic algo, keeps the
            // initial defaults and stops here.
            if(key == null || kind == InstrumentKind.Unknown || string.IsNullOrEmpty(symbolExchange))
            {
                return;
            }

            await frmSandwich.RunningInstance.TradeDMA(key, symbolExchange, kind, true);
        }
        /// <summary>
        /// Session algos are checked first without awaiting, and only when none matches is the
        /// historical lookup awaited and its result returned as is.
        /// </summary>
        public static async Task<IExecutionAlgo> TryGetAlgoFromAlgoGuid(Guid algoGuid)
        {
            if (ExecutionAlgoManager.Instance.TryGetSessionAlgo(algoGuid, out var sessionAlgo))
            {
                return sessionAlgo;
            }
            return await ExecutionAlgoManager.Instance.TryGetHistoricalAlgo(algoGuid);
        }

       
    }
}
