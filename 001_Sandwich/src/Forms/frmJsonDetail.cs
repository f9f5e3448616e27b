/*
 * Dialog that shows a JSON string in a monospaced, scrollable, non-wrapping text box. The caller
 * sets Json and Title before showing it.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;

namespace Sandwich.Forms
{
    public partial class frmJsonDetail : Form
    {
        public string Json { get => txtJson.Text; set => txtJson.Text = value; }
        public string Title { get => this.Text; set => this.Text = value; }
        
        /// <summary>
        /// The width argument replaces the designer's width after InitializeComponent; by default
        /// it is 421.
        /// </summary>
        public frmJsonDetail(int width = 421)
        {
            InitializeComponent();
            
            Width = width;
        }

        private async void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception xx) { }
            }
        }
    }
}
