// Stand-in for the on-screen joystick of Unity's mobile standard assets. The touch device is not
// there: the host sets the stick's position and whether a finger is down.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 position;
	public bool bFingerDown;

	public bool IsFingerDown() { return bFingerDown; }
}
