/*
 * Declares an empty public class with no members.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    public class GateIO_QueryResponse
    {
    }
}
