// Stand-in for NGUI's UILabel (NGUI toolkit, not available here): keeps its text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}
}
