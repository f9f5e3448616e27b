using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using System.Linq;
using System.Security.Cryptography;
using HtmlAgilityPack;
using System.Linq.Expressions;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form
    {
        #region Event Handlers

        #region App

        #region Menu Strip

        #region Tools

        #endregion Tools

        #region View

        #endregion View

        #region Tabs

        #endregion Tabs

        #endregion Menu Strip

        #endregion App

        #endregion Event Handlers
    }
}
