// Stand-in for JSONTemplates (part of the free Unity "JSON Object" library; not available here):
// the Vector2 template the game calls. As in the library, a zero component is left out.
using UnityEngine;

public static class JSONTemplates
{
	public static JSONObject FromVector2(Vector2 v)
	{
		JSONObject vdata = new JSONObject(JSONObject.Type.OBJECT);
		if (v.x != 0) vdata.AddField("x", v.x);
		if (v.y != 0) vdata.AddField("y", v.y);
		return vdata;
	}
}
