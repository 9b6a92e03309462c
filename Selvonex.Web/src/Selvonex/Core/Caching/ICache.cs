using System;

namespace Selvonex.Core.Caching
{
    /// <summary>
    /// A keyed store of values, such as the application cache or the user's session.
    /// </summary>
    public interface ICache<TKey, TValue>
    {
        void Set(TKey key, TValue value);

        TValue Get(TKey key);

        bool Contains(TKey key);

        TValue GetOrAdd(TKey key, Func<TKey, TValue> valueCreator);

        T Get<T>(TKey key);

        void Remove(TKey key);

        void Clear();
    }
}
