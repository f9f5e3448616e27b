using Newtonsoft.Json;
using MITEVEX.Engine;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;

using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;



using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace Sandwich.PortfolioManager.Forms {
    public partial class frmSandwich : Form {
        #region SWExchange debugging logic
        
        /// <summary>
        /// This is an async void event handler, so an exception escaping it would not return to the
        /// caller and would surface on the UI thread. Every step stays inside the try, and failures
        /// are only logged.
        /// </summary>
        private async void miLoadSWExchangeProfiles_Click(object sender, EventArgs e) {
            try {


                // Only keys stored under the current tag are loaded. Each is turned into a DTO
                // before being handed to the manager.
                var accountCredentialsList = KeyFileManager.Instance.GetKeysByTag(_tagName);
                await SandwichManager.Instance.LoadKeys(accountCredentialsList.Select(x => {
                    return x.GetDTO();
                }).ToList());


                // Accounts are read back after LoadKeys completes, so this loop sees whatever the
                // manager ended up holding, including any failed loads.
                foreach (var item in SandwichManager.Instance.GetAccounts()) {
                    // A failed exchange is logged and the loop moves on, so one bad key does not
                    // stop the others from being recorded.
                    if (item.SWExchange == null) {
                        Loggers.Instance?.LoggerSync?.Info("SWExchange " + item.Key.ExchangeName.ToString() + " did not load properly. Go check it out.");
                    }


                    // Both lists get one entry per account, in the same order, even when
                    // SWExchange is null, so a name and its reference share an index. The weak
                    // reference does not keep the exchange alive, so it can be collected once the
                    // manager drops it.
                    WeakReference swExchangeReferenceObject = new WeakReference(item.SWExchange);

                    _weakSWExchangeReferences.Add(swExchangeReferenceObject);

                    _swExchangeNames.Add(item.Key.ExchangeName);

                }

                Loggers.Instance?.LoggerSync?.Info("SandiwchManager Created all the SWEchanges.");



            } catch (Exception ex) {

                Loggers.Instance?.LoggerSync?.Error(ex, "miCreateSWExchangeWeakReferences_Click");
            }


        }


        #endregion

    }
}
