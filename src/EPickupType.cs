/// <summary>
/// Pickup kinds: coin, scrap, health, six fuels, a secret and a blueprint.
/// </summary>
public enum EPickupType
{
	Coin,
	Scrap,
	Health,
	SpeedFuel,
	MagnetFuel,
	WindFuel,
	FireFuel,
	ElectricFuel,
	WaterFuel,
	Secret,
	Blueprint
}
