// Stand-in for the Unity.Collections package: NativeArray and NativeList over managed storage.
// As in Unity they are structs whose copies share one buffer; Dispose frees it for every copy, and any
// later use (or a second Dispose) throws, as Unity's safety checks do in the editor.
using System;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        sealed class Buffer
        {
            public T[] items;
        }

        Buffer m_Buffer;

        /// <summary>
        /// Unity's constructor also takes a NativeArrayOptions argument, which defaults to
        /// ClearMemory. This one has no such parameter and always gives a zeroed array, as
        /// ClearMemory does.
        /// </summary>
        public NativeArray(int length, Allocator allocator)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length", "Length must be >= 0");
            }
            if (allocator <= Allocator.None)
            {
                throw new ArgumentException("Allocator must be Temp, TempJob or Persistent", "allocator");
            }
            m_Buffer = new Buffer();
            m_Buffer.items = new T[length];
        }

        public bool IsCreated { get { return m_Buffer != null; } }

        public int Length { get { return Items.Length; } }

        public T this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public void Dispose()
        {
            T[] items = Items;
            m_Buffer.items = null;
        }

        T[] Items
        {
            get
            {
                if (m_Buffer == null || m_Buffer.items == null)
                {
                    throw new ObjectDisposedException("The NativeArray has been deallocated, it is not allowed to access it");
                }
                return m_Buffer.items;
            }
        }
    }

    public struct NativeList<T> : IDisposable where T : struct
    {
        sealed class Buffer
        {
            public List<T> items;
        }

        Buffer m_Buffer;

        public NativeList(Allocator allocator)
        {
            if (allocator <= Allocator.None)
            {
                throw new ArgumentException("Allocator must be Temp, TempJob or Persistent", "allocator");
            }
            m_Buffer = new Buffer();
            m_Buffer.items = new List<T>();
        }

        public bool IsCreated { get { return m_Buffer != null; } }

        public int Length { get { return Items.Count; } }

        public T this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public void Add(T value)
        {
            Items.Add(value);
        }

        public void Clear()
        {
            Items.Clear();
        }

        public bool Contains(T value)
        {
            return Items.Contains(value);
        }

        // Moves the last element into the removed slot (order is not kept).
        public void RemoveAtSwapBack(int index)
        {
            List<T> items = Items;
            int last = items.Count - 1;
            if (index < 0 || index > last)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            items[index] = items[last];
            items.RemoveAt(last);
        }

        public void Dispose()
        {
            List<T> items = Items;
            m_Buffer.items = null;
        }

        List<T> Items
        {
            get
            {
                if (m_Buffer == null || m_Buffer.items == null)
                {
                    throw new ObjectDisposedException("The NativeList has been deallocated, it is not allowed to access it");
                }
                return m_Buffer.items;
            }
        }
    }
}
