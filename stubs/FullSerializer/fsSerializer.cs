// Stand-in for the FullSerializer library: reflection-based object <-> fsData conversion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace FullSerializer
{
    /// <summary>
    /// Objects map to JSON objects keyed by member name: public fields, public properties with a
    /// getter and a setter, and private fields marked [UnityEngine.SerializeField], base classes'
    /// included. A converter registered for the exact type takes precedence.
    /// </summary>
    public class fsSerializer
    {
        private readonly Dictionary<Type, fsDirectConverter> converters = new Dictionary<Type, fsDirectConverter>();
        private static readonly Dictionary<Type, List<MemberInfo>> membersCache = new Dictionary<Type, List<MemberInfo>>();

        public void AddConverter(fsDirectConverter converter)
        {
            converters[converter.ModelType] = converter;
        }

        public fsResult TrySerialize<T>(T value, out fsData data)
        {
            return TrySerialize(typeof(T), value, out data);
        }

        /// <summary>Values are written by their runtime type, so object-typed members work.</summary>
        public fsResult TrySerialize(Type storageType, object value, out fsData data)
        {
            data = new fsData();
            if (value == null)
            {
                return fsResult.Success;
            }
            // The storageType argument is ignored, so values are written by runtime type with no
            // $type entry and an object-typed member reads back as plain values; FullSerializer
            // adds $type when runtime and storage types differ and restores the type from it. No
            // $id or $ref is written either, so an object reached twice is written out in full
            // each time.
            Type type = value.GetType();
            fsDirectConverter converter;
            if (converters.TryGetValue(type, out converter))
            {
                return converter.TrySerialize(value, out data, type);
            }
            if (value is fsData)
            {
                data = (fsData)value;
            }
            else if (value is string || value is char)
            {
                data = new fsData(value.ToString());
            }
            else if (value is bool)
            {
                data = new fsData((bool)value);
            }
            else if (type.IsEnum)
            {
                data = new fsData(value.ToString());
            }
            else if (value is float || value is double || value is decimal)
            {
                data = new fsData(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive)
            {
                data = new fsData(value is ulong ? unchecked((long)(ulong)value) : Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                var dict = new Dictionary<string, fsData>();
                fsResult result = fsResult.Success;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    fsData item;
                    result += TrySerialize(typeof(object), entry.Value, out item);
                    // Every key goes through Convert.ToString, so a dictionary always becomes a
                    // JSON object; FullSerializer instead writes a dictionary whose keys don't
                    // serialize to strings as an array of Key/Value objects.
                    dict[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = item;
                }
                data = new fsData(dict);
                return result;
            }
            else if (value is IEnumerable)
            {
                var list = new List<fsData>();
                fsResult result = fsResult.Success;
                foreach (object element in (IEnumerable)value)
                {
                    fsData item;
                    result += TrySerialize(typeof(object), element, out item);
                    list.Add(item);
                }
                data = new fsData(list);
                return result;
            }
            else
            {
                var dict = new Dictionary<string, fsData>();
                fsResult result = fsResult.Success;
                foreach (MemberInfo member in GetMembers(type))
                {
                    fsData item;
                    result += TrySerialize(MemberType(member), GetValue(member, value), out item);
                    dict[member.Name] = item;
                }
                data = new fsData(dict);
                return result;
            }
            return fsResult.Success;
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object obj = instance;
            fsResult result = TryDeserialize(data, typeof(T), ref obj);
            if (result.Succeeded)
            {
                instance = (T)obj;
            }
            return result;
        }

        /// <summary>
        /// Into object: null, string, bool, long, double, List&lt;object&gt; or
        /// Dictionary&lt;string, object&gt;. Collections are created anew; a given object instance is
        /// filled in. Missing members keep their defaults; unknown ones are ignored.
        /// </summary>
        public fsResult TryDeserialize(fsData data, Type storageType, ref object instance)
        {
            fsDirectConverter converter;
            if (converters.TryGetValue(storageType, out converter))
            {
                if (instance == null)
                {
                    instance = converter.CreateInstance(data, storageType);
                }
                return converter.TryDeserialize(data, ref instance, storageType);
            }
            if (storageType == typeof(fsData))
            {
                instance = data;
                return fsResult.Success;
            }
            Type underlying = Nullable.GetUnderlyingType(storageType);
            if (data.IsNull)
            {
                instance = storageType.IsValueType && underlying == null ? Activator.CreateInstance(storageType) : null;
                return fsResult.Success;
            }
            if (underlying != null)
            {
                storageType = underlying;
            }
            if (storageType == typeof(object))
            {
                instance = ToPlain(data);
                return fsResult.Success;
            }
            try
            {
                if (storageType == typeof(string))
                {
                    instance = data.AsString;
                }
                else if (storageType == typeof(bool))
                {
                    instance = data.AsBool;
                }
                else if (storageType.IsEnum)
                {
                    instance = data.IsString ? Enum.Parse(storageType, data.AsString) : Enum.ToObject(storageType, data.AsInt64);
                }
                else if (storageType.IsPrimitive || storageType == typeof(decimal))
                {
                    object number = data.IsInt64 ? (object)data.AsInt64 : data.AsDouble;
                    instance = Convert.ChangeType(number, storageType, CultureInfo.InvariantCulture);
                }
                else if (storageType.IsArray)
                {
                    Type elementType = storageType.GetElementType();
                    List<fsData> items = data.AsList;
                    Array array = Array.CreateInstance(elementType, items.Count);
                    fsResult result = fsResult.Success;
                    for (int i = 0; i < items.Count; i++)
                    {
                        object element = null;
                        result += TryDeserialize(items[i], elementType, ref element);
                        array.SetValue(element, i);
                    }
                    instance = array;
                    return result;
                }
                else if (typeof(IDictionary).IsAssignableFrom(storageType))
                {
                    Type valueType = storageType.IsGenericType ? storageType.GetGenericArguments()[1] : typeof(object);
                    var dict = (IDictionary)Activator.CreateInstance(storageType, true);
                    fsResult result = fsResult.Success;
                    foreach (KeyValuePair<string, fsData> pair in data.AsDictionary)
                    {
                        object element = null;
                        result += TryDeserialize(pair.Value, valueType, ref element);
                        dict[pair.Key] = element;
                    }
                    instance = dict;
                    return result;
                }
                else if (typeof(IList).IsAssignableFrom(storageType))
                {
                    Type elementType = storageType.IsGenericType ? storageType.GetGenericArguments()[0] : typeof(object);
                    var list = (IList)Activator.CreateInstance(storageType, true);
                    fsResult result = fsResult.Success;
                    foreach (fsData item in data.AsList)
                    {
                        object element = null;
                        result += TryDeserialize(item, elementType, ref element);
                        list.Add(element);
                    }
                    instance = list;
                    return result;
                }
                else
                {
                    Dictionary<string, fsData> dict = data.AsDictionary;
                    if (instance == null)
                    {
                        instance = Activator.CreateInstance(storageType, true);
                    }
                    fsResult result = fsResult.Success;
                    foreach (MemberInfo member in GetMembers(storageType))
                    {
                        fsData item;
                        if (dict.TryGetValue(member.Name, out item))
                        {
                            object element = null;
                            result += TryDeserialize(item, MemberType(member), ref element);
                            SetValue(member, instance, element);
                        }
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                return fsResult.Fail("Cannot read " + data.Type + " as " + storageType + ": " + e.Message);
            }
            return fsResult.Success;
        }

        private static object ToPlain(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Array:
                    var list = new List<object>();
                    foreach (fsData item in data.AsList)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case fsDataType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, fsData> pair in data.AsDictionary)
                    {
                        dict[pair.Key] = ToPlain(pair.Value);
                    }
                    return dict;
                case fsDataType.String: return data.AsString;
                case fsDataType.Boolean: return data.AsBool;
                case fsDataType.Int64: return data.AsInt64;
                case fsDataType.Double: return data.AsDouble;
                default: return null;
            }
        }

        /// <summary>Members of the type and its bases, by name; a derived member wins.</summary>
        private static List<MemberInfo> GetMembers(Type type)
        {
            lock (membersCache)
            {
                List<MemberInfo> cached;
                if (membersCache.TryGetValue(type, out cached))
                {
                    return cached;
                }
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                var byName = new Dictionary<string, MemberInfo>();
                var order = new List<string>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(flags))
                    {
                        // Only SerializeField and NonSerialized are consulted here; FullSerializer
                        // also honours its own fsProperty attribute, which can rename the member,
                        // and fsIgnore.
                        if ((field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true)) && !field.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            Add(byName, order, field);
                        }
                    }
                    foreach (PropertyInfo property in t.GetProperties(flags))
                    {
                        // A property with a public getter and a setter of any access is kept
                        // whether or not it is auto-implemented; FullSerializer by default skips
                        // properties that are not auto-implemented unless they are marked
                        // fsProperty.
                        if (property.GetGetMethod() != null && property.GetSetMethod(true) != null && property.GetIndexParameters().Length == 0)
                        {
                            Add(byName, order, property);
                        }
                    }
                }
                cached = order.ConvertAll(name => byName[name]);
                membersCache[type] = cached;
                return cached;
            }
        }

        private static void Add(Dictionary<string, MemberInfo> byName, List<string> order, MemberInfo member)
        {
            if (!byName.ContainsKey(member.Name))
            {
                order.Add(member.Name);
            }
            byName[member.Name] = member;
        }

        private static Type MemberType(MemberInfo member)
        {
            return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
        }

        private static object GetValue(MemberInfo member, object target)
        {
            return member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
        }

        private static void SetValue(MemberInfo member, object target, object value)
        {
            if (member is FieldInfo)
            {
                ((FieldInfo)member).SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(target, value);
            }
        }
    }
}
