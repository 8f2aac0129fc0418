/*
 * FullSerializer converter that stores a Unity AnimationCurve as an object with its keyframes,
 * pre-wrap mode and post-wrap mode. The results of the member calls are added together. A failing
 * member is therefore reported alongside the others and does not stop the rest from being
 * processed.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Internal.DirectConverters
{
    public class AnimationCurve_DirectConverter : fsDirectConverter<UnityEngine.AnimationCurve> {
        protected override fsResult DoSerialize(UnityEngine.AnimationCurve model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, null, "keys", model.keys);
            result += SerializeMember(serialized, null, "preWrapMode", model.preWrapMode);
            result += SerializeMember(serialized, null, "postWrapMode", model.postWrapMode);
            
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UnityEngine.AnimationCurve model) {
            var result = fsResult.Success;

            {
                // Each member sits in its own block so the local t can take that member's type.
                var t = model.keys;
                result += DeserializeMember(data, null, "keys", out t);
                // keys is a property, so the read array takes effect only once it is assigned
                // back.
                model.keys = t;
            }

            {
                var t = model.preWrapMode;
                result += DeserializeMember(data, null, "preWrapMode", out t);
                model.preWrapMode = t;
            }

            {
                var t = model.postWrapMode;
                result += DeserializeMember(data, null, "postWrapMode", out t);
                model.postWrapMode = t;
            }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            // An empty curve for DoDeserialize to fill.
            return new UnityEngine.AnimationCurve();
        }
    }
}
