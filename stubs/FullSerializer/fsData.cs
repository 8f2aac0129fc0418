// Stand-in for the FullSerializer library: the JSON value tree.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public enum fsDataType
    {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }

    public class fsData
    {
        private readonly object value;

        public fsDataType Type { get; private set; }

        public fsData()
        {
            Type = fsDataType.Null;
        }

        public fsData(bool value)
        {
            Type = fsDataType.Boolean;
            this.value = value;
        }

        public fsData(long value)
        {
            Type = fsDataType.Int64;
            this.value = value;
        }

        public fsData(double value)
        {
            Type = fsDataType.Double;
            this.value = value;
        }

        /// <summary>A null string gives a Null value.</summary>
        public fsData(string value)
        {
            Type = value == null ? fsDataType.Null : fsDataType.String;
            this.value = value;
        }

        public fsData(List<fsData> list)
        {
            Type = fsDataType.Array;
            value = list;
        }

        public fsData(Dictionary<string, fsData> dict)
        {
            Type = fsDataType.Object;
            value = dict;
        }

        public bool IsNull { get { return Type == fsDataType.Null; } }
        public bool IsInt64 { get { return Type == fsDataType.Int64; } }
        public bool IsString { get { return Type == fsDataType.String; } }

        public bool AsBool { get { return (bool)Get(fsDataType.Boolean); } }
        public long AsInt64 { get { return (long)Get(fsDataType.Int64); } }
        public string AsString { get { return (string)Get(fsDataType.String); } }
        public List<fsData> AsList { get { return (List<fsData>)Get(fsDataType.Array); } }
        public Dictionary<string, fsData> AsDictionary { get { return (Dictionary<string, fsData>)Get(fsDataType.Object); } }

        /// <summary>An Int64 value is also read as a double.</summary>
        public double AsDouble
        {
            // FullSerializer's own AsDouble casts only a stored double and throws for an Int64
            // value, whereas this stub widens Int64 to double.
            get { return Type == fsDataType.Int64 ? (long)value : (double)Get(fsDataType.Double); }
        }

        private object Get(fsDataType expected)
        {
            if (Type != expected)
            {
                // FullSerializer throws InvalidCastException when an As accessor meets the wrong
                // type, while this stub throws InvalidOperationException.
                throw new InvalidOperationException("fsData is " + Type + ", not " + expected);
            }
            return value;
        }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }
    }
}
