using UnityEngine;

// сцена: level
// объект: window_winning_skin
// задача: управление спрайтом
public class WindowRewardsCrystalSprite : MonoBehaviour
{
	/// <summary>
	/// Saved in Awake so the start local position is known before any other script moves the
	/// sprite.
	/// </summary>
	[HideInInspector] public Vector3 		sourcePosition;

	// флаги 
	private bool							isAnimPlay;

	// объекты
	private GameObject 						windowRewardsCrystalFlyCrystal;

	// при включении
	void Awake () 
	{
		// инициализация переменных
		sourcePosition						= this.transform.localPosition;
	}

	// Use this for initialization
	void Start () 
	{
		// инициализация переменных
		windowRewardsCrystalFlyCrystal		= GameObject.Find("window_rewards_crystal_fly_crystal");

		// флаги
		isAnimPlay							= false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isAnimPlay == true)
		{
			AnimPlay();
		}
	}

	// анимация полета	
	void AnimPlay()
	{
		// update
		gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, windowRewardsCrystalFlyCrystal.transform.position, Time.deltaTime * 40);

		// Exact equality works because MoveTowards lands on the target once the remaining distance
		// is within one step.
		if (gameObject.transform.position == windowRewardsCrystalFlyCrystal.transform.position)	
		{
			isAnimPlay = false;
			// The sprite goes back to its parent's origin and its animator takes over again after
			// the flight.
			gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			gameObject.GetComponent<Animator> ().enabled = true;
		}
	}

	// запуск анимации
	public void StartAnim(bool value)
	{
		// флаг
		isAnimPlay = value;
	}
}
