/*
 * Shows algos in a themed table. The parameterless constructor builds and themes the layout. The
 * file-path constructor also loads a cached algo file into a Static_Algo_DOM and points the table
 * at it in place of its default source. Layout of the table container is finished on Load, and
 * errors there are logged.
 */
#region USING_DIRECTIVES

using Newtonsoft.Json;

using System;
using System.Windows.Forms;

using swAOS = MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Enums;

#endregion USING_DIRECTIVES

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class frmAlgoInspector : Form
    {
        #region PRIVATE_FIELDS

        // ALGO_TYPE_CONTROL
        Static_Algo_DOM _algoCacheDOM = null;

        #endregion PRIVATE_FIELDS

        #region CONSTRUCTOR

        public frmAlgoInspector()
        {
            InitializeComponent();
            // The theme is applied right after the designer builds the controls, before any data
            // source is attached.
            this.swTableComponentContainer1.SetAtsTheme();    
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the table exists before OverrideDOM
        /// gives it the file-backed DOM. The file is read and parsed here, so read or parse errors
        /// surface from this constructor.
        /// </summary>
        public frmAlgoInspector(string algoCacheFilePath) : this()
        {
            _algoCacheDOM = new Static_Algo_DOM(algoCacheFilePath);
            swAlgosTable1.OverrideDOM(_algoCacheDOM);

        }

        #endregion CONSTRUCTOR

        #region FORM_SPECIFIC_FUNCTIONALITY

        #endregion FORM_SPECIFIC_FUNCTIONALITY

        #region EVENTS

        #region LOAD_COMPLETE

        /// <summary>
        /// DoLayout runs on Load, once the form and its controls exist. Errors are logged, and a
        /// failing logger is ignored, because async void would otherwise let the exception escape.
        /// </summary>
        private async void frmAlgoInspector_Load(object sender, EventArgs e)
        {
            try
            {
                this.swTableComponentContainer1.DoLayout();
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "frmAlgoInspector_Load"); } catch (Exception) { }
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

        // END_HANDLERS

    }
}
