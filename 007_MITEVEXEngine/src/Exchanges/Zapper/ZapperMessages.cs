using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Zapper;

// ── GraphQL requests ─────────────────────────────────────────────────────────

public class Zapper_Request<T>
{
	[JsonPropertyName("query")]
	public string Query { get; set; }

	[JsonPropertyName("variables")]
	public T Variables { get; set; }
}

public class Zapper_Request_AddressVariable(string address)
{
	[JsonPropertyName("addresses")]
	public List<string> Addresses { get; set; } = [address];
}

public class Zapper_NFTRequest_Variables(string owners, string after)
{
	[JsonPropertyName("owners")]
	public List<string> Owners { get; set; } = [owners];

	[JsonPropertyName("after")]
	public string After { get; set; } = after;
}

public class Zapper_Request_MutationRequestVariables(string address)
{
	[JsonPropertyName("input")]
	public Zapper_Request_AddressVariable Input { get; set; } = new(address);
}

public class Zapper_JobStatusRequestVariables(string jobId)
{
	[JsonPropertyName("jobId")]
	public string JobId { get; set; } = jobId;
}

// ── GraphQL results ──────────────────────────────────────────────────────────

public class Zapper_Result<T>
{
	[JsonPropertyName("data")]
	public T Data { get; set; }
}

public class Zapper_Portfolio_Data
{
	[JsonPropertyName("portfolio")]
	public Zapper_Portfolio Portfolio { get; set; }
}

public class Zapper_Portfolio
{
	[JsonPropertyName("appBalances")]
	public List<Zapper_AppBalance> AppBalances { get; set; } = [];

	[JsonPropertyName("tokenBalances")]
	public List<Zapper_TokenBalance> TokenBalances { get; set; } = [];
}

public class Zapper_AppBalance
{
	[JsonPropertyName("appName")]
	public string AppName { get; set; }

	[JsonPropertyName("appId")]
	public string AppId { get; set; }

	[JsonPropertyName("network")]
	public string Network { get; set; }

	[JsonPropertyName("balanceUSD")]
	public decimal BalanceUSD { get; set; }

	[JsonPropertyName("updatedAt")]
	public long UpdatedAt { get; set; }
}

public class Zapper_TokenBalance
{
	[JsonPropertyName("address")]
	public string Address { get; set; }

	[JsonPropertyName("network")]
	public string Network { get; set; }

	[JsonPropertyName("updatedAt")]
	public long UpdatedAt { get; set; }

	[JsonPropertyName("token")]
	public Zapper_Token Token { get; set; }
}

public class Zapper_Token
{
	[JsonPropertyName("balance")]
	public decimal Balance { get; set; }

	[JsonPropertyName("balanceUSD")]
	public decimal BalanceUSD { get; set; }

	[JsonPropertyName("baseToken")]
	public Zapper_BaseToken BaseToken { get; set; }
}

public class Zapper_BaseToken
{
	[JsonPropertyName("symbol")]
	public string Symbol { get; set; }

	[JsonPropertyName("network")]
	public string Network { get; set; }
}

public class Zapper_NFT_Data
{
	[JsonPropertyName("nftUsersTokens")]
	public Zapper_NFTUsersTokens NFTUsersTokens { get; set; }
}

public class Zapper_NFTUsersTokens
{
	[JsonPropertyName("edges")]
	public List<Zapper_Edge> Edges { get; set; } = [];

	[JsonPropertyName("pageInfo")]
	public Zapper_PageInfo PafeInfo { get; set; }
}

public class Zapper_PageInfo
{
	[JsonPropertyName("hasNextPage")]
	public bool HasNextPage { get; set; }

	[JsonPropertyName("endCursor")]
	public string EndCursor { get; set; }
}

public class Zapper_Edge
{
	[JsonPropertyName("cursor")]
	public string Cursor { get; set; }

	[JsonPropertyName("node")]
	public Zapper_NFT Node { get; set; }
}

public class Zapper_NFT
{
	[JsonPropertyName("id")]
	public string Id { get; set; }

	[JsonPropertyName("tokenId")]
	public string TokenId { get; set; }

	[JsonPropertyName("name")]
	public string Name { get; set; }

	[JsonPropertyName("collection")]
	public Zapper_NFTCollection Collection { get; set; }

	[JsonPropertyName("estimatedValue")]
	public Zapper_EstimatedValue EstimatedValue { get; set; }
}

public class Zapper_NFTCollection
{
	[JsonPropertyName("name")]
	public string Name { get; set; }

	[JsonPropertyName("address")]
	public string Address { get; set; }
}

public class Zapper_EstimatedValue
{
	[JsonPropertyName("valueUsd")]
	public decimal? ValueUsd { get; set; }
}

/// <summary>
/// The compute mutations answer under their own field names with the id of the job to poll.
/// </summary>
public abstract class ZapperComputeResultBase
{
	public abstract Zapper_ComputeJob ComputeResult { get; set; }
}

public class Zapper_ComputeAppBalanceResult : ZapperComputeResultBase
{
	[JsonPropertyName("computeAppBalances")]
	public override Zapper_ComputeJob ComputeResult { get; set; }
}

public class Zapper_ComputeTokenBalanceResult : ZapperComputeResultBase
{
	[JsonPropertyName("computeTokenBalances")]
	public override Zapper_ComputeJob ComputeResult { get; set; }
}

public class Zapper_ComputeJob
{
	[JsonPropertyName("jobId")]
	public string JobId { get; set; }
}

public class Zapper_BalanceJobResult
{
	[JsonPropertyName("balanceJobStatus")]
	public Zapper_BalanceJobStatus BalanceJobStatus { get; set; }
}

public class Zapper_BalanceJobStatus
{
	[JsonPropertyName("jobId")]
	public string JobId { get; set; }

	[JsonPropertyName("status")]
	public string Status { get; set; }
}
