/// <summary>
/// The three game characters, one enum value for each.
/// </summary>
public enum GameCharacter
{
	Emily,
	Lawrence,
	Ulula
}
