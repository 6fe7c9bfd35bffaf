/*
 * Serializable reward entry that pairs an item object with a value, an isRandom flag and
 * distanceRequired.
 */
using UnityEngine;

namespace Torroto
{
	[System.Serializable]
	public class Reward 
	{
		public GameObject item;
		public int value;
		public bool isRandom;
		public int distanceRequired;
	}
}
