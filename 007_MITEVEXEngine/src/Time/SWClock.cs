/*
 * Exposes the SWDateTime readings through IClock.
 */
using System;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Time
{
    public class SWClock : IClock
    {
        public DateTime UTCNow => SWDateTime.UTCNow;
        public DateTime Now => SWDateTime.Now;
    }
}
