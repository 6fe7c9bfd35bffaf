/// <summary>
/// Hazard kind of an EnvironmentDamageble; Fire deals Fire collisions, Water deals Water
/// collisions.
/// </summary>
public enum EnvironmentDamagebleType
{
	Fire,
	Water
}
