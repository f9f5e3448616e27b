/*
 * Keeps one wallet's Zapper portfolio and NFT holdings refreshed through the GraphQL endpoint and
 * pushes each fresh result to registered callbacks. Init starts a first update in the background,
 * and RunUpdate re-arms a one-shot timer for ten minutes each time it finishes. A single-slot
 * semaphore guards RunUpdate, so timer ticks and new subscriptions skip when an update is already
 * running. A portfolio update first starts two server-side balance compute jobs and polls them
 * before reading balances, while NFTs are read page by page with cursors.
 */
using System.Text.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Zapper;

public class ZapperPrivateExchange(Bob bob, HttpRequestorBase requester,
		ExchangeServicePackage exchangeServicePackage,
		SubWay subWay, SWFunnel sWFunnel)
		: PrivateExchangeBase(bob, requester, exchangeServicePackage, subWay, sWFunnel)
{
	/// <summary>
	/// 600000 ms is used as the timer's due time with a period of -1, so each arming fires exactly
	/// once.
	/// </summary>
	private static int _timerBalancesDelayBetweenEvents => 600000;//10 minutes
	private Timer _timerBalances;
	/// <summary>
	/// Set only after an update with both parts succeeding, and never reset here.
	/// </summary>
	public bool BalancesDone;
	/// <summary>
	/// An initial count of 1 lets at most one RunUpdate body run at a time.
	/// </summary>
	private readonly SemaphoreSlim _semaphoreBalances = new(1);
	/// <summary>
	/// These dictionaries act as sets of callbacks and the bool value is ignored; adding an equal
	/// delegate twice keeps one entry.
	/// </summary>
	private readonly SWConcDictionary<Func<Zapper_Portfolio, Task>, bool> _portfolioSubscribers = new();
	private readonly SWConcDictionary<Func<List<Zapper_Edge>, Task>, bool> _nftSubscribers = new();

	/// <summary>
	/// Errors are caught because an exception escaping an async void method cannot be observed by
	/// any caller; a failing logger is swallowed for the same reason.
	/// </summary>
	private async void OnTimerBalances(object state)
	{
		try
		{
			await RunUpdate(waitForSemaphore: false);
		}
		catch (Exception ex)
		{
			try
			{
				await Logger.Error(ex);
			}
			catch (Exception)
			{ }
		}
	}
	/// <summary>
	/// Pass true to wait for a running update, as Init's first run does; false uses WaitAsync(0),
	/// which returns false at once if the slot is taken.
	/// </summary>
	private async Task RunUpdate(bool waitForSemaphore)
	{
		try
		{
			// wait or skip depending on the parameter
			if (waitForSemaphore)
			{
				await _semaphoreBalances.WaitAsync();
			}
			else
			{
				if (!await _semaphoreBalances.WaitAsync(0))
				{
					// Even a skipped run reaches the outer finally, so it pushes the next tick ten
					// minutes out.
					return;
				}
			}

			try
			{
				try
				{
					// While offline nothing is fetched and BalancesDone keeps its value; the inner
					// finally still releases the semaphore.
					if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
					{
						return;
					}

					// Portfolio and NFT updates run concurrently; a failure in either is logged
					// below and leaves BalancesDone unset.
					await Task.WhenAll(UpdateAndNotifyPortfolio(),
							UpdateAndNotifyNFTs())
						.WithAggregatedExceptions();

					BalancesDone = true;
				}
				catch (Exception ex)
				{
					await Logger.Error(ex);
				}
			}
			finally
			{
				_semaphoreBalances.Release();
			}
		}
		finally
		{
			// The null check covers calls made before Init creates the timer and after Dispose
			// clears it.
			_timerBalances?.Change(_timerBalancesDelayBetweenEvents, -1);
		}
	}

	/// <summary>
	/// Subscribing starts an immediate update so the caller gets data without waiting for the
	/// timer. If an update is already running this returns at once, and the new callback is
	/// notified by that update only if it is added before the subscriber list is copied.
	/// </summary>
	public async Task SubscribeToPortfolio(SWSubscribeType subscribeType,
		Func<Zapper_Portfolio, Task> callBack)
	{
		if (subscribeType == SWSubscribeType.Subscribe)
		{
			_portfolioSubscribers.TryAdd(callBack, true);
			await RunUpdate(waitForSemaphore: false);
		}
		else
		{
			// Removal matches by delegate equality, so the same delegate given to subscribe must
			// be passed here.
			_portfolioSubscribers.TryRemove(callBack, out _);
		}
	}

	public async Task SubscribeToNFT(SWSubscribeType subscribeType,
		Func<List<Zapper_Edge>, Task> callBack)
	{
		if (subscribeType == SWSubscribeType.Subscribe)
		{
			_nftSubscribers.TryAdd(callBack, true);
			await RunUpdate(waitForSemaphore: false);
		}
		else
		{
			_nftSubscribers.TryRemove(callBack, out _);
		}
	}

	private async Task UpdateAndNotifyPortfolio()
	{
		// run compute all balances job

		await Task.WhenAll(
				UpdatePortfolioBalances<Zapper_ComputeAppBalanceResult>(ComputeAppBalancesQuery),
				UpdatePortfolioBalances<Zapper_ComputeTokenBalanceResult>(ComputeTokenBalancesQuery))
			.WithAggregatedExceptions();

		// get all balances	
		var portfolio = await GetPortfolio();

		if (_portfolioSubscribers.Count > 0)
		{
			// The keys are copied to a list, so subscriptions added or removed during notification
			// do not affect this pass.
			await NotifyChanged(mySubscribers: _portfolioSubscribers.Keys.ToList(), item: portfolio);
		}
	}

	private async Task<Zapper_Portfolio> GetPortfolio()
	{
		var queryParams = new QueryParameters()
		{
			EndPoint = "/graphql",
			Method = HttpMethod.POST
		};

		// The requestor's key id is sent as the wallet address.
		var request = new Zapper_Request<Zapper_Request_AddressVariable>
		{
			Query = GetCompletePortfolioQuery,
			Variables = new Zapper_Request_AddressVariable(address: Requestor.Key.Id)
		};

		queryParams.JsonToPost = queryParams.JsonToPost = SWSerializer.Serialize(request);

		var result = await Requestor.Query<Zapper_Result<Zapper_Portfolio_Data>>(queryParams);
		return result.Result.Data.Portfolio;
	}

	private async Task UpdateAndNotifyNFTs()
	{
		var nfts = await GetNFTs();

		if (_nftSubscribers.Count > 0)
		{
			await NotifyChanges(mySubscribers: _nftSubscribers.Keys.ToList(), listOfItems: nfts);
		}
	}

	/// <summary>
	/// Pages are requested until hasNextPage is false, each one starting after the previous page's
	/// last cursor.
	/// </summary>
	private async Task<List<Zapper_Edge>> GetNFTs()
	{
		var result = new List<Zapper_Edge>();
		var hasMore = true;
		string cursor = null;

		while (hasMore)
		{
			var queryParams = new QueryParameters()
			{
				EndPoint = "/graphql",
				Method = HttpMethod.POST
			};

			var request = new Zapper_Request<Zapper_NFTRequest_Variables>
			{
				Query = GetNFTUsersTokensQuery,
				Variables = new Zapper_NFTRequest_Variables(owners: Requestor.Key.Id, after: cursor)
			};

			queryParams.JsonToPost = queryParams.JsonToPost = SWSerializer.Serialize(request);

			var nftData = (await Requestor.Query<Zapper_Result<Zapper_NFT_Data>>(queryParams)).Result;
			result.AddRange(nftData.Data.NFTUsersTokens.Edges);

			hasMore = nftData.Data.NFTUsersTokens.PafeInfo.HasNextPage;
			if (hasMore)
			{
				// For example, if a page of three edges reports more pages, the third edge's
				// cursor becomes the next request's after value. Last() needs at least one edge on
				// any page that reports more.
				cursor = nftData.Data.NFTUsersTokens.Edges.Last().Cursor;
			}
		}

		return result;
	}

	/// <summary>
	/// T only selects the response shape of the app or token mutation; both expose the job id
	/// through ComputeResult.
	/// </summary>
	private async Task UpdatePortfolioBalances<T>(string updateQuery) where T: ZapperComputeResultBase
	{
		var queryParams = new QueryParameters()
		{
			EndPoint = "/graphql",
			Method = HttpMethod.POST
		};

		var request = new Zapper_Request<Zapper_Request_MutationRequestVariables>
		{
			Query = updateQuery,
			Variables = new Zapper_Request_MutationRequestVariables(address: Requestor.Key.Id)
		};

		queryParams.JsonToPost = queryParams.JsonToPost = SWSerializer.Serialize(request);

		var compute = (await Requestor.Query<Zapper_Result<T>>(queryParams)).Result;
		await WaitForJobToComplete(compute.Data.ComputeResult.JobId);
	}

	/// <summary>
	/// Polls every 250 ms for up to 30 seconds. A timeout is only logged and does not throw, so the
	/// portfolio is still read afterwards.
	/// </summary>
	private async Task WaitForJobToComplete(string jobId)
	{
		// poll query until job is completed(up to some seconds)

		var completed = false;
		var secondsToWait = 30;
		var giveUpAfter = SWDateTime.UTCNow.AddSeconds(secondsToWait);
		var currentStatus = "";

		while (!completed && SWDateTime.UTCNow < giveUpAfter)
		{
			var queryParams = new QueryParameters()
			{
				EndPoint = "/graphql",
				Method = HttpMethod.POST
			};

			var request = new Zapper_Request<Zapper_JobStatusRequestVariables>
			{
				Query = GetJobStatusQuery,
				Variables = new Zapper_JobStatusRequestVariables(jobId)
			};

			queryParams.JsonToPost = queryParams.JsonToPost = SWSerializer.Serialize(request);

			var result = (await Requestor.Query<Zapper_Result<Zapper_BalanceJobResult>>(queryParams)).Result;
			currentStatus = result.Data.BalanceJobStatus.Status;

			// Lowercasing makes the match ignore case, so "Completed" also ends the wait.
			if (result.Data.BalanceJobStatus.Status.ToLower() == "completed")
			{
				completed = true;
			}

			if (!completed)
			{
				await Task.Delay(250);
			}
		}

		if (!completed)
		{
			await Logger.LogWarningMessageOnce(message: $"Gave up waiting for zapper to update portfolio after {secondsToWait} seconds. Last known status was {currentStatus}");
		}
	}

	public override async Task Init()
	{
		// This constructor creates the timer without starting it; it is first armed after the
		// initial update below.
		_timerBalances = new Timer(OnTimerBalances);
	
		// The first update is fire-and-forget, so Init does not wait for it; only Requestor.Init
		// is awaited.
		_ = Task.Run(async () =>
		{
			try
			{
				await RunUpdate(waitForSemaphore: true);
			}
			catch (Exception ex)
			{
				try
				{
					await Logger.Error(ex);
				}
				catch (Exception)
				{ }
			}
			finally
			{
				_timerBalances?.Change(_timerBalancesDelayBetweenEvents, -1);
			}
		});

		await Requestor.Init(writeFinalLogMessage: false);
	}

	internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
	{
		try
		{
			// A successful portfolio request counts as a valid key.
			var portfolio = await GetPortfolio();

			return new SWApiKeyValidationResultInfo()
			{
				Valid = true,
				Name = string.Join("|", portfolio.TokenBalances.Select(x => x.Network.Replace("_MAINNET", "")).Distinct())
			};
		}
		catch (ExchangeException ex)
		{
			Logger?.Error(ex);
			return new SWApiKeyValidationResultInfo()
			{
				Valid = false
			};
		}
	}

	public override void Dispose()
	{
		_timerBalances?.Dispose();
		// Clearing the field makes later RunUpdate finally blocks skip the disposed timer.
		_timerBalances = null;
		base.Dispose();
	}

	private static string GetCompletePortfolioQuery => @"
			    query GetCompletePortfolio($addresses: [Address!]!) {
            portfolio(addresses: $addresses) {
              appBalances {
                appName
                balanceUSD
                appId
                network
                updatedAt
              }
              tokenBalances {
                address
                network
                updatedAt
                token {
                  balanceUSD
                  balance
                  baseToken {
                    symbol
                    network
                    imgUrl
                    price
                  }
                }
              }
            }
          }";

	private static string GetNFTUsersTokensQuery => @"
            query ($owners: [Address!]!, $after: String, $first: Int) {
            nftUsersTokens(owners: $owners, after: $after, first: $first) {
            edges {
              cursor
              node {
                id
                tokenId
                name
                description
                collection {
                  name
                  address
                }
                mediasV3 {
                  images {
                    edges {
                      node {
                        original
                        thumbnail
                      }
                    }
                  }
                }
                estimatedValue {
                  valueUsd
                  valueWithDenomination
                  denomination {
                    symbol
                  }
                }
                traits {
                  attributeName
                  attributeValue
                }
              }
              ownedAt
              balances {
                balance
                account {
                  address
                }
              }
            }
            pageInfo {
              hasNextPage
              endCursor
            }
            }
            }";

	/// <summary>
	/// This mutation and the one below return only a job id, which WaitForJobToComplete polls with
	/// the status query.
	/// </summary>
	private static string ComputeTokenBalancesQuery => @"
			mutation Mutation($input: PortfolioInput!) {
              computeTokenBalances(input: $input) {
                jobId
              }
            }";

	private static string ComputeAppBalancesQuery => @"
			mutation Mutation($input: PortfolioInput!) {
              computeAppBalances(input: $input) {
                jobId
              }
            }";

	private static string GetJobStatusQuery => @"
            query Query($jobId: String!) {
              balanceJobStatus(jobId: $jobId) {
                jobId
                status
              }
            }";
}
