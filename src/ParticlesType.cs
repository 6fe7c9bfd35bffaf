/// <summary>
/// Particle effect kinds: fire, smoke, hit, water and wet.
/// </summary>
public enum ParticlesType
{
	Fire,
	Smoke,
	Hit,
	Water,
	Wet
}
