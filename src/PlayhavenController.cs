/*
 * Unity component whose Start callback, run once before its first frame update, does nothing.
 */
using UnityEngine;

public class PlayhavenController : MonoBehaviour {
	void Start () {
	}
}
