// Stand-in for NGUI's UISprite, UIAtlas and UISpriteData (NGUI toolkit, not available here): the
// sprite keeps its name; the atlas art is missing, so GetSprite gives blank sprite data for any name.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] protected string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	/// <summary>Nothing to size: the art is missing.</summary>
	public void MakePixelPerfect () { }
}

public class UIAtlas : MonoBehaviour
{
	Dictionary<string, UISpriteData> mSprites = new Dictionary<string, UISpriteData>();

	/// <summary>Blank data, the same object each time for a name.</summary>
	public UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;

		UISpriteData sprite;
		if (!mSprites.TryGetValue(name, out sprite))
		{
			sprite = new UISpriteData();
			mSprites[name] = sprite;
		}
		return sprite;
	}
}

[System.Serializable]
public class UISpriteData
{
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;

	public int paddingLeft = 0;
	public int paddingRight = 0;
	public int paddingTop = 0;
	public int paddingBottom = 0;
}
