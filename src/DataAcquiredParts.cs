/*
 * Part code names acquired outside the menus (by GPS or QR code) and not yet taken over;
 * PullAcquiredParts hands them out once.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DataAcquiredParts
{
	public List<string> acquiredParts = new List<string>();

	public List<string> PullAcquiredParts()
	{
		List<string> pulled = new List<string>(acquiredParts);
		acquiredParts.Clear();
		return pulled;
	}
}
