/*
 * FullSerializer converter that stores a Unity Bounds as an object with center and size. The
 * extents follow from the size, so they are not written.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Internal.DirectConverters
{
    public class Bounds_DirectConverter : fsDirectConverter<UnityEngine.Bounds> {
        protected override fsResult DoSerialize(UnityEngine.Bounds model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, null, "center", model.center);
            result += SerializeMember(serialized, null, "size", model.size);
            
            return result;
        }

        /// <summary>
        /// Bounds is a struct, so the model comes by reference and the property sets change the
        /// caller's value.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UnityEngine.Bounds model) {
            var result = fsResult.Success;

            {
                var t = model.center;
                result += DeserializeMember(data, null, "center", out t);
                model.center = t;
            }

            {
                var t = model.size;
                result += DeserializeMember(data, null, "size", out t);
                model.size = t;
            }

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            // A zero Bounds, boxed, as the starting value for DoDeserialize.
            return new UnityEngine.Bounds();
        }
    }
}
