/*
 * This part of the partial ucAlgoSummary user control declares a private enum that names the
 * button texts the control can use, from None to Unknown.
 */
using HighCharts.Wrapper;
using Microsoft.DotNet.DesignTools.Server;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.Algos;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.RiskManagement;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using Telegram.BotAPI.AvailableBots;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms.Algos;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;

public partial class ucAlgoSummary: UserControl, IAlgoInsight
{
    /// <summary>
    /// Members take implicit values 0 to 8 in declared order, so None is the default value.
    /// Inserting or reordering members shifts the number of every later member.
    /// </summary>
    private enum AlgoButtonText
    {
        None,
        Start,
        Stop,
        CancelOrders,
        Clear,
        Delete,
        LoadAccount,
        Loading,
        Unknown
    }
}
