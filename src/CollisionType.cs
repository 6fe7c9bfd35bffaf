/// <summary>
/// Collision kinds passed with damage; fire and water hazards send Fire or Water.
/// </summary>
public enum CollisionType
{
	Simple,
	Hit,
	Fire,
	Water
}
