/*
 * Defines the kinds of Data value and two containers: DataTable maps string keys to Data values,
 * and DataArray holds Data values in a list. Both deep-copy themselves through Clone and write
 * themselves as JSON through ToJsonString, calling the same method on each child, so one call
 * handles a whole nested tree.
 */
using System.Collections;
using System.Collections.Generic;

namespace Discord
{
    public enum DataType
    {
        Bool,
        Int,
        Float,
        String,
        Array,
        Table
    }

    /// <summary>
    /// Named Data values, kept in insertion order; adding an existing key replaces its value.
    /// </summary>
    public class DataTable : Data, IEnumerable<KeyValuePair<string, Data>>
    {
        /// <summary>
        /// A list of pairs, not a dictionary, so enumeration and JSON keep the insertion order;
        /// each lookup scans the list from the start.
        /// </summary>
        private readonly List<KeyValuePair<string, Data>> m_Items = new List<KeyValuePair<string, Data>>();

        public DataTable()
        {
            m_Type = DataType.Table;
        }

        /// <summary>
        /// A missing key reads as null; setting a key goes through Add, so it replaces any existing
        /// value.
        /// </summary>
        public override Data this[string aKey]
        {
            get
            {
                foreach (KeyValuePair<string, Data> item in m_Items)
                {
                    if (item.Key == aKey)
                        return item.Value;
                }
                return null;
            }
            set { Add(aKey, value); }
        }

        public override void Add(string aKey, Data aItem)
        {
            // Removing first keeps every key unique, and a replaced key moves to the end: setting
            // "a" again in a table ordered a, b gives b, a.
            Remove(aKey);
            m_Items.Add(new KeyValuePair<string, Data>(aKey, aItem));
        }

        public override Data Remove(string aKey)
        {
            // FindIndex gives -1 for an absent key, which returns null and removes nothing.
            int index = m_Items.FindIndex(item => item.Key == aKey);
            if (index < 0)
                return null;
            Data removed = m_Items[index].Value;
            m_Items.RemoveAt(index);
            return removed;
        }

        public override bool Contains(string name)
        {
            return m_Items.Exists(item => item.Key == name);
        }

        public override Data Clone()
        {
            DataTable copy = new DataTable();
            foreach (KeyValuePair<string, Data> item in m_Items)
                copy.Add(item.Key, item.Value == null ? null : item.Value.Clone());
            return copy;
        }

        public override string ToJsonString()
        {
            List<string> parts = new List<string>();
            // Keys pass through Escape, and a null value writes as null: a table with only "a" set
            // to null gives {"a":null}, and an empty table gives {}.
            foreach (KeyValuePair<string, Data> item in m_Items)
                parts.Add("\"" + Escape(item.Key) + "\":" + (item.Value == null ? "null" : item.Value.ToJsonString()));
            return "{" + string.Join(",", parts.ToArray()) + "}";
        }

        public IEnumerator<KeyValuePair<string, Data>> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Data values in order.
    /// </summary>
    public class DataArray : Data, IEnumerable<Data>
    {
        private readonly List<Data> m_List = new List<Data>();

        public DataArray()
        {
            m_Type = DataType.Array;
        }

        /// <summary>
        /// The key is ignored and the value appended, so repeats and nulls are kept.
        /// </summary>
        public override void Add(string aKey, Data aItem)
        {
            m_List.Add(aItem);
        }

        public override Data Clone()
        {
            DataArray copy = new DataArray();
            foreach (Data item in m_List)
                copy.Add(item == null ? null : item.Clone());
            return copy;
        }

        public override string ToJsonString()
        {
            List<string> parts = new List<string>();
            foreach (Data item in m_List)
                parts.Add(item == null ? "null" : item.ToJsonString());
            return "[" + string.Join(",", parts.ToArray()) + "]";
        }

        public IEnumerator<Data> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
