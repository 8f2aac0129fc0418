using UnityEngine;
using UnityEngine.UI;

// сцена: level
// объект: window_rewards_crystal
// задача: логика окна "награды победителю"
public class WindowRewardsCrystal : MonoBehaviour
{
	// переменные
	private int 			countCoins;
	private int				currentCoins;
	private int				addedCoins;
	private float			timeChange = 0.4f;

	// объекты
	public GameObject		windowRewardsCrystalCoinsCount;
	public GameObject		windowRewardsCrystalCountCrystal;

	// установка значения в счетчики
	public void SetValue(int current, int added)
	{
		// update
		countCoins = current;
		currentCoins = current;
		addedCoins = added;
		// The count-up always takes about 1.2 s in total; example: 30 added coins gives 0.04 s per
		// step. With added at 0 this divides by zero and yields infinity.
		timeChange = 1.2f / addedCoins;

		windowRewardsCrystalCoinsCount.GetComponent<Text>().text = current.ToString();
		windowRewardsCrystalCountCrystal.GetComponent<Text>().text = addedCoins.ToString();

	}

	// запуск анимации "счетчика"
	public void StartAnim()
	{
		Debug.LogWarning ("StartAnim WindowRewardsCrystal");
		// The count-up starts 0.8 s after the call.
		Invoke ("CoinsValueAnim", 0.8f);
	}

	// анимация счетчика монет
	void CoinsValueAnim()
	{
		// update
		countCoins ++;

		// Stops once the shown count passes current plus added; example: 100 and 5 stops after 105
		// is shown.
		if(countCoins > (currentCoins + addedCoins))
		{
			Debug.Log ("countCoins " + countCoins + " addedCoins " + addedCoins); 
			return;
		}
		windowRewardsCrystalCoinsCount.GetComponent<Text>().text = countCoins.ToString();

		// Each step schedules the next, so the count-up runs until the limit test above returns.
		Invoke ("CoinsValueAnim", timeChange);
	}

	// на старте
	void Start()
	{
		// скрыть окно
		gameObject.SetActive(false);
	}
}
