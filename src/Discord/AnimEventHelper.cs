/*
 * Forwards a named event to the nearest IAnimEventCatcher above this object. FindCatcher starts at
 * the parent, never this object, checks every MonoBehaviour there and recurses upward; if it
 * reaches the root without a catcher, the event is dropped.
 */
using UnityEngine;

namespace Discord {
	public class AnimEventHelper : DiscordBehaviour {

		public void RaiseEvent(string eventName)
		{
			var listener = FindCatcher(gameObject);
			if(listener != null) {
				listener.CatchEvent(eventName);
			}
		}

		IAnimEventCatcher FindCatcher(GameObject go) {
			if (go == null) {
				return null;
			}
			Transform parentTransform = go.transform.parent;
			if (parentTransform == null) {
				return null;
			}
			go = parentTransform.gameObject;
			
			var components = go.GetComponents<MonoBehaviour>();
			foreach(var component in components) {
				if (typeof(IAnimEventCatcher).IsAssignableFrom(component.GetType())) {
					return component as IAnimEventCatcher;
				}
			}
			return FindCatcher(go);
		}
	}
}
