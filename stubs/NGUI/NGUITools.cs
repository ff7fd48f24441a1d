// Stand-in for NGUI's NGUITools (NGUI toolkit, not available here): AddChild copies a prefab under a
// parent through UnityEngine.Object.Instantiate; the activation, search, sound and destroy helpers
// the game calls.
using UnityEngine;

static public class NGUITools
{
	/// <summary>Instantiates the prefab and parents the copy, keeping the prefab's local transform values; the layer is the parent's.</summary>
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		if (parent == null) return Object.Instantiate(prefab);

		GameObject go = Object.Instantiate(prefab, parent.transform);
		go.layer = parent.layer;
		return go;
	}

	static public void Destroy (Object obj)
	{
		if (obj) Object.Destroy(obj);
	}

	static public void SetActive (GameObject go, bool state)
	{
		if (go) go.SetActive(state);
	}

	static public void SetActiveSelf (GameObject go, bool state)
	{
		if (go.activeSelf != state) go.SetActive(state);
	}

	static public void SetActiveChildren (GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			SetActive(t.GetChild(i).gameObject, state);
	}

	/// <summary>The component on the object itself or on its nearest parent that has one.</summary>
	static public T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;

		T comp = go.GetComponent<T>();
		for (Transform t = go.transform.parent; comp == null && t != null; t = t.parent)
			comp = t.gameObject.GetComponent<T>();
		return comp;
	}

	/// <summary>Plays nothing (audio is plain here).</summary>
	static public AudioSource PlaySound (AudioClip clip)
	{
		return null;
	}
}
