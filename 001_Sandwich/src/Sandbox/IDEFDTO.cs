/*
 * Sandbox data contract with symbol and exchange strings, a non-nullable decimal, a nullable
 * decimal and an enum value.
 */
using Sandwich.PortfolioManager.Forms;
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Engine.Utilities.Reflection;
using MITEVEX.Models;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Sandwich.Sandbox
{
    public interface IDEFDTO
    {
        string Symbol { get; set; }

        string Exchange { get; set; }

        decimal Number1 { get; set; }

        /// <summary>
        /// This is nullable, so an absent value is distinct from zero.
        /// </summary>
        decimal? Number2 { get; set; }
       
        MyEnum MyEnum     { get; set;}
    }
}
