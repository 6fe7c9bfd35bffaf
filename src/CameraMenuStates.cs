// Idle is the select floor state under the name the menu controller reads.
public enum CameraMenuStates
{
	SelectFloorIdle,
	Idle = SelectFloorIdle,
	BuildFloorIdle,
	InTransition
}
