// Stand-in for NGUI's UIScrollView, UIWrapContent and UICenterOnChild (NGUI toolkit, not available
// here): MoveRelative moves the view's transform; there are no content bounds, so drag amounts and
// wrapping move nothing. UICenterOnChild only holds its onCenter callback.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	/// <summary>The panel on the same object (NGUI requires one; added when missing).</summary>
	public UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			if (p == null) p = gameObject.AddComponent<UIPanel>();
			return p;
		}
	}

	public void MoveRelative (Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
	}

	public void SetDragAmount (float x, float y, bool updateScrollbars) { }
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	public void SortBasedOnScrollMovement () { }

	public void WrapContent () { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback (GameObject centeredObject);

	public OnCenterCallback onCenter;
}
