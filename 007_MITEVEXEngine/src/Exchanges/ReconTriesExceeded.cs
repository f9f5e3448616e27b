/*
 * Groups exchange order ids under one API key id; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace MITEVEX.Engine.Exchanges
{
    public class ReconTriesExceeded
    {
        public string ApiKeyUniqueId { get; set; }

        public List<string> ExchangeOrderIds { get; set; } = new List<string>();
    }
}
