using System.ComponentModel;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using Sandwich.PortfolioManager.Models;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// The Accounts screen's "Rest Request Details": the account's REST requests as the engine
    /// reports them, newest first, while the window is open.
    /// </summary>
    public class frmAccountDetail : Form, IChildForm
    {
        private const int _maxRequests = 500;
        private readonly DisplaySWExchange _account;
        private readonly BindingList<RestRequestFeedbackDTO> _requests = new BindingList<RestRequestFeedbackDTO>();
        private readonly DataGridView dgvRequests = new DataGridView();

        public string FormID => _account.ApiKeyDTO.UniqueId;

        public frmAccountDetail(DisplaySWExchange account)
        {
            _account = account;
            Text = $"Rest Request Details - {account.ApiKeyDTO.AccountName}";
            Size = new Size(900, 500);
            dgvRequests.Dock = DockStyle.Fill;
            dgvRequests.ReadOnly = true;
            dgvRequests.AllowUserToAddRows = false;
            dgvRequests.RowHeadersVisible = false;
            dgvRequests.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dgvRequests.DataSource = _requests;
            Controls.Add(dgvRequests);
            BackColor = ThemeColors.FRM_BackColor;

            _account.SWExchange.SubscribeToRestRequestFeedback(SWSubscribeType.Subscribe, OnRestRequestFeedback);
            FormClosed += (s, e) => _account.SWExchange.SubscribeToRestRequestFeedback(SWSubscribeType.UnSubscribe, OnRestRequestFeedback);
        }

        private Task OnRestRequestFeedback(RestRequestFeedbackDTO feedback)
        {
            if (IsDisposed || !IsHandleCreated)
                return Task.CompletedTask;
            BeginInvoke(new Action(() =>
            {
                _requests.Insert(0, feedback);
                if (_requests.Count > _maxRequests)
                    _requests.RemoveAt(_requests.Count - 1);
            }));
            return Task.CompletedTask;
        }
    }
}
