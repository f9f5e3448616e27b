/*
 * Fixed-size ring of doubles that overwrites its oldest value once every slot has been written,
 * and reports the average of the stored values and a sorted copy of them. Both averages are 0
 * until the ring has wrapped once, and 0 whenever the sum reaches infinity.
 */
namespace MITEVEX.Utilities.Buffers;

internal class CircularBuffer
{
    private int _capacity;
    private double[] _array;
    private int _startIndex;
    private bool _full;
    /// <summary>
    /// Stays 0 until the first wrap, when it is seeded from all slots; after that it is adjusted on
    /// each add.
    /// </summary>
    private double _runningTotal;

    public CircularBuffer(int capacity)
    {
        if(capacity <= 0)
        {
            throw new ArgumentException("Capacity needs to be a number greater than zero.");
        }
        _capacity = capacity;
        _array = new double[_capacity];
        _startIndex = 0;
        _full = false;
    }

    /// <summary>
    /// With capacity 3, adding 1, 2 and 3 returns 0 each time. Adding 4 wraps: the total is seeded
    /// to 6, then 1 is subtracted and 4 added, giving 9 / 3 = 3.
    /// </summary>
    public double AddOrOverride(double item)
    {
        if(_startIndex >= _capacity)
        {
            _startIndex = 0;

            if(_full == false)
            {
                _full = true;
                for(int i = 0; i < _capacity; i++)
                {
                    _runningTotal += _array[i];
                }
            }
        }

        if(_full)
        {
            _runningTotal -= _array[_startIndex];
            _runningTotal += item;
        }

        _array[_startIndex] = item;

        _startIndex++;

        if (_runningTotal == double.PositiveInfinity || _runningTotal == double.NegativeInfinity)
        {
            return 0;
        }

        return _runningTotal / _capacity;
    }

    /// <summary>
    /// Recomputes the sum from scratch each call. Because _full is set only on the add after the
    /// capacity-th one, exactly capacity items still returns 0.
    /// </summary>
    public double GetAverage()
    {
        if (_full == false)
        {
            return 0;
        }

        double localRunningTotal = 0;

        for (int i = 0; i < _capacity; i++)
        {
            localRunningTotal += _array[i];
        }

        if (localRunningTotal == double.PositiveInfinity || localRunningTotal == double.NegativeInfinity)
        {
            return 0;
        }

        return localRunningTotal / _capacity;
    }

    /// <summary>
    /// Returns a sorted snapshot of the data in the circular buffer
    /// </summary>
    public double[] GetSortedSnapshot()
    {
        // Before the first wrap, only the first _startIndex slots hold data.
        int returnSize = _full ? _capacity : _startIndex;

        if (returnSize == 0)
        {
            return Array.Empty<double>();
        }

        double[] returnArr = new double[returnSize];
        Array.Copy(_array, returnArr, returnSize);
        Array.Sort(returnArr);
        return returnArr;
    }
}
