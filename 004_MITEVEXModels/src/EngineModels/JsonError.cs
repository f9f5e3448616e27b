/*
 * Records a failed JSON request: its query, raw text, exception and unique Id.
 */
using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels;

public record JsonError(QueryParametersLite Qp, string Json, Exception Ex)
{
	private readonly Guid m_guid = Guid.NewGuid();
	public Guid   Id   { get { return m_guid;} }
}; 
