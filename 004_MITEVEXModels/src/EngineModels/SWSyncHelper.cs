/*
 * Holds a guid, an id, a set of wait handles and a ManualResetEvent that an order carries through
 * its SyncHelper property; the private setters fix the values at construction.
 */
using System;
using System.Threading;

namespace MITEVEX.Models.EngineModels
{
    public class SWSyncHelper
    {
        public SWSyncHelper(Guid guid, int id, WaitHandle[] waitHandles, ManualResetEvent manualResetEvent)
        {
            Guid = guid;
            Id = id;
            WaitHandles = waitHandles;
            ManualResetEvent = manualResetEvent;
        }

        public Guid Guid { get; private set; }
        public int Id { get; private set; }
        public WaitHandle[] WaitHandles { get; private set; }
        public ManualResetEvent ManualResetEvent { get; private set; }
    }
}
