/*
 * Defines a trade window that reuses the base DMA trade form in its DOM mode. The base class holds
 * the behaviour; this type only picks the mode and sets its own size and title.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Enums;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces.Algos.Execution;
using System.Collections.Concurrent;
using static Sandwich.PortfolioManager.Forms.TradeDMA.frmSWTradeDMA_Base;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class frmDOMTraderDMA : frmSWTradeDMA_Base
    {
        public frmDOMTraderDMA():base(DMAPurpose.DOM)
        {
            this.InitializeComponent();             
        }
    }
}
