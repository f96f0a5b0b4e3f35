// Stand-in for Mirror's SyncList<T>: a list that raises Callback at once for each change.
using System.Collections;
using System.Collections.Generic;

namespace Mirror
{
    public class SyncList<T> : IList<T>, IReadOnlyList<T>
    {
        public enum Operation : byte { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVEAT, OP_SET }

        public delegate void SyncListChanged(Operation op, int itemIndex, T oldItem, T newItem);

        public event SyncListChanged Callback;

        private readonly List<T> _items = new List<T>();

        public int Count => _items.Count;
        public bool IsReadOnly => false;

        public T this[int index]
        {
            get => _items[index];
            set
            {
                // In this stub OP_SET is raised even when the new value equals the old one, while
                // Mirror's SyncList makes no change and raises nothing when the two values are
                // equal.
                T old = _items[index];
                _items[index] = value;
                Callback?.Invoke(Operation.OP_SET, index, old, value);
            }
        }

        public void Add(T item) => Insert(_items.Count, item, Operation.OP_ADD);
        public void Insert(int index, T item) => Insert(index, item, Operation.OP_INSERT);
        public bool Contains(T item) => IndexOf(item) >= 0;
        public int IndexOf(T item) => _items.FindIndex(x => EqualityComparer<T>.Default.Equals(x, item));
        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public List<T>.Enumerator GetEnumerator() => _items.GetEnumerator();
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

        // Finds the item with Equals and raises OP_REMOVEAT.
        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index >= 0) RemoveAt(index);
            return index >= 0;
        }

        public void RemoveAt(int index)
        {
            T old = _items[index];
            _items.RemoveAt(index);
            Callback?.Invoke(Operation.OP_REMOVEAT, index, old, default);
        }

        public void Clear()
        {
            _items.Clear();
            Callback?.Invoke(Operation.OP_CLEAR, 0, default, default);
        }

        private void Insert(int index, T item, Operation op)
        {
            _items.Insert(index, item);
            Callback?.Invoke(op, index, default, item);
        }
    }
}
