namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// How a request signature's hash is written out.
    /// </summary>
    public enum SignatureFormat
    {
        Base64,
        HexLowercase,
        HexWithoutDashes,
    }
}
