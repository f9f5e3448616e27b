/*
 * Dockable command-line window. The designer fills it with one swCLIWindow docked to the whole
 * client area, and this part adds theme colouring, a tab icon and layout persistence through
 * ApplicationLayoutManager, keyed by the form's Name. On Load the stored layout goes to
 * SetFormLayout, and on closing GetFormLayout's result is saved back.
 */
using Sandwich.Forms;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmCli : DockContent, IIconProvider, IFormLayout
    {
        /// <summary>
        /// Stays false until Load runs, so GetFormLayout returns the stored layout unchanged and a
        /// form that was never shown doesn't overwrite it.
        /// </summary>
        private bool _loaded;
        public frmCli()
        {
            InitializeComponent();
            this.BackColor = ThemeColors.FRM_BackColor;
            ThemeColors.ThemeChanged+= ThemeColors_ThemeChanged;
            // Removing the handler on Disposed stops the static ThemeChanged event from keeping a
            // disposed form alive.
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            this.BackColor = ThemeColors.FRM_BackColor;
        }

        public Icon GetTabIcon()
        {
            return Sandwich.Forms.Utils.IconFromImage(Sandwich.Properties.Resources.Terminal_Green);
        }

        #region Form Layout Methods

        public void SaveFormLayoutConfig() 
        {
            if (_loaded == false)
                return;
        }

        public FormLayout GetFormLayout()
        {
            if (_loaded == false)
                return ApplicationLayoutManager.Instance.GetFormLayout(this.Name);

            // Once loaded, the saved layout holds only the form name and an empty config list.
            return new FormLayout()
            {
                FormName = this.Name,
                FormLayoutConfigs = new List<FormLayoutConfig>(),
            };
        }

        public async Task SetFormLayout(FormLayout layout)
        {
        }
        #endregion Form Layout Methods

        private async void frmCli_Load(object sender, EventArgs e)
        {
            try 
            {
                // Set before the await, so GetFormLayout switches to a fresh layout even if
                // SetFormLayout throws.
                _loaded = true;
                await this.SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));
            }
            catch (Exception ex) 
            { 
                // Logger failures are swallowed so that no exception escapes this async void
                // handler onto the UI thread.
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "frmCli_Load");
                }
                catch (Exception) { }
            }        
        }

        private async void frmCli_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                var layout = GetFormLayout();
                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "frmCli_FormClosing");
                }
                catch (Exception) { }
            }
        }
    }
}
