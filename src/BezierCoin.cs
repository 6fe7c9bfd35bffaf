/*
 * Holds inspector settings only: a coin prefab and two spacing values.
 */
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using Pathfinding;

public class BezierCoin : MonoBehaviour
{
	public GameObject coinPrefab;

	public float distanceToNextCoin;

	public float splineOffsetFactor;
}
