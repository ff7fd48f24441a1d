// Stand-in for NGUI's UIEventListener (NGUI toolkit, not available here). Get(go) returns the
// object's listener, adding one. It takes the NGUI messages that the host sends to its object with
// SendMessage: OnClick(), OnDoubleClick(), OnPress(bool), and calls its delegates with its gameObject.
// Nothing here drags or types, so the drag and key delegates are kept but never called.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);
	public delegate void VectorDelegate (GameObject go, Vector2 delta);
	public delegate void KeyCodeDelegate (GameObject go, KeyCode key);

	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragOver;
	public VoidDelegate onDragOut;
	public VoidDelegate onDragEnd;
	public KeyCodeDelegate onKey;

	void OnClick () { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick () { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnPress (bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	static public UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
