namespace Sandwich.Sandbox
{
    /// <summary>
    /// A one-to-one map that looks up either way: by its first value or by its second.
    /// </summary>
    public class BiDictionary<TFirst, TSecond>
    {
        private readonly Dictionary<TFirst, TSecond> _firstToSecond = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> _secondToFirst = new Dictionary<TSecond, TFirst>();

        public TSecond this[TFirst first]
        {
            get => _firstToSecond[first];
            set
            {
                if (_firstToSecond.TryGetValue(first, out TSecond old))
                    _secondToFirst.Remove(old);
                if (_secondToFirst.TryGetValue(value, out TFirst oldFirst))
                    _firstToSecond.Remove(oldFirst);
                _firstToSecond[first] = value;
                _secondToFirst[value] = first;
            }
        }

        public bool TryGetByFirst(TFirst first, out TSecond second) => _firstToSecond.TryGetValue(first, out second);

        public bool TryGetBySecond(TSecond second, out TFirst first) => _secondToFirst.TryGetValue(second, out first);
    }
}
