/*
 * Helpers that turn engine values into display text, rank exchange loading states, and derive
 * stable integer hashes for instruments. The instrument hash chains: algo parameters fall back to
 * the exchange/site/symbol form, which formats a string and hashes it deterministically.
 */
using ConcurrentCollections;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels
{
    public static class Extensions
    {
        /// <summary>
        /// Six known kinds swap the underscore for a space; any other value falls back to its plain
        /// enum name.
        /// </summary>
        public static string ToDisplayString(this InstrumentKindSW kind)
        {
            return kind switch
            {
                InstrumentKindSW.Inverse_Perp => "Inverse Perp",
                InstrumentKindSW.Inverse_Future => "Inverse Future",
                InstrumentKindSW.Linear_Perp => "Linear Perp",
                InstrumentKindSW.Linear_Future => "Linear Future",
                InstrumentKindSW.Quanto_Perp => "Quanto Perp",
                InstrumentKindSW.Quanto_Future => "Quanto Future",
                _ => kind.ToString()
            };
        }

        /// <summary>
        /// A null amount prints as "null", an empty Path appends " -", and each exchange key is
        /// followed by its hops in ExchangeRate.ToString form.
        /// </summary>
        public static string ToDisplayString(this CurrencyConversion cc)
        {
            string initialValue = cc.Initialvalue is null ? "null" : cc.Initialvalue.ToString();
            string returnedValue = cc.ReturnedValue is null ? "null" : cc.ReturnedValue.ToString();
            string info = $"from {initialValue} {cc.From} to {returnedValue} {cc.To} using:";
            if (cc.Path.Keys.Count == 0)
                info += " -";
            foreach (ExchangeName key in cc.Path.Keys)
            {
                info += " " + key.ToString();
                // TryGetValue skips a key that was removed between enumeration and lookup.
                if (cc.Path.TryGetValue(key, out ConcurrentHashSet<ExchangeRate> v))
                    info += " " + string.Join<string>(" ", v.Select(p => p.ToString()));
            }
            return info;
        }

        /// <summary>
        /// Done and any unlisted status both map to 0; Error is highest at 5.
        /// </summary>
        public static int GetPriority(this SWExchangeLoadingStatus loadingStatus)
        {
            switch (loadingStatus)
            {
                case SWExchangeLoadingStatus.Done:
                    return 0;
                case SWExchangeLoadingStatus.Loading:
                    return 1;
                case SWExchangeLoadingStatus.PartiallyLoaded:
                    return 2;
                case SWExchangeLoadingStatus.Initialising:
                    return 3;
                case SWExchangeLoadingStatus.Queued:
                    return 4;
                case SWExchangeLoadingStatus.Error:
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// string.GetHashCode is randomized per process in .NET Core, so this keeps values stable
        /// across runs: even-index characters feed hash1 and odd-index ones feed hash2, each step
        /// multiplying by 33 and XOR-ing the char. Overflow wraps in the default unchecked context.
        /// </summary>
        public static int GetDeterministicHashCode(this string str)
        {
            int hash1 = (5381 << 16) + 5381;
            int hash2 = hash1;

            for (int i = 0; i < str.Length; i += 2)
            {
                hash1 = ((hash1 << 5) + hash1) ^ str[i];
                if (i == str.Length - 1)
                    break;
                hash2 = ((hash2 << 5) + hash2) ^ str[i + 1];
            }

            return hash1 + (hash2 * 1566083941);
        }

        public static int GetSWInstrumentHash(ExchangeName exchangeName, ExchangeSite exchangeSite, string symbolSW)
        {
            return $"{exchangeName}|{exchangeSite}|{symbolSW}".GetDeterministicHashCode();
        }

        /// <summary>
        /// Uses the attached account instrument's stored HashCode when present; otherwise it hashes
        /// the API key's exchange and site together with SymbolSW.
        /// </summary>
        public static int GetSWInstrumentHash(this ExecutionAlgoParameters algoParams)
        {
            if (algoParams.AccountInstrument != null)
                return algoParams.AccountInstrument.HashCode;
            return GetSWInstrumentHash(algoParams.ApiKeyDTO.ExchangeName, algoParams.ApiKeyDTO.Site, algoParams.SymbolSW);
        }
    }
}
