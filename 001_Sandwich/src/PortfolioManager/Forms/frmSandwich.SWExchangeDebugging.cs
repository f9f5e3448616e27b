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
        


        #endregion

    }
}
