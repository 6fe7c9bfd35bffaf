/// <summary>
/// Slot groups of a glider: four wing corners, stabilizers, boosters, or None.
/// </summary>
public enum GliderSlotGroup
{
	None,
	FrontLeftWings,
	FrontRightWings,
	BackLeftWings,
	BackRightWings,
	BackStabilizers,
	Boosters
}
