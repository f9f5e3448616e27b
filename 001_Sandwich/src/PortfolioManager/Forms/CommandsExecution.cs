/*
 * Enumerations for the command-line tool: the command names, the states a command can be in, and
 * the text-match modes used for filtering.
 */
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Models;
using Task = System.Threading.Tasks.Task;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels;
using Sandwich.Forms;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Sandwich.PortfolioManager.Forms
{
    public enum CommandName
    {
        /// <summary>
        /// This is the first member, so an unset CommandName defaults to none.
        /// </summary>
        none,
        help,
        clear,
        accounts,
        account,
        instruments,
        instrument,
        balances,
        available,
        orders,
        buy,
        sell,
        cancel,
        aliases,
        alias,
        unalias,
        info,
        unselect,
        unselectAll
    }

    public enum CommandState
    {
        Created,
        Running,
        CompletedSuccessfully,
        Failed,
        Cancelled
    }

    public enum FilterType
    {
        /// <summary>
        /// None is first, so it is the default FilterType value.
        /// </summary>
        None,
        Equals,
        Contains,
        StartsWith,
        EndsWith
    }
}
