/*
 * Runs two wall-clock timers: energy gains one point every minutesForNextEnergyPoint minutes, and
 * a reward unlocks minutesForGachaReward minutes after a saved start time. On creation and
 * whenever the app regains focus, time since the saved last-played moment becomes pending points,
 * which OnDisposeAccumulatedEnergy saves while moving that moment forward. Update then counts
 * further points live and raises countdown events with a time string and a 0–1 progress value.
 * CheckWorkingState pauses refilling at the energy cap.
 */
using System;
using UnityEngine;

public class TimeBonusController : MonoBehaviour 
{
	public delegate void OnAccumulatedEnergyValueChangedDelegate();
	public delegate void OnRequiredTimeForNextEnergyPointChangedDelegate(string timeLeft, float progress);
	public delegate void OnRequiredTimeForGachaChangedDelegate(string timeLeft, float progress);
	public delegate void OnGachaFinishedDelegate(string country);

	/// <summary>
	/// Builds a persistent GameObject on first access, and Init runs only through this path.
	/// </summary>
	public static TimeBonusController instance                                                    { get { if (_instance == null) { _instance = new GameObject("TimeBonusController").AddComponent<TimeBonusController>(); _instance.Init(); } return _instance; } }

	public event OnAccumulatedEnergyValueChangedDelegate OnAccumulatedEnergyValueChanged;
	public event OnRequiredTimeForNextEnergyPointChangedDelegate OnRequiredTimeForNextEnergyPointChanged;
	public event OnRequiredTimeForGachaChangedDelegate OnRequiredTimeForGachaChanged;
	public event OnGachaFinishedDelegate OnGachaFinished;

	private static TimeBonusController _instance;

    private static int minutesForNextEnergyPoint = 5;
	private static int minutesForGachaReward = 120;

	/// <summary>
	/// Points earned but not yet written to the save; set back to zero after each flush.
	/// </summary>
	private long accumulatedEnergy;
	private DateTime lastAccumulatedEnergyTime;
	private bool isWorkingEnergyTime = true;
	/// <summary>
	/// The last whole elapsed second that was reported, so the countdown event fires at most once
	/// per second.
	/// </summary>
	private int currentSecondsSinceLastEnergyPoint;

	private bool isWorkingGachaTime;
	private bool gachaFinished;

	private void Init()
	{
		DontDestroyOnLoad(_instance.gameObject);
		CalculateInitTimeOffset();

		if (SaveGameController.instance.GetGachaRewardEnable())
			isWorkingGachaTime = true;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus) 
		{
			CalculateInitTimeOffset();
			OnDisposeAccumulatedEnergy();
		}
	}

	private void CalculateInitTimeOffset()
	{
		// Example: 12.5 minutes away gives 2.5, so 2 points. The 0.5 remainder becomes 2.5
		// minutes, which puts lastAccumulatedEnergyTime 2 min 30 s in the past so partial progress
		// carries over. A clock earlier than the saved time yields 0 points and a zero remainder.
		TimeSpan deltaOffset = DateTime.Now - SaveGameController.instance.GetLastPlayedDateTime();
        float accumulatedEnergyFloat = (float)deltaOffset.TotalMinutes / (float)minutesForNextEnergyPoint;
        accumulatedEnergy = Mathf.Max(0, Mathf.FloorToInt(accumulatedEnergyFloat));
        float deltaMins = Mathf.Max((accumulatedEnergyFloat - (float)accumulatedEnergy) * minutesForNextEnergyPoint, 0f);
        lastAccumulatedEnergyTime = DateTime.Now.Subtract(new TimeSpan(0, Mathf.FloorToInt(deltaMins), Mathf.FloorToInt((deltaMins - Mathf.FloorToInt(deltaMins))* 60f)));
	}

	private void Update()
	{
		if (isWorkingEnergyTime)
		{
			TimeSpan deltaOffset = DateTime.Now - lastAccumulatedEnergyTime;
            // Compares the minutes part of the elapsed span. When it reaches the interval, one
            // point is added, the interval restarts at now and the point is saved at once.
            if (deltaOffset.Minutes >= minutesForNextEnergyPoint)
			{
				accumulatedEnergy++;
				lastAccumulatedEnergyTime = DateTime.Now;
				OnDisposeAccumulatedEnergy();

				if (OnRequiredTimeForNextEnergyPointChanged != null)
					OnRequiredTimeForNextEnergyPointChanged(minutesForNextEnergyPoint + ":00", 0f);
			}
			else if (Mathf.FloorToInt((float)deltaOffset.TotalSeconds) != currentSecondsSinceLastEnergyPoint)
			{
				// Example: 75 s elapsed leaves 225 s, shown as "3:45", with progress 75/300 =
				// 0.25.
				currentSecondsSinceLastEnergyPoint = Mathf.FloorToInt((float)deltaOffset.TotalSeconds);
                int secsLeft = minutesForNextEnergyPoint * 60 - currentSecondsSinceLastEnergyPoint;

				if (OnRequiredTimeForNextEnergyPointChanged != null)
					OnRequiredTimeForNextEnergyPointChanged(Mathf.FloorToInt(secsLeft / 60f) + ":" + (secsLeft % 60).ToString("00"), (float)deltaOffset.TotalSeconds / (minutesForNextEnergyPoint * 60f));
			}
		}

		if (isWorkingGachaTime)
		{
			TimeSpan deltaOffset = DateTime.Now - SaveGameController.instance.GetGachaStartedTime();
            if (deltaOffset.TotalMinutes >= minutesForGachaReward)
			{
				// Nothing here clears isWorkingGachaTime, so OnGachaFinished is raised again every
				// frame until DisableGachaTime is called.
				gachaFinished = true;

				if (OnGachaFinished != null)
					OnGachaFinished(SaveGameController.instance.GetGachaRewardCountry());
			}
			else
			{
                // Example: 5400 s left formats as "01:30:00", with progress 1800/7200 = 0.25.
                double secsLeft = minutesForGachaReward * 60 - deltaOffset.TotalSeconds;
				float progress = (float)(deltaOffset.TotalSeconds / (minutesForGachaReward * 60f));

				if (OnRequiredTimeForGachaChanged != null)
					OnRequiredTimeForGachaChanged(Mathf.FloorToInt((float)(secsLeft / 3600f)).ToString("00") + ":" + Mathf.FloorToInt((float)((secsLeft / 60f) % 60f)).ToString("00") + ":" + ((int)(secsLeft % 60)).ToString("00"), progress);
			}
		}
	}

	private void CheckGachaReward()
	{

	}

	public void OnDisposeAccumulatedEnergy()
	{
		// Saving the start of the unfinished interval instead of the current time lets the next
		// CalculateInitTimeOffset count only time not yet turned into points.
		SaveGameController.instance.SetLastPlayedDateTime(lastAccumulatedEnergyTime);

		if (accumulatedEnergy > 0)
		{
			SaveGameController.instance.AddAccumulatedEnergyValue(accumulatedEnergy);

			if (OnAccumulatedEnergyValueChanged != null)
				OnAccumulatedEnergyValueChanged();

			accumulatedEnergy = 0;
		}
	}

	public DateTime GetLastAcumulatedEnergyTime()
	{
		return lastAccumulatedEnergyTime;
	}

	public void CheckWorkingState()
	{
		// At or above max energy the timer stops. When it restarts, the interval begins at now, so
		// time spent at the cap never becomes points.
		if (SaveGameController.instance.GetEnergyValue() >= SaveGameController.instance.GetMaxEnergyValue())
			isWorkingEnergyTime = false;
		else if (!isWorkingEnergyTime)
        {
			isWorkingEnergyTime = true;
			lastAccumulatedEnergyTime = DateTime.Now;
		}
	}

	public void EnableGachaTime()
	{
		isWorkingGachaTime = true;
	}

	public void DisableGachaTime()
	{
		isWorkingGachaTime = false;
		// Stops the countdown and clears the saved reward flag, so Init will not restart it on a
		// later launch.
		SaveGameController.instance.SetGachaRewardEnable(false, null);
	}
}
