using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// сцена: level
// объект: window_postmessage
// задача: логика окошка "реклама"
public class WindowPostmessage : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	// показать окно
	public void WindowPostmessageShow()
	{
		// Only animator triggers are set here; the object stays active after "hide".
		this.GetComponent<Animator>().SetTrigger("show");
	}

	// спрятать окно
	public void WindowPostmessageHide()
	{
		this.GetComponent<Animator>().SetTrigger("hide");
	}

	// спрятать окно в принудительном порядке
	public void WindowPostmessageHideForce()
	{
		// The forced hide deactivates the object 0.1 s later, giving the animator a moment to take
		// the trigger.
		this.GetComponent<Animator>().SetTrigger("hide_force");

		// задержка 
		Invoke("DelayWindowPostmessageHideForceEnd", 0.1f);
	}

	// задержка после принудительного сворачиная
	void DelayWindowPostmessageHideForceEnd()
	{
		this.gameObject.SetActive(false);
	}
}
