/*
 * Contract for the command-line output window that commands use. It covers the selected account
 * and instrument, registered commands and aliases, input-wait and cancel flags, and text output.
 * It also covers a long-running message that is started synchronously and stopped asynchronously.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    // Define an interface for the output window
    public interface IOutputWindow
    {
        CliAccount SelectedAccount { get; set; }
        CliInstrument SelectedInstrument { get; set; }
        IReadOnlyList<Command> RegisteredCommands { get; }
        HashSet<Alias> RegisteredAliases { get; }

        // helper properties what are used by commands
        bool CommandWaitingForUserInput { get; set; }
        bool CancelOpperationTriggered { get; set; } 

        // properties about scrollbar in CLI
        int ClientHeight { get; }
        bool ScrolBarVisible { get; }
        int LastKeyDownKeyValue { get; }
        void AppendText(string text , bool autoReturn = true);
        void AppendText(string text, Color? textColor , bool autoReturn = true);
        void ResetCLRText();
        void ClearLastLine();
        void ScrollToBottom();
        void StartLongRunningTask(string outputMessage); 
        Task StopLongRunningTask();
        /// <summary>
        /// GetCharIndexFromPosition and GetLineFromCharIndex share signatures with the WinForms
        /// TextBoxBase methods, so a TextBoxBase-derived class can meet them with inherited
        /// members.
        /// </summary>
        int GetCharIndexFromPosition(Point point);
        int GetLineFromCharIndex(int lastVisibleCharIndex);
    }
}
