using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Utilities.Buffers;
using Sandwich.Tests.Utilities;

namespace Sandwich.Tests.Exchanges;

/// <summary>
/// Builds a connector without reaching its venue: the tests hand the venue's messages to the
/// handlers its sockets and timers call, and load instruments the way a refresh would.
/// </summary>
internal static class VenueTestHelpers
{
    /// <summary>Answers each request from the test's function, as the venue would, and keeps the bodies sent.</summary>
    public class Answers(Func<HttpRequestMessage, string> answer) : HttpMessageHandler
    {
        public List<string> Bodies { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.Content != null) Bodies.Add(await request.Content.ReadAsStringAsync());
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer(request), Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>
    /// Order values are kept in the user currency, set here to the venue's quote currency so that
    /// no conversion needs another venue.
    /// </summary>
    public static ExchangeServicePackage Services(TestLogger logger, string userCurrency = "USDT") =>
        new(logger, null, null, new MITEVEX.Engine.Exchanges.CurrencyConverters.TheCurrencyConverter(logger, null), new BufferManager(logger), null, null, null, null, new TestEngineSettings { UserBaseCurrency = userCurrency }, null, null, null, null, null);

    private static MethodInfo Method(Type type, string name) =>
        type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Method(type.BaseType, name);

    public static Task Call(object target, string name, params object[] args) =>
        (Task)Method(target.GetType(), name).Invoke(target, args);

    public static object Invoke(object target, string name, params object[] args) =>
        Method(target.GetType(), name).Invoke(target, args);

    /// <summary>A connector's own handler as the delegate it hands to the part it subscribes to.</summary>
    public static T Handler<T>(object target, string name) where T : Delegate =>
        (T)Delegate.CreateDelegate(typeof(T), target, Method(target.GetType(), name));

    /// <summary>Creates a connector class that the engine keeps internal, by its full name.</summary>
    public static T Create<T>(string typeName, params object[] args) =>
        (T)Activator.CreateInstance(typeof(Bob).Assembly.GetType(typeName, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

    /// <summary>
    /// A private exchange as its SWExchange sees it, without the constructor that opens the
    /// venue's private socket.
    /// </summary>
    public static T PrivateExchange<T>(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage services) where T : PrivateExchangeBase
    {
        var privateExchange = (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
        SetField(privateExchange, "<Requestor>k__BackingField", requestor);
        SetField(privateExchange, "<_exchangeServicePackage>k__BackingField", services);
        SetField(privateExchange, "<Bob>k__BackingField", bob);
        SetField(privateExchange, "Logger", services.Logger);
        return privateExchange;
    }

    public static void SetField(object target, string name, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null) { field.SetValue(target, value); return; }
        }
        throw new MissingFieldException(name);
    }

    public static T Field<T>(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null) return (T)field.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    /// <summary>Loads instruments into a Bob as its instrument refresh does.</summary>
    public static async Task AddInstruments(Bob bob, params SWInstrument[] instruments)
    {
        var newInstruments = new SWConcDictionary<string, SWInstrument>();
        foreach (var instrument in instruments)
            newInstruments[instrument.SymbolSW] = instrument;
        Method(typeof(Bob), "UpdateSWInstrumentsDictionaryAndReturnNotification").Invoke(bob, new object[] { newInstruments });
        await (Task)Method(typeof(Bob), "UpdateSWInstrumentLookupList").Invoke(bob, Array.Empty<object>());
    }
}
