namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

/// <summary>
/// A price in quote currency. Converts both ways with decimal.
/// </summary>
public readonly struct Price
{
    private readonly decimal _value;

    public Price(decimal value)
    {
        _value = value;
    }

    public static implicit operator decimal(Price price) => price._value;
    public static implicit operator Price(decimal value) => new(value);
    public override string ToString() => _value.ToString();
}

/// <summary>
/// A quantity in base currency. Converts both ways with decimal.
/// </summary>
public readonly struct Quantity
{
    private readonly decimal _value;

    public Quantity(decimal value)
    {
        _value = value;
    }

    public static implicit operator decimal(Quantity quantity) => quantity._value;
    public static implicit operator Quantity(decimal value) => new(value);
    public override string ToString() => _value.ToString();
}

/// <summary>
/// An amount of quote currency, such as a cost or a fee.
/// </summary>
public readonly struct Amount
{
    private readonly decimal _value;

    public Amount(decimal value)
    {
        _value = value;
    }

    public static implicit operator decimal(Amount amount) => amount._value;
    public static implicit operator Amount(decimal value) => new(value);
    public override string ToString() => _value.ToString();
}

public readonly struct OrderId
{
    private readonly long _value;

    public OrderId(long value)
    {
        _value = value;
    }

    public static implicit operator long(OrderId orderId) => orderId._value;
    public static implicit operator OrderId(long value) => new(value);
    public override string ToString() => _value.ToString();
}

public readonly struct UserId
{
    private readonly long _value;

    public UserId(long value)
    {
        _value = value;
    }

    public static implicit operator long(UserId userId) => userId._value;
    public static implicit operator UserId(long value) => new(value);
    public override string ToString() => _value.ToString();
}

/// <summary>
/// Fee rates in percent of the traded amount: a taker rate of 0.15 charges 0.15 on 100.
/// </summary>
public class Fee
{
    public decimal TakerFee { get; set; }
    public decimal MakerFee { get; set; }
}
