/*
 * Tracks the signed-in user and a billing-blocked flag, and filters static exchange sets by a
 * per-user permission check. Setting a user starts a one-shot timer whose callback checks the
 * session in with the web service, may show a message and exit on an account or device block,
 * pushes billing-block changes to subscribers and then re-arms itself. The constructor starts a
 * background fetch that may replace the full-trade set from a remote config value. The exchange
 * sets are static, so every instance reads and mutates the same collections.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Text.Json;

namespace MITEVEX.Engine.Credentials;

public class CredentialsManager
	: ICredentialsManager
{
	#region Permissions
	/// <summary>
	/// Static and shared by all instances; the per-user filter is applied on read by the
	/// GetPermissioned methods.
	/// </summary>
	public static readonly ConcurrentHashSet<ExchangeName> CateredForExchanges = new ConcurrentHashSet<ExchangeName>()
	{
		ExchangeName.Coinbase,
		ExchangeName.HTX,
		ExchangeName.dYdX,
		ExchangeName.dYdX,
		ExchangeName.GateIO,
		ExchangeName.BitMEX,
		ExchangeName.FTXUS,
		ExchangeName.Bybit,
		ExchangeName.Bitfinex,
		ExchangeName.Binance,
		ExchangeName.OKX,
		ExchangeName.KrakenSpot
	};

	/// <summary>
	/// Built-in default that UpdateFullTradeExchanges may replace at runtime with a non-empty
	/// remote list.
	/// </summary>
	public static readonly ConcurrentHashSet<ExchangeName> FullTradeAllowedExchanges = new ConcurrentHashSet<ExchangeName>()
	{
		ExchangeName.Coinbase,
		ExchangeName.HTX,
		ExchangeName.dYdX,
		ExchangeName.dYdX,
		ExchangeName.GateIO,
		ExchangeName.Bybit,
		ExchangeName.Bitfinex,
		ExchangeName.OKX,
		ExchangeName.KrakenSpot
	};

	/// <summary>
	/// Mutated by the constructor in debug builds, so each construction adds SimExchange to this
	/// shared set.
	/// </summary>
	private static readonly ConcurrentHashSet<ExchangeName> _advancedAlgoExchanges = new ConcurrentHashSet<ExchangeName>()
	{
		ExchangeName.Coinbase,
		ExchangeName.HTX,
		ExchangeName.dYdX,
		ExchangeName.dYdX,
		ExchangeName.GateIO,
		ExchangeName.OKX,
		ExchangeName.Bybit,
		ExchangeName.KrakenSpot
	};
	#endregion

	#region State
	public SandwichUser? SignedInUser { get; private set; }

	public bool IsBillingAccountBlocked { get; private set; }

	#endregion

	#region Misc
	private Timer? _sessionCheckinTimer;
	private const int _sessionCheckinFrequencyMS = 8000;
	#endregion

	#region Services
	private readonly EngineRequiredUserInterface _engineRequiredUserInterface;
	private readonly Services.SW_WebService _webService;
	private readonly ILogger _logger;
	#endregion

	#region Subscribers
	public event EventHandler? OnSignedInUserChanged;

	private readonly ConcurrentHashSet<Func<Task>> _billingAccountBlockedChangedSubscribers = new ConcurrentHashSet<Func<Task>>();
	#endregion

	#region Constructor
	public CredentialsManager(
		ILogger logger,
		Services.SW_WebService webService,
		EngineRequiredUserInterface engineRequiredUserInterface)
	{
		_engineRequiredUserInterface = engineRequiredUserInterface;
		_webService = webService;
		_logger = logger;

		// Runs in the background and is not awaited, so the defaults above stay in effect until
		// the fetch completes.
		UpdateFullTradeExchanges();

		if (BuildConfigStatics.IsDebug)
		{
			_advancedAlgoExchanges.Add(ExchangeName.SimExchange);
		}
	}

	#endregion

	#region Functions
	public void SetSignedInUser(SandwichUser user)
	{
		SignedInUser = user;

		// Raised before the timer exists, so handlers run while no check-in is scheduled yet.
		OnSignedInUserChanged?.Invoke(this, EventArgs.Empty);

		// Created without a due time, so it does not fire until one of the Change calls below arms
		// it.
		_sessionCheckinTimer = new Timer(SessionCheckinTimer_Tick);

		SetupCashierAndTelegramBot();

		// Period -1 makes the timer one-shot. This call and the 8000 ms one inside
		// SetupCashierAndTelegramBot run in no fixed order, and the first due time is set by
		// whichever Change runs last.
		_sessionCheckinTimer?.Change(30000, -1);
	}

	public async Task UpdateBillingAccountBlockStatus(bool isBlocked)
	{
		// Subscribers are told only about transitions: going from false to true notifies them,
		// while true to true returns here.
		if (IsBillingAccountBlocked == isBlocked)
		{
			return;
		}

		IsBillingAccountBlocked = isBlocked;

		await PushBillingAccountBlockedChanged();
	}

	/// <summary>
	/// Callbacks live in a hash set, so adding an equal delegate twice keeps one entry, and removal
	/// only works with a delegate equal to the one added.
	/// </summary>
	public void SubscribeToBillingAccountBlockedChanged(SWSubscribeType subscribeType, Func<Task> callback)
	{
		if (subscribeType == SWSubscribeType.Subscribe)
		{
			_billingAccountBlockedChangedSubscribers.Add(callback);
		}
		else
		{
			_billingAccountBlockedChangedSubscribers.TryRemove(callback);
		}
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// Awaits subscribers one at a time; if one throws, the rest are skipped and the exception
	/// reaches the caller, which in the tick path is logged.
	/// </summary>
	private async Task PushBillingAccountBlockedChanged()
	{
		foreach (var subscriber in _billingAccountBlockedChangedSubscribers)
		{
			await subscriber.Invoke();
		}
	}

	private void SetupCashierAndTelegramBot()
	{
		#pragma warning disable CS4014
		Task.Run(async () =>
		{
			try
			{
				_sessionCheckinTimer?.Change(_sessionCheckinFrequencyMS, -1);
			}
			catch (Exception ex)
			{
				try
				{
					await _logger.Error(ex, nameof(SetupCashierAndTelegramBot));
				}
				catch { }
			}
		});
		#pragma warning restore CS4014
	}

	/// <summary>
	/// Async void on a one-shot timer: the finally block re-arms only after the awaited work ends,
	/// so check-ins never overlap and run about 8000 ms apart plus the call time.
	/// </summary>
	private async void SessionCheckinTimer_Tick(Object? state)
	{
		try
		{
			// Without a session and device id there is nothing to check in. The finally still
			// re-arms, so checks resume once these are set.
			if (SignedInUser == null || SignedInUser.SessionId == null || SignedInUser.SingedInDeviceId == null)
			{
				return;
			}

			SessionCheckinResult? res = await _webService.SessionCheckin(SignedInUser);
			// A null result leaves the billing flag untouched.
			if (res == null)
			{
				return;
			}

			if (res.IsUserAccountBlocked)
			{
				await _engineRequiredUserInterface.ShowMessageAndExit($"Your user account is blocked" +
											$"{Environment.NewLine}" +
											$"\nPlease contact help@northwind-desk.example" +
											$"\nSandwich will now exit", "Account blocked");

			}
			else if (res.IsDevicelocked)
			{
				await _engineRequiredUserInterface.ShowMessageAndExit($"This device is blocked" +
											$"{Environment.NewLine}" +
											$"\nPlease contact help@northwind-desk.example" +
											$"\nSandwich will now exit", "Device blocked");
			}

			// Reached after the block messages too, if ShowMessageAndExit returns.
			await UpdateBillingAccountBlockStatus(res.IsBillingAccountBlocked);
		}
		catch (Exception e)
		{
			try
			{
				await _logger.Error($"Failed to check for blocked PC. {e.Message}", nameof(SessionCheckinTimer_Tick));
			}
			catch { }
		}
		finally
		{
			_sessionCheckinTimer?.Change(_sessionCheckinFrequencyMS, -1);
		}
	}

	public List<ExchangeName> GetPermissionedCateredForExchanges()
	{
		List<ExchangeName> permittedExchanges = new List<ExchangeName>();
		foreach (ExchangeName exchange in CateredForExchanges)
		{
			if (HasPermission(exchange))
			{
				permittedExchanges.Add(exchange);
			}
		}
		return permittedExchanges;
	}
	public List<ExchangeName> GetPermissionedFullTradeExchanges()
	{
		List<ExchangeName> permittedExchanges = new List<ExchangeName>();
		foreach (ExchangeName exchange in FullTradeAllowedExchanges)
		{
			if (HasPermission(exchange))
			{
				permittedExchanges.Add(exchange);
			}
		}
		return permittedExchanges;
	}
	private List<ExchangeName> GetPermissionedAdvancedAlgoExchanges()
	{
		List<ExchangeName> permittedExchanges = new List<ExchangeName>();
		foreach (ExchangeName exchange in _advancedAlgoExchanges)
		{
			if (HasPermission(exchange))
			{
				permittedExchanges.Add(exchange);
			}
		}
		return permittedExchanges;
	}
	/// <summary>
	/// Each known algo maps to one of two permission-filtered lists. An algo missing from the
	/// switch throws, so new algos must be added here.
	/// </summary>
	public List<ExchangeName> GetPermissionedExchangesForAlgo(ExecutionAlgoName algoName)
	{
		List<ExchangeName> permittedExchanges;
		switch (algoName)
		{
			case ExecutionAlgoName.TheBusyBastard:
			case ExecutionAlgoName.Iceberg:
			case ExecutionAlgoName.LimitChase:
			case ExecutionAlgoName.POV:
			case ExecutionAlgoName.Scale:
			case ExecutionAlgoName.Swarm:
			case ExecutionAlgoName.TimeSlice:
			case ExecutionAlgoName.WickCatcher:
				permittedExchanges = GetPermissionedFullTradeExchanges();
				break;
			case ExecutionAlgoName.SmartTWAP:
			case ExecutionAlgoName.AdaptiveChase:
				permittedExchanges = GetPermissionedAdvancedAlgoExchanges();
				break;
			default:
				throw new Exception("Dev TODO: Add new exectution algo to permissed exchange list");
        }
		return permittedExchanges;
	}
	public bool UserCanTradeOnExchange(ExchangeName exchangeName)
	{
		// Requires both membership in the current full-trade set and the per-user permission.
		return FullTradeAllowedExchanges.Contains(exchangeName) && HasPermission(exchangeName);
	}

	private void UpdateFullTradeExchanges()
	{
		#pragma warning disable CS4014
		Task.Run(async () =>
		{
			try
			{
				// The build configuration selects the config key. An unrecognised configuration
				// throws, and the catch below logs it.
				string configName = BuildConfigStatics.SelectedBuildConfiguration switch
				{
					BuildConfiguration.Stable => "FullTradeAllowedExchanges",
					BuildConfiguration.RC => "FullTradeAllowedExchanges-rc",
					BuildConfiguration.Debug => "FullTradeAllowedExchanges-debug",
					_ => throw new Exception($"Unknown Build Configuration {BuildConfigStatics.SelectedBuildConfiguration}")
				};
				var configValueSet = await _webService.GetConfigValue(configName);
				if (string.IsNullOrEmpty(configValueSet))
				{
					return;
				}
				var deserializedExchanges = SWSerializer.Deserialize<ConcurrentHashSet<ExchangeName>>(configValueSet);
				// A missing, empty or empty-list value keeps the current set rather than clearing
				// it.
				if (deserializedExchanges == null || deserializedExchanges.Count == 0)
				{
					return;
				}
				FullTradeAllowedExchanges.UpdateToOnly(deserializedExchanges);
			}
			catch (Exception ex)
			{
				try
				{
					await _logger.Error(ex, nameof(UpdateFullTradeExchanges));
				}
				catch { }
			}
		});
		#pragma warning restore CS4014
	}

	private bool HasPermission(ExchangeName exchangeName)
	{
		// Debug builds grant every exchange, even with no signed-in user.
		if (BuildConfigStatics.IsDebug)
		{
			return true;
		}

		if (SignedInUser == null)
		{
			return false;
		}

		// FTX is always refused, and any other exchange is allowed.
		return exchangeName switch
		{
			ExchangeName.FTX => false,
			_ => true
		};
	}

	public void Dispose()
	{
		_sessionCheckinTimer?.Dispose();
		// Nulling the field makes the null-conditional Change in a later tick's finally skip
		// re-arming.
		_sessionCheckinTimer = null;
	}
	#endregion
}
