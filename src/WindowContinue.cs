using UnityEngine;

/// <summary>
/// Hides its own GameObject on Start.
/// </summary>
public class WindowContinue : MonoBehaviour {

	void Start () {
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
