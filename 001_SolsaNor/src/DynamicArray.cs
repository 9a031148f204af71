/*
 * Stores items in a backing array that doubles when full, with Count tracking how many slots are
 * live. Indexing, removal and ToArray only ever see those first Count slots.
 */
using System;

namespace SolsaNor
{
    /// <summary>
    /// A growable array, like List&lt;T&gt;, whose Capacity can be set ahead of filling.
    /// </summary>
    public class DynamicArray<T>
    {
        private T[] _items;
        private int _count;

        public DynamicArray() : this(4)
        {
        }

        /// <summary>
        /// Reserves room for capacity items. Count starts at 0.
        /// </summary>
        public DynamicArray(int capacity)
        {
            // At least one slot, because Add grows by doubling and a zero-length array would
            // double to zero.
            _items = new T[Math.Max(capacity, 1)];
        }

        public DynamicArray(DynamicArray<T> other)
        {
            // The copy is sized to the other's Count, not its Capacity.
            _items = new T[Math.Max(other._count, 1)];
            Array.Copy(other._items, _items, other._count);
            _count = other._count;
        }

        public DynamicArray(T[] items)
        {
            _items = new T[Math.Max(items.Length, 1)];
            Array.Copy(items, _items, items.Length);
            _count = items.Length;
        }

        public int Count
        {
            get
            {
                return _count;
            }
        }

        /// <summary>
        /// Never drops below Count, so no item is lost.
        /// </summary>
        public int Capacity
        {
            get
            {
                return _items.Length;
            }
            set
            {
                // Example: with Count 5, setting Capacity to 2 still allocates 5, so no item is
                // cut off.
                T[] items = new T[Math.Max(Math.Max(value, _count), 1)];
                Array.Copy(_items, items, _count);
                _items = items;
            }
        }

        public T this[int index]
        {
            get
            {
                // The unsigned cast turns a negative index into a huge value, so one comparison
                // rejects both ends; slots past Count are refused even when allocated.
                if ((uint)index >= (uint)_count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return _items[index];
            }
            set
            {
                if ((uint)index >= (uint)_count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                _items[index] = value;
            }
        }

        public void Add(T item)
        {
            if (_count == _items.Length)
            {
                // Doubling keeps the cost of each Add constant on average: capacity 4 grows to 8,
                // then 16.
                Capacity = _items.Length * 2;
            }
            _items[_count] = item;
            _count++;
        }

        public void Clear()
        {
            // Drops references so pooled arrays do not keep old objects alive.
            Array.Clear(_items, 0, _count);
            _count = 0;
        }

        public void RemoveRange(int index, int count)
        {
            if (index < 0 || count < 0 || index + count > _count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // Shifts the tail left over the gap. Example: with Count 6, RemoveRange(1, 2) moves
            // items 3 to 5 into slots 1 to 3, Count becomes 4, and slots 4 and 5 are cleared.
            Array.Copy(_items, index + count, _items, index, _count - index - count);
            _count -= count;
            Array.Clear(_items, _count, count);
        }

        public void RemoveAt(int index)
        {
            RemoveRange(index, 1);
        }

        public T[] ToArray()
        {
            // A new array holding exactly Count items, so later Add or set calls on this list do
            // not change it.
            T[] array = new T[_count];
            Array.Copy(_items, array, _count);
            return array;
        }
    }
}
