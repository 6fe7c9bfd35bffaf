/*
 * When a gacha finishes for a named country, draws that country's configured number of rewards at
 * random from its pool and shows them in a newly created gacha canvas. It then disables gacha time
 * on the time-bonus controller. The per-country pools and counts are set in the inspector.
 */
using UnityEngine;

using Torroto;

public class GachaRewardController : MonoBehaviour
{
    [System.Serializable]
    public class RewardsCountry
    {
        public string countryName;
        public Reward[] rewards;
        public int rewardsCount;
    }

    public RewardsCountry[] countryRewards;
    public GameObject gachaPrefab;

    private void Awake()
    {

    }

    /// <summary>
    /// Every entry whose name matches gets its own draw and canvas, so duplicate country names give
    /// several canvases. DisableGachaTime runs even when no entry matches.
    /// </summary>
    public void OnGachaFinished(string country)
    {
        foreach (RewardsCountry rc in countryRewards)
        {
            if (country.Equals(rc.countryName))
            {
                Reward[] newRewards = new Reward[rc.rewardsCount];

                // Draws are independent, so the same reward can appear more than once in one
                // result.
                for (int i = 0; i < rc.rewardsCount; i++)
                {
                    newRewards[i] = GetRandomReward(rc.rewards);
                }

                ShowGacha(newRewards);
            }
        }
        TimeBonusController.instance.DisableGachaTime();
    }

    private Reward GetRandomReward(Reward[] rewards)
    {
        // The int overload of Random.Range excludes the maximum, so a pool of 5 gives indices 0 to
        // 4. An empty pool makes the index lookup throw.
        return rewards[Random.Range(0, rewards.Length)];
    }

    private void ShowGacha(Reward[] rewards)
    {
        GameObject gachaCanvas = Instantiate(gachaPrefab);
        gachaCanvas.GetComponent<GachaCanvasController>().DisplayAndSaveRewards(rewards, -1);
    }

    private void OnDisable()
    {
        TimeBonusController.instance.OnGachaFinished -= OnGachaFinished;
    }

    /// <summary>
    /// Returns the configured pool of the first matching entry, not a random draw, and returns null
    /// when no name matches.
    /// </summary>
    public Reward[] GetRewardsForCountry(string countryName)
    {
        foreach(RewardsCountry rc in countryRewards)
        {
            if (rc.countryName.Equals(countryName))
            {
                return rc.rewards;
            }
        }

        return null;
    }
}
