/*
 * Recycles CurrencyConversion objects through a thread-safe bag. Rent resets and reuses a pooled
 * instance or creates a new one, and Return puts an instance back while the pool is under its cap.
 */
using MITEVEX.Models.EngineModels;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges.CurrencyConverters;

public class CurrencyConversionPool
{
    private readonly int _maxPoolSize;
    private readonly ConcurrentBag<CurrencyConversion> _pool = new ConcurrentBag<CurrencyConversion>();

    public CurrencyConversionPool(int maxPoolSize = 100)
    {
        _maxPoolSize = maxPoolSize;
    }

    public CurrencyConversion Rent()
    {
        if (_pool.TryTake(out var conversion))
        {
            conversion.SetToZero();
            return conversion;
        }

        return new CurrencyConversion();
    }

    public void Return(CurrencyConversion conversion)
    {
        // Nulls are dropped, and once the bag holds the cap (100 by default), further returned
        // instances are not pooled.
        if (conversion != null && _pool.Count < _maxPoolSize)
        {
            _pool.Add(conversion);
        }
    }
}
