/*
 * Shows a detail window for one session algo and closes it once that algo leaves the live
 * DOM_Algos display list. The constructor subscribes a last-item buffer to DOM_Algos list updates.
 * Each buffered update looks the algo up by Guid, and when the form closes it detaches and
 * disposes that buffer. The hosted ucAlgoInsights control is handed the algo on Load and can also
 * ask the form to close.
 */
#region USING_DIRECTIVES

using Sandwich.ServiceProviders;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using MITEVEX.Utilities.Buffers;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Core.Utilities;

#endregion USING_DIRECTIVES

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class frmAlgoInsights : Form, Models.IChildForm
    {

        #region PRIVATE_FIELDS

        // ALGO_TYPE_CONTROL
        ISessionAlgo _algo;

        /// <summary>
        /// A last-item buffer: DOM_Algos list updates arrive as empty signals, and this form only
        /// needs to re-check the current list.
        /// </summary>
        SWSingleActionBuffer<EmptyBufferType> _algoDomBuffer;

        #endregion PRIVATE_FIELDS

        #region CONSTRUCTOR

        public frmAlgoInsights(ISessionAlgo algo)
        {
            InitializeComponent();
            _algo = algo;

            ucAlgoInsights1.OnAlgoSummaryClearOrRemovedClicked += UcAlgoInsights1_OnAlgoSummaryClearOrRemovedClicked;

            // INITIAL_BUFFER_HOOKUP
            _algoDomBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(OnAlgoUpdateAction, 200, "algoInsights|DOM_Algos");
            // The form is subscribed before it is shown, so an algo removed early still triggers
            // the check in OnAlgoUpdateAction.
            DOM_Algos.Instance.SubscribeToDisplayListUpdated(_algoDomBuffer);

            // Algos restored from cache get a different title, and it omits the symbol/exchange
            // taken from the algo's parameters.
            if (!algo.WasLoadedFromCache())
                Text = $"Algo Detail - {algo.GetAlgoInfo().AlgoName} - {algo.GetParamsBase().AccountInstrument.SymbolExchange}";
            else
                Text = $"Finished Algo With Open Orders - {algo.GetAlgoInfo().AlgoName}";
        }

        /// <summary>
        /// Runs on each buffered DOM_Algos update and reads the whole current display list. If no
        /// entry has this algo's Guid, the form closes itself; the task is already complete either
        /// way.
        /// </summary>
        private Task OnAlgoUpdateAction(EmptyBufferType empty)
        {
            if (_algo == null)
                return Task.CompletedTask;

            var algosInDOM = DOM_Algos.Instance.GetDisplayList();
            var curAlgo = algosInDOM.FirstOrDefault(x => x.AlgoGuid == _algo.GetAlgoInfo().AlgoGuid);
            if(curAlgo== null)
            {
                Close();
            }

            return Task.CompletedTask;
        }

        #endregion CONSTRUCTOR

        #region EVENT_WIRE_UP

        private void UcAlgoInsights1_OnAlgoSummaryClearOrRemovedClicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Identifies this child form by the algo's Guid string, so each algo maps to one form ID.
        /// </summary>
        public string FormID => _algo.GetAlgoInfo().AlgoGuid.ToString();

        #endregion EVENT_WIRE_UP

        #region FORM_SPECIFIC_FUNCTIONALITY

        #endregion FORM_SPECIFIC_FUNCTIONALITY

        #region EVENTS

        #region LOAD_COMPLETE

        /// <summary>
        /// async void is required by the Load event signature, so failures from SelectAlgo are
        /// caught here and logged.
        /// </summary>
        private async void frmAlgoInsights_Load(object sender, EventArgs e)
        {
            try
            {
                await ucAlgoInsights1.SelectAlgo(_algo);
            }
            catch (Exception ex)
            {
                // Any failure of the logger is swallowed so that it cannot escape the async void
                // handler.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "frmAlgoInsights_Load"); } catch (Exception) { }
            }
        }
        #endregion LOAD_COMPLETE

        #region TABLE_AND_DATA_HANDLERS

        #region BASE_INSTRUMENT

        #endregion BASE_INSTRUMENT


        #endregion TABLE_AND_DATA_HANDLERS

        #region IMPORTED_STREAMING_ITEMS

        #endregion IMPORTED_STREAMING_ITEMS

        #region DOM

        #endregion DOM

        #region LOV_UPDATE

        #endregion LOV_UPDATE

        #region ENGINE_EVENT_BROADCAST

        #endregion ENGINE_EVENT_BROADCAST

        #region USER_BUTTON_INTERACTION



        #endregion USER_BUTTON_INTERACTION
        #endregion EVENTS

        /// <summary>
        /// Undoes the constructor's hookups: passes the buffer Id to DOM_Algos, detaches the
        /// control's close event, and then disposes the buffer through the BufferManager that
        /// created it.
        /// </summary>
        private void frmAlgoInsights_FormClosing(object sender, FormClosingEventArgs e)
        {
            DOM_Algos.Instance.UnSubscribeToAutomationReadyStateChanged(_algoDomBuffer.Id);
            ucAlgoInsights1.OnAlgoSummaryClearOrRemovedClicked -= UcAlgoInsights1_OnAlgoSummaryClearOrRemovedClicked;
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_algoDomBuffer);
        }
    }
}
