// Stand-in for the touch-controls plug-in (not the real input device): the joystick's type and move events, and the rectTransform() extension.
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
	public enum JoystickType { Dynamic }

	public JoystickType joystickType;

	// The scene wires these to MainPanel.MoveStart / Move / MoveSpeed / MoveOver; the host invokes them.
	public UnityEvent onMoveStart = new UnityEvent();
	public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();
	public UnityEvent<Vector2> onMoveSpeed = new UnityEvent<Vector2>();
	public UnityEvent onMoveEnd = new UnityEvent();
}

public static class ComponentExtensions
{
	public static RectTransform rectTransform(this Component c)
	{
		return c.transform as RectTransform;
	}
}
