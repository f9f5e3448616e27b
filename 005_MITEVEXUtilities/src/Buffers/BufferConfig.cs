namespace MITEVEX.Utilities.Buffers
{
    /// <summary>
    /// Selects how a buffer treats queued items; the inline notes give each mode.
    /// </summary>
    public enum BufferConfig
    {
        All, //All items, runs action on all items asap
        Last, //Last item only, run action on last item asap
        Delay, //Last item only, run action on last after a millisecond delay
        Multi, // one thread implementation, allows for multiple action for each key
        Drop // channel full config for ignoring extra item

    }      
}
