// Stand-in for NGUI's EventDelegate (NGUI toolkit, not available here): a method of a target
// behaviour named by string (found by reflection, private too, on the type and its bases); Execute
// runs one delegate or a whole list.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate (MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	MethodInfo FindMethod ()
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		for (Type type = mTarget.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(mMethodName, flags, null, Type.EmptyTypes, null);
			if (method != null) return method;
		}
		return null;
	}

	/// <summary>Calls the method. False when the target is gone or has no such method.</summary>
	public bool Execute ()
	{
		if (!mTarget || string.IsNullOrEmpty(mMethodName)) return false;

		if (mMethod == null) mMethod = FindMethod();

		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}

		try
		{
			mMethod.Invoke(mTarget, null);
		}
		catch (TargetInvocationException ex)
		{
			ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
		}
		return true;
	}

	/// <summary>Runs every delegate of the list in order (the list may change while it runs).</summary>
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;

		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];

			if (del != null)
			{
				del.Execute();

				if (i >= list.Count) break;
				if (list[i] != del) continue;
			}
			++i;
		}
	}
}
