/*
 * Keeps one shared set of grid rows in step with the order lists that SandwichManager publishes.
 * The startup list from GetOrders and each list raised by OnOrders go into a buffer whose
 * callback, UpdateOrders, reconciles _displayOrders against that list and passes the values to the
 * base display manager. Instance creates the object lazily under a semaphore and returns null if
 * creation throws.
 */
using System.Runtime.CompilerServices;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms;

public class DOM_Orders : Sandwich.CustomControls.AdvancedDataGridView.DisplayObjectManager<MITEVEX.Engine.Exchanges.SWOrder, DisplayOrder>
{
	private SWBuffer<List<SWOrder>>? _domBuffer;

	private static DOM_Orders? _instance;

	public static DOM_Orders? Instance
	{
		get
		{
			// The semaphore makes the null check and the creation one step, so two callers at once
			// cannot build two instances that each subscribe to OnOrders.
			_creationSemaphore.Wait();
			try
			{
				if (_instance == null)
				{
					_instance = new DOM_Orders();
				}

				return _instance;
			}
			catch (Exception)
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
	/// Keyed by CreateHash of the account id and order id. Rows that are already here are updated
	/// in place rather than replaced.
	/// </summary>
	private Dictionary<int, DisplayOrder> _displayOrders = new Dictionary<int, DisplayOrder>();

	private DOM_Orders()
	{
		try
		{
			_domBuffer = BufferManager.Instance.CreateLastItemBuffer<List<SWOrder>>(UpdateOrders, 0, "DOM_OrdersBuffer", null);

			SandwichManager.Instance.OnOrders += Instance_OnOrders;

			// seed with current values
			var orders = SandwichManager.Instance.GetOrders();
			_domBuffer.Enqueue(orders);
		}
		catch (Exception e)
		{
			Loggers.Instance?.LoggerSync?.Error(e);
		}
	}

	private async void Instance_OnOrders(object? sender, OrderEventArgs e)
	{
		try
		{
			await _domBuffer!.Enqueue(e.Orders);
		}
		catch (Exception ee)
		{
			Loggers.Instance?.LoggerSync?.Error_UI(ee);
		}
	}

	private Task UpdateOrders(List<SWOrder> newOrders)
	{
		try
		{
			// Every existing key starts out marked for removal, and each key found in newOrders is
			// unmarked. Orders missing from the latest list are therefore dropped. So is any order
			// whose handling throws, because its key is never unmarked.
			var removeKeys = _displayOrders.Keys.ToHashSet();

			foreach (var newOrder in newOrders)
			{
				try
				{
					var key = CreateHash(newOrder);
					if (!_displayOrders.ContainsKey(key))
					{
						var displayOrder = new DisplayOrder(newOrder);

						_displayOrders.Add(key, displayOrder);
					}
					else
					{
						_displayOrders[key].Update(newOrder);
					}

					removeKeys.Remove(key);
				}
				catch (Exception e)
				{
					Loggers.Instance?.LoggerSync?.AppFeedback(e.Message, LoggerLevel.Error, MITEVEX.WebService.Models.ExchangeName.Unknown);
				}
			}

			// remove all the keys that are no longer present
			foreach (var removeKey in removeKeys)
				_displayOrders.Remove(removeKey);

			SetDisplayList(_displayOrders.Values.ToList());
			RaiseDisplayListUpdated(this);
		}
		catch (Exception e)
		{
			Loggers.Instance?.LoggerSync?.AppFeedback(e.Message, LoggerLevel.Error, MITEVEX.WebService.Models.ExchangeName.Unknown);
		}

		return Task.CompletedTask;
	}

	/// <summary>
	/// Joins the account id and the order id, so order 42 under accounts A and B gives the two
	/// strings "A|42" and "B|42".
	/// </summary>
	private int CreateHash(MITEVEX.Engine.Exchanges.SWOrder swOrder)
	{
		return $"{swOrder.ApiKeyUniqueId}|{swOrder.Id}".GetHashCode();
	}

	private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);
}
