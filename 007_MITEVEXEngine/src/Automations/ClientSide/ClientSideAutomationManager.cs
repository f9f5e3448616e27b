/*
 * Acts as an automation manager that passes create, start, disable and stop-and-remove requests to
 * an HTTP requestor, and wraps each newly created automation's id in a lightweight worker. No
 * workers are kept locally, so the listing calls return empty lists and the lookup calls return
 * false.
 */
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.Interfaces.Automations;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Automations.ClientSide;

public partial class ClientSideAutomationManager : AutomationManagerBase, IAutomationManager
{
    private readonly ClientSideAutomationBosSocket _clientSideAutomationBosSocket;
    private readonly NewDelhiHttpRequestor _requestor;

    public ClientSideAutomationManager(
        ClientSideAutomationBosSocket clientSideAutomationBosSocket,
        NewDelhiHttpRequestor requestor)
    {
        _clientSideAutomationBosSocket = clientSideAutomationBosSocket;
        _clientSideAutomationBosSocket.RegisterPipline(this);
        _requestor = requestor;

        // Requestor initialization runs in the background, so the constructor returns before
        // Init(false) finishes. Any exception it throws is logged to the UI logger instead of
        // reaching the caller.
        Task.Run(async () =>
        {
            try
            {
                await _requestor.Init(false);
            }
            catch (Exception ex)
            {
                await GlobalServices.Logger.Error_UI(ex);
            }
        });
    }

    public Task<List<IAutomationWorker>> GetAutomationWorkers() 
        => Task.FromResult(new List<IAutomationWorker>());

    public Task<List<AutomationModelOverview>> GetAutomationOverviews()
        => Task.FromResult(new List<AutomationModelOverview>());

    public async Task<IAutomationWorker> CreateAutomation(AutomationParameters parameters)
    {
        var createAutomationResult = await _requestor.CreateAutomation(parameters);
        // The worker holds only the returned Id plus the shared socket and requestor. It is not
        // stored, so TryGetAutomationWorker still reports false for it afterwards.
        var clientSideWorker = new ClientSideAutomationWorker(createAutomationResult.Id, _clientSideAutomationBosSocket, _requestor);

        return clientSideWorker;
    }

    public Task TryStopAndRemoveAutomation(Guid automationId)
        => _requestor.TryStopAndRemoveAutomation(automationId);

    public Task DisableAutomation(Guid automationId) 
        => _requestor.DisableAutomation(automationId);

    public Task<bool> StartAutomation(Guid automationId)
        => _requestor.StartAutomationProcesses(automationId);
    public List<ApiKeyDTO> GetNecessaryAccounts(Guid automationId)
        => new();
    

    public bool TryGetAutomationWorker(Guid automationId, out IAutomationWorker worker)
    {
        worker = null;
        return false;
    }

    public bool TryGetAutomationWorkerFromAlgoGuid(Guid algoGuid, out IAutomationWorker worker)
    {
        worker = null;
        return false;
    }
}
