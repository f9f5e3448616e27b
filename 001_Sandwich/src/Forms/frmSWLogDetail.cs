/*
 * Resizable window that shows one log message in a monospaced, non-wrapping text box, set through
 * LogMessage.
 */
using System.Windows.Forms;

namespace Sandwich.Forms
{
    public partial class frmSWLogDetail : Form
    {
        public string LogMessage { get => txtLogMessage.Text; set => txtLogMessage.Text = value; }

        public frmSWLogDetail()
        {
            InitializeComponent();
        }
    }
}
