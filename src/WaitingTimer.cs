using UnityEngine;

/// <summary>
/// The wait until the next chest or reward: it ends the current time lock after the waiting-rewards
/// time, counted in server time.
/// </summary>
public class WaitingTimer : MonoBehaviour
{
    private GlobalManager globalManager;

    void Awake()
    {
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
    }

    /// <summary>
    /// Seconds left, 0 once the wait is over, -1 while the server time is unknown.
    /// </summary>
    public int GetRemainingTime()
    {
        if (globalManager.serverTime == -1 || globalManager.GetWaitingRewardsTime() == -1)
        {
            return -1;
        }
        long end = globalManager.GetWaitingRewardsTime() + globalManager.GetCurrentTimeLock();
        long remaining = end - globalManager.serverTime;
        return remaining > 0 ? (int)remaining : 0;
    }

    /// <summary>
    /// {hours, minutes, seconds}
    /// </summary>
    public int[] ConvertSecToDate(int seconds)
    {
        return new int[] { seconds / 3600, seconds % 3600 / 60, seconds % 60 };
    }

    /// <summary>
    /// Starts a new wait from now. While the server time is unknown (-1) the start stays unset,
    /// and RequestsController sets it from the first known server time.
    /// </summary>
    public void SetWaitingTimeLocal()
    {
        globalManager.SetWaitingRewardsTime(globalManager.serverTime);
    }
}
