namespace MITEVEX.Models.EngineModels;

/// <summary>
/// Why is this a numeric value only? Many exchanges only allow numeric Client Order IDs
/// As we have to suppor them, we are making all Client Order IDs numeric, even if the 
/// exchange supports characters
/// </summary>
public enum ClientOrderIdEncodedValue
{
    /// <summary>
    /// Members take implicit values 0 to 6 from their position, so inserting or reordering
    /// renumbers every later member. None is 0, the unset value. Milliseconds since the Unix epoch
    /// now exceed int.MaxValue (2,147,483,647), so that part needs a 64-bit value.
    /// </summary>
    None,
    /// <summary>
    /// This the full, unencoded, Client Order Id (which is a numeric value)
    /// </summary>
    NumericalClientOrderId,

    /// <summary>
    /// This is the numerical value of encoding version with which the Client Order ID was generated
    /// It always exists when we create a Client Order ID
    /// When decoding, when we see a 0 then only Milliseconds is present  and we won't be able to decode the rest
    /// </summary>
    EncodingVersion,

    /// <summary>
    /// This the value option selected by the user to indicate the place from which the original order was placed by the user
    /// It always exists when we create a Client Order ID
    /// It may be zero when the order was placed internally e.g. after an amend or when a TP / SL / Strategy has triggered an order.
    /// </summary>
    OrderPlaceSource,

    /// <summary>
    /// This value option to indicate the type of algo used when the order was generated - native or stepped.
    /// It always exists when we create a Client Order ID
    /// It may be zero when the order was placed internally e.g. after an amend
    /// </summary>
    AlgoType,


    /// <summary>
    /// This value indicates whether a sandwich Tag was present when the Client Order ID was created
    /// </summary>
    SandwichTag,

    /// <summary>
    /// This is the number of milliseconds since the Unix time epoch when the Client Order ID was created
    /// It is tackled on at the end. In later verions it will be relocated at the front of the numerical string
    /// </summary>
    MillisecondsFromUnixEpoch,
}
