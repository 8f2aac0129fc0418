using System;

namespace Discord
{
    /// <summary>
    /// Marks a class whose [DataSerializableField] fields Data.MakeDataFromObject and
    /// Data.MakeObjectFromData convert.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataSerializableClassAttribute : Attribute
    {
    }

    /// <summary>
    /// Name is the key of the field in a DataTable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DataSerializableFieldAttribute : Attribute
    {
        public DataSerializableFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
