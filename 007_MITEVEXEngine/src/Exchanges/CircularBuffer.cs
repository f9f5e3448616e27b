/*
 * Hands out a fixed set of reusable RateLimitSnapshotDTO objects in round-robin order, creating
 * each slot on first use. With length 3 the calls return slots 0, 1, 2, 0 and so on, so an object
 * returned earlier is overwritten by later callers once the buffer wraps.
 */
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Engine.Exchanges
{
    class CircularBuffer
    {
        RateLimitSnapshotDTO?[] _snapshots;
        int _counter;
        public CircularBuffer(int bufferLength)
        {
            if(bufferLength < 1)
            {
                throw new ArgumentOutOfRangeException("bufferLength must be equal to or greater than 1");
            }
            _snapshots = new RateLimitSnapshotDTO[bufferLength];
            _counter = 0;
        }

        public RateLimitSnapshotDTO GetPointerToNextMemoryLocation()
        {
            if(_snapshots[_counter] == null)
            {
                _snapshots[_counter] = new RateLimitSnapshotDTO();
            }
            RateLimitSnapshotDTO r = _snapshots[_counter]!;
            if(_counter < _snapshots.Length - 1)
            {
                _counter++;
                return r;
            }
            _counter = 0;
            return r;
        }
    }
}
