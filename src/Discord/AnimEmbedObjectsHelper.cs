/*
 * Moves each configured embedded object under its target's transform when the behaviour starts,
 * skipping entries whose objects are unset. Assigning transform.parent keeps the world pose, so
 * the local position, scale and rotation are saved first and reapplied; the object keeps the same
 * offsets to its new parent that it had to the old one.
 */
using UnityEngine;

namespace Discord {
	public class AnimEmbedObjectsHelper : DiscordBehaviour {

		[System.Serializable]
		public struct EmbededObject {
			public string name;
			public GameObject targetObj;
			public GameObject embededObj;
		}

		public EmbededObject[] objects;
		
		
		void Start() {
			EmbedObjects();
		}
		
		
		public void EmbedObjects() {
			foreach(var obj in objects) {
				if (obj.embededObj == null || obj.targetObj == null) {
					continue;
				}

				Vector3 localPos = obj.embededObj.transform.localPosition;
				Vector3 localScale = obj.embededObj.transform.localScale;
				Quaternion localRot = obj.embededObj.transform.localRotation;
				
				obj.embededObj.transform.parent = obj.targetObj.transform;
				obj.embededObj.transform.localPosition = localPos;
				obj.embededObj.transform.localScale = localScale;
				obj.embededObj.transform.localRotation = localRot;
			}
		}
	}

}
