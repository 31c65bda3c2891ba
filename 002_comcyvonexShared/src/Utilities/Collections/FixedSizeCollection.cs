using System.Collections.Generic;

namespace com.cyvonex.Shared.Utilities.Collections
{
    /// <summary>
    /// Keeps the last values pushed, up to a fixed size; the oldest value is dropped when full
    /// </summary>
    public class FixedSizeCollection<T>
    {
        private readonly int _size;
        private readonly LinkedList<T> _values = new LinkedList<T>();

        public FixedSizeCollection(int size)
        {
            _size = size;
        }

        public int Count { get { return _values.Count; } }

        /// <summary>
        /// Adds a value as the newest one
        /// </summary>
        public void Push(T value)
        {
            _values.AddLast(value);
            if (_values.Count > _size)
                _values.RemoveFirst();
        }

        /// <summary>
        /// The newest value, or the default when empty
        /// </summary>
        public T Peek()
        {
            return _values.Count == 0 ? default(T) : _values.Last.Value;
        }

        /// <summary>
        /// True if the newest value equals the given one
        /// </summary>
        public bool IsLastValue(T value)
        {
            return _values.Count > 0 && EqualityComparer<T>.Default.Equals(_values.Last.Value, value);
        }
    }
}
