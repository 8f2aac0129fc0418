/*
 * Read-only view that answers lookups across several dictionaries in the given order, without
 * copying them. ContainsKey, TryGetValue, Contains and the indexer stop at the first dictionary
 * with a match, so an earlier dictionary shadows later ones for the same key. Count adds the inner
 * counts. Enumeration, Keys, Values and every mutating member throw NotImplementedException and
 * are marked Obsolete, so any use of them gives a compile warning and the view supports lookup
 * only.
 */
using System.Collections;
using System.Collections.Generic;

namespace Discord
{
internal class DictionaryAggregator<TKey, TValue> : ICollection<KeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable
{
    #region IEnumerable<KeyValuePair<TKey,TValue>> implementation

    [System.ObsoleteAttribute(@"Not supported")]
    System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> IEnumerable<System.Collections.Generic.KeyValuePair<TKey, TValue>>.GetEnumerator()
    {
        throw new System.NotImplementedException();
    }

    #endregion

    /// <summary>
    /// Enumerated again on every call, so changes to the inner dictionaries show at once.
    /// </summary>
    private IEnumerable<IDictionary<TKey, TValue>> dictionaries;

    public DictionaryAggregator(IEnumerable<IDictionary<TKey, TValue>> dictionaries)
    {
        this.dictionaries = dictionaries;
    }

    public bool ContainsKey(TKey key)
    {
        foreach(IDictionary<TKey, TValue> dict in this.dictionaries)
        {
            if (dict.ContainsKey(key))
            {
                return true;
            }
        }

        return false;
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        foreach(IDictionary<TKey, TValue> dict in this.dictionaries)
        {
            if (dict.TryGetValue(key, out value))
            {
                return true;
            }
        }

        // Each failed inner TryGetValue overwrites value, so it is set to the default here, which
        // is also the result when there are no dictionaries.
        value = default(TValue);
        return false;
    }

    public bool Contains(KeyValuePair<TKey, TValue> item)
    {
        foreach(IDictionary<TKey, TValue> dict in this.dictionaries)
        {
            if (dict.Contains(item))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike Dictionary, a missing key gives default(TValue), null for object values, instead of
    /// throwing; AbstractRpcClient calls ContainsKey first.
    /// </summary>
    public TValue this[TKey key]
    {
        get {
            foreach(IDictionary<TKey, TValue> dict in this.dictionaries)
            {
                if (dict.ContainsKey(key))
                {
                    return dict[key];
                }
            }

            return default(TValue);
        }
        set { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// A key present in two dictionaries counts twice: dictionaries of 3 and 1 entries that both
    /// hold "client" give 4.
    /// </summary>
    public int Count
    {
        get {
            int count = 0;
            foreach(IDictionary<TKey, TValue> dict in this.dictionaries)
            {
                count += dict.Count;
            }

            return count;
        }
    }

    /// <summary>
    /// Reports read-only, in line with the throwing Add, Remove and Clear.
    /// </summary>
    public bool IsReadOnly { get { return true; } }

    [System.ObsoleteAttribute(@"Not supported")]
    public void Add(TKey key, TValue value)
    {
        throw new System.NotImplementedException();
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public System.Collections.Generic.ICollection<TKey> Keys
    {
        get { throw new System.NotImplementedException(); }
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public bool Remove(TKey key)
    {
        throw new System.NotImplementedException();
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public System.Collections.Generic.ICollection<TValue> Values
    {
        get { throw new System.NotImplementedException(); }
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public System.Collections.IEnumerator GetEnumerator()
    {
        throw new System.NotImplementedException();
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public void Add(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
    {
        throw new System.NotImplementedException();
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public void Clear()
    {
        throw new System.NotImplementedException();
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public void CopyTo(System.Collections.Generic.KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        throw new System.NotImplementedException();
    }

    [System.ObsoleteAttribute(@"Not supported")]
    public bool Remove(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
    {
        throw new System.NotImplementedException();
    }
}
}
