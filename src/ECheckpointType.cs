/// <summary>
/// Checkpoint kinds; Chapter is the only one declared so far.
/// </summary>
public enum ECheckpointType
{
	Chapter
}
