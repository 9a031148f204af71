using System.Collections.Generic;

namespace SolsaNor
{
    /// <summary>
    /// Hands out reused instances. Fractures may run on pool threads, so both calls lock.
    /// </summary>
    internal class ObjectPool<T> where T : class, new()
    {
        private readonly Stack<T> _free = new Stack<T>();

        public T GetInstance()
        {
            lock (_free)
            {
                if (_free.Count > 0)
                {
                    return _free.Pop();
                }
            }
            return new T();
        }

        public virtual void Release(T obj)
        {
            if (obj == null)
            {
                return;
            }
            lock (_free)
            {
                _free.Push(obj);
            }
        }
    }
}
