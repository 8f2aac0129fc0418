// Stand-in for the FullSerializer library: a converter that handles one exact type itself.
using System;

namespace FullSerializer
{
    public abstract class fsDirectConverter
    {
        public abstract Type ModelType { get; }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return Activator.CreateInstance(storageType, true);
        }
    }
}
