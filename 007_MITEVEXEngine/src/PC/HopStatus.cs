namespace MITEVEX.Engine.PC
{
    /// <summary>
    /// What one hop of a trace route answered.
    /// </summary>
    public enum HopStatus
    {
        Success,
        Enroute,
        TimedOut,
        HostNotFound,
        Error,
    }
}
