using UnityEngine;
using UnityEngine.UI;

// сцена: level
// объект: window_tutorial
// задача: логика окна с обучением игре
public class WindowTutorial : MonoBehaviour
{
    // объекты:
    public GameObject       tutorialRoot; // корень
	public GameObject 		tutorialMask; // маска
	public GameObject 		tutorialText; // текст
	public GameObject 		tutorialArrow; // стрелка

	// Use this for initialization
	void Start ()
	{
		// изначально объект деактивирован из-за его широких размеров
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
