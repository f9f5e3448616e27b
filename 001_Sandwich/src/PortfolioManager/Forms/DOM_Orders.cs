/*
 * Keeps an up-to-date collection of display rows for orders, driven by order notifications. A
 * lazily created single instance subscribes to the funnel's order stream when it is constructed.
 * Each notification adds or updates rows keyed by the order's UniqueId and drops deleted ones. The
 * whole list is then handed back to the base class, which raises its update event. DisplayOrder
 * wraps an order record for the grid: it tracks update time, acknowledgement and changed property
 * names, sends cancel commands to the account's exchange, and decides how one property merges
 * across grouped rows.
 */
using Microsoft.IdentityModel.Tokens;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Time;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using System.Reflection;

namespace Sandwich.PortfolioManager.Forms;

public class DOM_Orders : DisplayObjectManager<DisplayOrder>
{
    /// <summary>
    /// Created on first read of Instance; the semaphore with a count of one ensures concurrent
    /// first reads build only one instance and subscribe only once.
    /// </summary>
    private static DOM_Orders? _instance;
    private static readonly SemaphoreSlim _creationSemaphore = new(1);

    public static DOM_Orders Instance
    {
        get
        {
            // Wait blocks the calling thread, and every read of Instance takes and releases the
            // semaphore, not just the first.
            _creationSemaphore.Wait();
            try
            {
                _instance ??= new DOM_Orders();
                return _instance;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                _creationSemaphore.Release();
            }
        }
    }

    /// <summary>
    /// Keyed by each order's UniqueId, so repeated notifications for the same order update one row
    /// instead of adding duplicates.
    /// </summary>
    private Dictionary<int, DisplayOrder> _displayOrders = new();

    private DOM_Orders()
    {
        try
        {
            WinFormsServiceProvider
                .SWFunnel.SubscribeToOrders(SWSubscribeType.Subscribe, Instance_OnOrders);

        }
        catch (Exception ex)
        {
            WinFormsServiceProvider.Logger?.Error(ex, ".ctor");
        }
    }

    /// <summary>
    /// Additions and updates are applied before deletions, so an order listed in both parts of one
    /// notification ends up removed; deleted ids that were never seen are ignored.
    /// </summary>
    private async Task Instance_OnOrders(SWOrderNotification orders)
    {
        try
        {
            if (!orders.AddedOrUpdated.IsNullOrEmpty())
                await UpdateOrders(orders.AddedOrUpdated);

            if (orders.Deleted.Count > 0)
            {
                foreach (var order in orders.Deleted)
                {
                    if (_displayOrders.ContainsKey(order.UniqueId))
                        _displayOrders.Remove(order.UniqueId);
                }
                SetDisplayList(_displayOrders.Values.ToList());
                await RaiseDisplayListUpdated(this);
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex, "Instance_OnOrders");
        }
    }

    /// <summary>
    /// Each order has its own try block, so a failing order is reported as feedback while the rest
    /// are still processed. An unseen id gets a new DisplayOrder, and a known id is updated in
    /// place, keeping that row's ID and Acknowledged state.
    /// </summary>
    private async Task UpdateOrders(List<SWOrderDTO> newOrders)
    {
        try
        {
            foreach (var newOrder in newOrders)
            {
                try
                {
                    int id = newOrder.UniqueId;
                    if (_displayOrders.ContainsKey(id) is false)
                    {
                        DisplayOrder displayOrder = new DisplayOrder(newOrder);
                        _displayOrders.Add(id, displayOrder);
                        continue;
                    }
                    _displayOrders[id].Update(newOrder);
                }
                catch (Exception ex)
                {
                    await WinFormsServiceProvider.SWFunnel.AppFeedback(
                        ex.Message,
                        LoggerLevel.Error
                    );
                }
            }

            // we are recreating the entire list because things like order status change
            // so we may need to move them from active to completed list or remove them from order book
            SetDisplayList(_displayOrders.Values.ToList());
            await RaiseDisplayListUpdated(this);
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.SWFunnel.AppFeedback(
                ex.Message,
                LoggerLevel.Error
            );
        }
    }

    /// <summary>
    /// Subscribes the handler, then waits 500 ms before setting the flag, so PostSimData runs this
    /// only while the flag is still false.
    /// </summary>
    private async Task InitialiseSim()
    {
        WinFormsServiceProvider
            .SWFunnel.SubscribeToOrders(SWSubscribeType.Subscribe, Instance_OnOrders);

        await Task.Delay(500);
        _simInitialised = true;
    }

    private bool _simInitialised;

    internal async Task PostSimData(List<SWOrderDTO> data)
    {
        if (_simInitialised is false)
            await InitialiseSim();
    }
}

[GenerateUpdateMethodAttribute(typeof(SWOrderDTO))]
public record DisplayOrder : SWOrderDTO, IAggregator<DisplayOrder>, IDisplayObject<SWOrderDTO>
{
    public DisplayOrder() : base()
    {

    }

    /// <summary>
    /// A null order leaves every inherited field at its default.
    /// </summary>
    public DisplayOrder(SWOrderDTO swOrder)
    {
        if (swOrder != null)
            Update(swOrder);
    }

    /// <summary>
    /// Generated once per row and separate from the order's own Id, so it stays fixed across
    /// updates.
    /// </summary>
    private readonly Guid _iD = Guid.NewGuid();
    public Guid ID => _iD;
    private readonly List<string> _lastUpdatedProperties = new();
    public List<string> LastUpdatedProperties => _lastUpdatedProperties;

    private DateTime _updateDateTime = DateTime.Now;
    public DateTime UpdateDateTime
    {
        get => _updateDateTime;
        set
        {
            _updateDateTime = value;
        }
    }

    public bool IsCompleted => !IsActive;


    private bool _acknowledged;
    public bool Acknowledged
    {
        get => _acknowledged;
        set
        {
            _acknowledged = value;
        }
    }

    private bool _isCleared;
    public bool IsCleared
    {
        get => _isCleared;
        set
        {
            _isCleared = value;
        }
    }

    /// <summary>
    /// Percentage of the exchange quantity that has been filled, truncated to an int. A zero
    /// quantity or a missing fill gives 0, and Math.Abs makes sell-side signs positive; for
    /// example, a fill of 5 or -5 against 10 both give 50.
    /// </summary>
    public int FilledPercentage
    {
        get
        {
            if (QuantityExchange == 0)
                return 0;

            if (FilledQuantity is null)
                return 0;


            return (int)Math.Abs(FilledQuantity.Value / QuantityExchange * 100M);
        }
    }

    private bool _waitingForExchange;
    public bool WaitingForExchange
    {
        get => _waitingForExchange;

        set
        {
            _waitingForExchange = value;

            List<PropertyInfo> updatedProperties = [
                typeof(DisplayOrder).GetProperty("Cancel")!,
                typeof(DisplayOrder).GetProperty("Price")!,
                typeof(DisplayOrder).GetProperty("QuantityExchange")!
            ];
        }
    }


    public object Cancel { get; set; }

    /// <summary>
    /// WaitingForExchange is set before the exchange lookup, so it is already true if the lookup
    /// throws. The command carries the account key, the order's Id and its creation source.
    /// </summary>
    public async Task CancelOrder()
    {

        WaitingForExchange = true;

        if (WinFormsServiceProvider.SubWay.TryGetSWExchange(ApiKeyUniqueId, out ISWExchange exchange) is false)
            throw new Exception("Unable to find SWExchange. Please reload account and try again.");

        var cmd = new SWCancelOrder()
        {
            ApiKeyUniqueId = ApiKeyUniqueId,
            OrderId = Id,
        };

        cmd.AddOrderCreationSource(OrderCreationSource);

        await exchange.CancelOrder(cmd);

    }



    /// <summary>
    /// Extends the caller's list in place with dependent columns. A change to OrderState also
    /// refreshes Cancel, Price and QuantityExchange, and a change to UserCurrency, PositionSide or
    /// BuySell also refreshes OrderSide.
    /// </summary>
    public void RaisePropertiesChanged(List<PropertyInfo> updatedProperties)
    {
        if (updatedProperties.Count(x => x.Name == nameof(OrderState)) > 0)
        {
            updatedProperties.Add(typeof(DisplayOrder).GetProperty("Cancel")!);
            updatedProperties.Add(typeof(DisplayOrder).GetProperty("Price")!);
            updatedProperties.Add(typeof(DisplayOrder).GetProperty("QuantityExchange")!);
        }
        if (updatedProperties.Count(x =>
            x != null &&
            (x.Name == nameof(UserCurrency) || x.Name == nameof(PositionSide) || x.Name == nameof(BuySell)))
             > 0)
        {
            updatedProperties.Add(typeof(DisplayOrder).GetProperty("OrderSide")!);

        }

    }


    /// <summary>
    /// Matches rows on the order Id, not on the UniqueId used as the dictionary key.
    /// </summary>
    public bool Contains(SWOrderDTO sw_object)
    {
        return Id == sw_object.Id;
    }

    /// <summary>
    /// Copies the incoming fields first, because the acknowledgement check reads IsCompleted from
    /// the new state. When the user setting is on, a completed, unacknowledged order is marked
    /// acknowledged and that change is recorded for the grid.
    /// </summary>
    public void Update(SWOrderDTO s)
    {
        SWModelsDTOPrivateExtensions.Update(this, s);
        if (UserSettings.Instance.AcknowledgedOrdersOnCompletion
            && (IsCompleted && Acknowledged is false)
            )
        {
            Acknowledged = true;
            LastUpdatedProperties.Add(nameof(Acknowledged));
        }

        UpdateDateTime = SWDateTime.Now;

    }

    /// <summary>
    /// Returns the value a grouped row shows for one property, or null to leave it blank. For
    /// example, quantities of 2 and 3 in the same unit show 5, while mixed units show blank. Price,
    /// UpdateDateTime and Id are never merged. A shared null ExecutionAlgoOrder shows as "Unknown".
    /// </summary>
    public object? AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayOrder> values)
    {

        switch (property.Name)
        {
            case nameof(QuantityExchange):
                if (values.Select(x => x.QuantityExchangeUnit).Distinct().Count() == 1)
                {
                    return values.Sum(x => x.QuantityExchange);
                }
                else
                {
                    return null;
                }

            case nameof(Price) or nameof(UpdateDateTime) or nameof(Id):
                return null;

            case nameof(ExecutionAlgoOrder):
                var executionAlgoOrderValues = values.Select(x => property.GetValue(x)).Distinct().ToList();
                return executionAlgoOrderValues.Count == 1 ? executionAlgoOrderValues.Single() ?? "Unknown" : null;


        }



        // group if all objects of with distinct property values of string, bool types
        if (property.PropertyType == typeof(string) ||
            property.PropertyType == typeof(bool) ||
            property.PropertyType.IsEnum
           )
        {
            // Any other string, bool or enum property is shown only when every row in the group
            // holds the same value.
            List<object> statuses = values.Select(x => property.GetValue(x)).Distinct().ToList();
            if (statuses.Count == 1)
                return statuses.Single();
        }

        // if not return null
        return null;

    }


}
