/*
 * Turns each outgoing REST request into the rate-limit topics and weights it consumes, and hands
 * them back to the SyncContext base. A request whose endpoint contains "api/v1/" is charged one
 * unit on the shared standard topic, plus one entry on either the send-tx topic or the weighted
 * topic. The weight comes from whichever endpoint set holds the path. Every other endpoint is
 * charged only on the explorer topic, at 3, 2 or 1. The topic names and endpoint sets below are
 * the lookup tables for that routing.
 */
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Lighter;

// https://apidocs.lighter.xyz/reference/weighted-rate-limits
// 60 request  per minute  - Standard / Mainnet
// 8.000 request  per minute  - "sendTx","sendTxBatch"
// 120.000 weighted request per minute
// 90 request  per minute  - Explorer

// https://apidocs.lighter.xyz/docs/rate-limits

internal class LighterSyncContext : SyncContext
{
	/// <summary>
	/// These strings become the Topic keys of RateLimitTopicAndWeight entries.
	/// GetRateLimitTopicsAndWeights uses MainNetStandardTopic, MainNetSendTxTopic,
	/// MainNetWeightedTopic and ExplorerTopic, and marks every entry it adds as Shared.
	/// </summary>
	public const string MainNetStandardTopic = "MainNetStandardTopic";
	public const string MainNetSendTxTopic = "MainNetSendTxTopic";
	public const string MainNetWeightedTopic = "MainNetWeightedTopic";
	public const string TxDefault = "TxDefault";
	public const string TxL2Withdraw = "TxL2Withdraw";
	public const string TxL2CreateSubAccount = "TxL2CreateSubAccount";
	public const string TxL2CreatePublicPool = "TxL2CreatePublicPool";
	public const string TxL2UpdateLeverage = "TxL2UpdateLeverage";
	public const string TxL2ChangePubKey = "TxL2ChangePubKey";
	public const string TxL2Transfer = "TxL2Transfer";
	public const string TxL2MintShares = "TxL2MintShares";
	public const string TxL2UnstakeAssets = "TxL2UnstakeAssets";
	public const string FastWithdrawal = "FastWithdrawal";
	public const string VolumeQuota = "VolumeQuota";
	public const string ExplorerTopic = "ExplorerTopic";

	public const int OneMinuteIntervalMS = 60000;
	public const int FifteenSecondIntervalMS = 15000;
	public const int OneHourIntervalMS = 3600000;
	public const int ExplorerLimit = 90;
	public const int StandardMainNetLimit = 60;

	public const int PlusMainNetSendTxLimit = 8_000;
	public const int PlusMainNetWeightedLimit = 120_000;
	public const int PremiumMainNetWeightedLimit = 24_000;

	public const int MaxVolumeQuota = 15_000_000;
	public const int TxDefaultLimit = 40;
	public const int TxL2WithdrawLimit = 2;
	public const int TxL2CreateSubAccountLimit = 2;
	public const int TxL2CreatePublicPoolLimit = 2;
	public const int TxL2UpdateLeverageLimit = 40;
	public const int TxL2ChangePubKeyLimit = 300;
	public const int TxL2TransferLimit = 120;
	public const int TxL2MintSharesLimit = 15;
	public const int TxL2UnstakeAssetsLimit = 15;
	public const int FastWithdrawalLimit = 10;
	public const decimal VolumeQuotaPercentageToNotify = 99.99933333333333333333333333m;

	// Lists of Weighted Endpoints.
	public static HashSet<string> MainNet_SendTx_Topics { get; } = new()
	{
		"/api/v1/sendTx",
		"/api/v1/sendTxBatch"
	};

	/// <summary>
	/// The weighted sets are matched by exact string equality against qp.EndPoint, so a path must
	/// equal an entry, leading slash included, to get that set's weight. Any other path under
	/// "api/v1/" falls through to the default weight, TxL2ChangePubKeyLimit, which is 300.
	/// </summary>
	public static HashSet<string> MainNet_6_WeightedTopics { get; } = new()
	{
		"/api/v1/nextNonce"
	};


	public static HashSet<string> MainNet_50_WeightedTopics { get; } = new()
	{
		"/api/v1/publicPoolsMetadata",
		"/api/v1/txFromL1TxHash"
	};

	public static HashSet<string> MainNet_100_WeightedTopics { get; } = new()
	{
		"/api/v1/accountInactiveOrders",
		"/api/v1/deposit/latest"
	};

	public static HashSet<string> MainNet_150_WeightedTopics { get; } = new()
	{
		"/api/v1/apikeys"
	};

	public static HashSet<string> MainNet_500_WeightedTopics { get; } = new()
	{
		"/api/v1/transferFeeInfo",
	};

	public static HashSet<string> MainNet_600_WeightedTopics { get; } = new()
	{
		"/api/v1/trades",
		"/api/v1/recentTrades",
	};

	public static HashSet<string> MainNet_3000_WeightedTopics { get; } = new()
	{
		"/api/v1/changeAccountTier",
		"/api/v1/tokens",
		"/api/v1/tokens/revoke",
		"/api/v1/setAccountMetadata",
		"/api/v1/notification/ack",
		"/api/v1/createIntentAddress",
		"/api/v1/fastwithdraw",
		"/api/v1/referral/userReferrals",
		"/api/v1/referral/create",
		"/api/v1/referral/get",
		"/api/v1/referral/kickback/update",
		"/api/v1/referral/update",
		"/api/v1/referral/use"
	};

	/// <summary>
	/// Unlike the other sets this one is a List, so Contains is a linear scan; with a single entry
	/// the outcome is the same.
	/// </summary>
	public static List<string> MainNet_23000_WeightedTopics { get; } = new()
	{
		"/api/v1/tokens/create"
	};

	//https://apidocs.lighter.xyz/reference/get-/api/search
	public static HashSet<string> SearchEndpoints { get; } = [
		"api/search"
	];

	/// <summary>
	/// These are matched by suffix with EndsWith and written without a leading slash, so any
	/// endpoint ending in, say, "api/positions" counts. SearchEndpoints, by contrast, needs an
	/// exact match.
	/// </summary>
	public static HashSet<string> AccountEndpoints { get; } = [
		"api/logs",
		"api/positions",
		"api/assets"
	];


	/// <summary>
	/// Apart from passing its arguments to the base, this only switches on
	/// ShouldConsumeRateLimitsAndWait.
	/// </summary>
	public LighterSyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
	{
		ShouldConsumeRateLimitsAndWait = true;
	}


	// keep in mind that this gets called EVERY REQUEST
	protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
	{
		// Entries are appended to the list already carried by qp, not to a new one. Anything
		// placed there earlier is kept, and the same list instance is returned.
		var output = qp.RateLimitTopicsAndWeight;

		// This is a substring test, so "api/v1/" anywhere in the endpoint selects the mainnet
		// branch. It is checked before the search and account tables.
		if (qp.EndPoint.Contains("api/v1/"))
		{
			// Each v1 request gets exactly two entries. For example, "/api/v1/trades" yields
			// standard weight 1 plus weighted 600, and "/api/v1/sendTx" yields standard 1 plus
			// send-tx 1.
			output.Add(new RateLimitTopicAndWeight { Topic = MainNetStandardTopic, Weight = 1, Shared = true });

			// These are likely self explanatory but if not SendTx < 6 < 50 < 100 < 150 < 500 < 600 < TxL2ChangePubKeyLimit
			if (MainNet_SendTx_Topics.Contains(qp.EndPoint))
			{
				// Send-tx calls draw on their own topic and add nothing to the weighted topic.
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetSendTxTopic, Weight = 1, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/get-/api/v1/nextNonce
			else if (MainNet_6_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 6, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/get-/api/v1/publicPoolsMetadata
			else if (MainNet_50_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 50, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/get-/api/v1/accountInactiveOrders
			// https://apidocs.lighter.xyz/reference/get-/api/v1/deposit-latest
			else if (MainNet_100_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 100, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/get-/api/v1/apikeys
			else if (MainNet_150_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 150, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/get-/api/v1/transferFeeInfo
			else if (MainNet_500_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 500, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/get-/api/v1/trades
			// https://apidocs.lighter.xyz/reference/get-/api/v1/recentTrades
			else if (MainNet_600_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 600, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/post-/api/v1/changeAccountTier
			// https://apidocs.lighter.xyz/reference/get-/api/v1/referral/get
			// https://apidocs.lighter.xyz/reference/post-/api/v1/fastwithdraw
			else if (MainNet_3000_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 3000, Shared = true });
			}

			// https://apidocs.lighter.xyz/reference/post-/api/v1/tokens/create
			else if (MainNet_23000_WeightedTopics.Contains(qp.EndPoint))
			{
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = 23000, Shared = true });
			}

			else
			{
				// https://apidocs.lighter.xyz/reference/post-/api/v1/changePubKey
				output.Add(new RateLimitTopicAndWeight { Topic = MainNetWeightedTopic, Weight = TxL2ChangePubKeyLimit, Shared = true });
			}
		}

		else if (SearchEndpoints.Contains(qp.EndPoint))
		{
			// The search endpoint, matched exactly, costs 3 on the explorer topic.
			output.Add(new RateLimitTopicAndWeight { Topic = ExplorerTopic, Weight = 3, Shared = true });
		}

		else if (AccountEndpoints.Any(x => qp.EndPoint.EndsWith(x)))
		{
			// Account paths cost 2 on the explorer topic.
			output.Add(new RateLimitTopicAndWeight { Topic = ExplorerTopic, Weight = 2, Shared = true });
		}

		else
		{
			// A non-v1 endpoint that matches neither table costs 1 on the explorer topic.
			output.Add(new RateLimitTopicAndWeight { Topic = ExplorerTopic, Weight = 1, Shared = true });
		}

		// No work is awaited, so the list is wrapped in an already completed task.
		return Task.FromResult(output);
	}

}
