/*
 * Serializable setup for one challenge: its scene root, start spline, reward pool and number of
 * random rewards.
 */
using UnityEngine;

[System.Serializable]
public class LevelChallenge 
{
    public GameObject challengeParent;
    public BezierPath challengeStartSpline;
    public Torroto.Reward[] rewardsAvailable;
    public int randomRewardsCount;
}
