/// <summary>
/// The six boost kinds, each set on one booster prefab.
/// </summary>
public enum BoostType
{
	SpeedBoost,
	MagnetBoost,
	WindBoost,
	FireBoost,
	ElectricBoost,
	WaterBoost
}
