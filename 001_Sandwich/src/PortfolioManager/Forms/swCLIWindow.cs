using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// The command line of the CLI window: prints a prompt, reads the typed line and runs the
    /// registered command it names. Enter runs, Tab completes, Up and Down walk the history, Escape
    /// or Ctrl+C cancels the running command, and "use x" repeats the last command's use statement
    /// with x.
    /// </summary>
    public class swCLIWindow : UserControl, IOutputWindow
    {
        private readonly RichTextBox _rtb;
        private readonly List<Command> _commands;
        private readonly List<string> _history = new List<string>();
        private readonly System.Windows.Forms.Timer _longRunningTimer = new System.Windows.Forms.Timer { Interval = 500 };
        private int _historyIndex;
        private int _inputStart;
        private Command _runningCommand;
        private Command _lastCommand;

        public swCLIWindow()
        {
            _rtb = new RichTextBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                Font = new Font(FontFamily.GenericMonospace, 9.75f),
                WordWrap = false,
                DetectUrls = false,
                AcceptsTab = true,
            };
            _rtb.KeyDown += Rtb_KeyDown;
            _rtb.KeyPress += Rtb_KeyPress;
            Controls.Add(_rtb);

            _commands = new List<Command>
            {
                new HelpCommand(this), new ClearCommand(this), new AccountsCommand(this), new AccountCommand(this),
                new BalancesCommand(this), new AvailableCommand(this), new OrdersCommand(this), new BuyCommand(this),
                new SellCommand(this), new CancelOrderCommand(this), new AliasesCommand(this), new UnaliasCommand(this),
                new UnselectCommand(this), new UnselectAllCommand(this),
            };
            _commands.Sort();

            _longRunningTimer.Tick += (_, _) => AppendText(".", false);
            SetColours();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            WritePrompt();
        }

        #region IOutputWindow

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CliAccount SelectedAccount { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CliInstrument SelectedInstrument { get; set; }

        public IReadOnlyList<Command> RegisteredCommands => _commands;

        public HashSet<Alias> RegisteredAliases { get; } = new HashSet<Alias>();

        public bool CommandWaitingForUserInput { get; set; }

        public bool CancelOpperationTriggered { get; set; }

        public int ClientHeight => _rtb.ClientSize.Height;

        public bool ScrolBarVisible => _rtb.GetLineFromCharIndex(_rtb.TextLength) * _rtb.Font.Height > _rtb.ClientSize.Height;

        public int LastKeyDownKeyValue { get; private set; }

        public void AppendText(string text, bool autoReturn = true) => AppendText(text, null, autoReturn);

        public void AppendText(string text, Color? textColor, bool autoReturn = true)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => AppendText(text, textColor, autoReturn)));
                return;
            }

            _rtb.SelectionStart = _rtb.TextLength;
            _rtb.SelectionLength = 0;
            _rtb.SelectionColor = textColor ?? ThemeColors.TXT_ForeColor;
            _rtb.AppendText(autoReturn ? text + Environment.NewLine : text);
            _rtb.SelectionColor = ThemeColors.TXT_ForeColor;
            _inputStart = _rtb.TextLength;
            ScrollToBottom();
        }

        public void ResetCLRText()
        {
            _rtb.Clear();
            _inputStart = 0;
        }

        public void ClearLastLine()
        {
            var text = _rtb.Text.TrimEnd('\n');
            var lastBreak = text.LastIndexOf('\n');
            _rtb.Select(lastBreak + 1, _rtb.TextLength - lastBreak - 1);
            _rtb.SelectedText = string.Empty;
            _inputStart = _rtb.TextLength;
        }

        public void ScrollToBottom()
        {
            _rtb.SelectionStart = _rtb.TextLength;
            _rtb.ScrollToCaret();
        }

        public void StartLongRunningTask(string outputMessage)
        {
            AppendText(outputMessage, false);
            _longRunningTimer.Start();
        }

        public Task StopLongRunningTask()
        {
            _longRunningTimer.Stop();
            AppendText(string.Empty, true);
            return Task.CompletedTask;
        }

        public int GetCharIndexFromPosition(Point point) => _rtb.GetCharIndexFromPosition(point);

        public int GetLineFromCharIndex(int lastVisibleCharIndex) => _rtb.GetLineFromCharIndex(lastVisibleCharIndex);

        #endregion

        private void ThemeColors_ThemeChanged(object sender, EventArgs e) => SetColours();

        private void SetColours()
        {
            BackColor = ThemeColors.FRM_BackColor;
            _rtb.BackColor = ThemeColors.FRM_BackColor;
            _rtb.ForeColor = ThemeColors.TXT_ForeColor;
        }

        private string Prompt
        {
            get
            {
                var prompt = SelectedAccount?.Name ?? "sandwich";
                if (SelectedInstrument != null)
                    prompt += "/" + SelectedInstrument.SymbolSW;
                return prompt + "> ";
            }
        }

        private void WritePrompt() => AppendText(Prompt, ThemeColors.LBL_HeaderColor, false);

        private string CurrentInput
        {
            get => _rtb.Text.Substring(Math.Min(_inputStart, _rtb.TextLength));
            set
            {
                _rtb.Select(_inputStart, _rtb.TextLength - _inputStart);
                _rtb.SelectedText = value;
                _rtb.SelectionStart = _rtb.TextLength;
            }
        }

        private void Rtb_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing always goes to the end of the input line, never into earlier output.
            if (_runningCommand != null || CommandWaitingForUserInput)
                e.Handled = true;
            else if (_rtb.SelectionStart < _inputStart)
                _rtb.SelectionStart = _rtb.TextLength;
        }

        private async void Rtb_KeyDown(object sender, KeyEventArgs e)
        {
            LastKeyDownKeyValue = e.KeyValue;

            if (e.KeyCode == Keys.Escape || (e.Control && e.KeyCode == Keys.C && _runningCommand != null))
            {
                CancelOpperationTriggered = true;
                _runningCommand?.CancelCommand();
                e.SuppressKeyPress = true;
                return;
            }

            // A running command owns the keyboard; a confirmation prompt reads LastKeyDownKeyValue.
            if (_runningCommand != null || CommandWaitingForUserInput)
            {
                e.SuppressKeyPress = true;
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    await RunLine(CurrentInput);
                    break;
                case Keys.Tab:
                    e.SuppressKeyPress = true;
                    await AutoComplete();
                    break;
                case Keys.Up:
                case Keys.Down:
                    e.SuppressKeyPress = true;
                    if (_history.Count == 0)
                        break;
                    _historyIndex = Math.Max(0, Math.Min(_history.Count, _historyIndex + (e.KeyCode == Keys.Up ? -1 : 1)));
                    CurrentInput = _historyIndex < _history.Count ? _history[_historyIndex] : string.Empty;
                    break;
                case Keys.Back:
                case Keys.Left:
                    if (_rtb.SelectionStart <= _inputStart && _rtb.SelectionLength == 0)
                        e.SuppressKeyPress = true;
                    break;
                case Keys.Home:
                    e.SuppressKeyPress = true;
                    _rtb.SelectionStart = _inputStart;
                    break;
            }
        }

        /// <summary>
        /// Runs one typed line. An error from the command is printed, and the prompt returns.
        /// </summary>
        internal async Task RunLine(string line)
        {
            AppendText(string.Empty, true);
            if (!string.IsNullOrWhiteSpace(line))
            {
                _history.Add(line);
                _historyIndex = _history.Count;
                var tokens = Tokenize(ExpandAlias(line));
                var command = FindCommand(tokens[0]);

                // "use x" hands x to the command named by the last command's use statement.
                if (command == null && tokens[0].Equals("use", StringComparison.OrdinalIgnoreCase) && _lastCommand?.UseStatement != null)
                {
                    command = FindCommand(_lastCommand.UseStatement);
                    tokens[0] = _lastCommand.UseStatement;
                }

                if (command == null)
                {
                    AppendText($"Unknown command '{tokens[0]}'. Type help for the list of commands.", ThemeColors.LBL_ErrorText);
                }
                else
                {
                    CancelOpperationTriggered = false;
                    _runningCommand = command;
                    try
                    {
                        await command.RunCommand(tokens);
                    }
                    catch (Exception ex)
                    {
                        _longRunningTimer.Stop();
                        AppendText(ex.Message, ThemeColors.LBL_ErrorText);
                    }
                    finally
                    {
                        _runningCommand = null;
                        CommandWaitingForUserInput = false;
                        _lastCommand = command;
                    }
                }
            }
            WritePrompt();
        }

        private async Task AutoComplete()
        {
            var input = CurrentInput;
            var tokens = Tokenize(input);
            AutoCompleteResult result;
            if (tokens.Length == 1)
            {
                var names = _commands.SelectMany(x => x.CommandAliases).Concat(RegisteredAliases.Select(x => x.Key)).Distinct();
                result = Command.GetAutoCompleteResult(tokens[0], names);
            }
            else
            {
                var command = FindCommand(tokens[0]);
                result = command == null ? new AutoCompleteResult() : await command.AutoComplete(tokens);
            }

            if (result.CommandToDisplay == null)
                return;

            // Several candidates are listed under the line, which is then typed again.
            if (result.Options.Count() > 1)
            {
                AppendText(string.Empty, true);
                AppendText(string.Join("  ", result.Options), true);
                WritePrompt();
            }
            CurrentInput = result.CommandToDisplay;
        }

        private Command FindCommand(string name) =>
            _commands.FirstOrDefault(x => x.CommandAliases.Any(a => a.Equals(name, StringComparison.OrdinalIgnoreCase)));

        private string ExpandAlias(string line)
        {
            var trimmed = line.TrimStart();
            var first = Tokenize(trimmed)[0];
            var alias = RegisteredAliases.FirstOrDefault(x => x.Key == first);
            return alias == null ? line : alias.Value + trimmed.Substring(Math.Min(first.Length, trimmed.Length));
        }

        /// <summary>
        /// Splits on spaces; text in double quotes stays one item. A line ending in a space gets an
        /// empty last item, so completion offers every value for the next argument.
        /// </summary>
        internal static string[] Tokenize(string line)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            var quoted = false;
            foreach (var c in line.TrimStart())
            {
                if (c == '"')
                    quoted = !quoted;
                else if (c == ' ' && !quoted)
                {
                    if (current.Length > 0)
                        tokens.Add(current.ToString());
                    current.Clear();
                }
                else
                    current.Append(c);
            }
            if (current.Length > 0 || tokens.Count == 0 || line.EndsWith(" "))
                tokens.Add(current.ToString());
            return tokens.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                _longRunningTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
