using System;
using System.Collections.Generic;

/// <summary>
/// Pooled values grouped by key, such as instances grouped by the prefab they were made from.
/// </summary>
public class DictionaryPool<TKey, TValue>
{
    private Dictionary<TKey, Stack<TValue>> m_pool = new Dictionary<TKey, Stack<TValue>>();

    /// <summary>
    /// Reuses a pooled value of this key, or creates one.
    /// </summary>
    public TValue GetFromPool(TKey key, Func<TKey, TValue> create)
    {
        Stack<TValue> values;
        if (m_pool.TryGetValue(key, out values) && values.Count > 0)
        {
            return values.Pop();
        }

        return create(key);
    }

    public void PushToPool(TKey key, TValue value)
    {
        Stack<TValue> values;
        if (!m_pool.TryGetValue(key, out values))
        {
            values = new Stack<TValue>();
            m_pool.Add(key, values);
        }

        values.Push(value);
    }

    /// <summary>
    /// Hands every pooled value to the action, then empties the pool.
    /// </summary>
    public void ClearPool(Action<TKey, TValue> action)
    {
        foreach (KeyValuePair<TKey, Stack<TValue>> pair in m_pool)
        {
            foreach (TValue value in pair.Value)
            {
                action(pair.Key, value);
            }
        }

        m_pool.Clear();
    }
}
