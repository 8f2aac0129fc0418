using UnityEngine;
using UnityEngine.UI;

// сцена: level
// объект: window_waiting
// задача: логика окна ожиания
public class WindowWaiting : MonoBehaviour
{
	// объекты:
	public GameObject 	windowWaitingTextBody;				// имя титульной строки

	// Use this for initialization
	void Start()
	{
		// выключить окно
		this.gameObject.SetActive(false);
	}

	// установить параметры
	public void SetParams(string textBody)
	{
		// инициализация переменных
		windowWaitingTextBody.GetComponent<Text>().text		= textBody;
	}
}
