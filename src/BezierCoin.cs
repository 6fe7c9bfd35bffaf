/*
 * Holds inspector settings only: a coin prefab and two spacing values.
 */
using UnityEngine;

public class BezierCoin : MonoBehaviour
{
	public GameObject coinPrefab;

	public float distanceToNextCoin;

	public float splineOffsetFactor;
}
