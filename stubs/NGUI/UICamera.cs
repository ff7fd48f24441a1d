// Stand-in for NGUI's UICamera (NGUI toolkit, not available here): the static event state the game
// reads. Nothing is raycast; the host sets these before sending a touch's messages.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>The camera of the current event (set by the host).</summary>
	static public Camera currentCamera = null;

	/// <summary>The current touch (its screen position); never null.</summary>
	static public MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>The current touch's id: -1 left mouse button, -2 right, -3 middle, 0 and up fingers.</summary>
	static public int currentTouchID = -100;
}
