/*
 * Async event delegate: its handlers return a Task, unlike the void EventHandler pattern.
 */
using System.Windows.Forms;
using Sandwich.CustomControls;
using System.Threading.Tasks;
using MITEVEX.Models;

namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl
{
    public delegate Task NumericValueEventHandler(object source, NumericValueEventArgs e);
}
