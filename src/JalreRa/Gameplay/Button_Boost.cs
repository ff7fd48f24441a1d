/*
 * Wraps a UI button so that a click passes this component's boost value to the onClickButtonUse
 * handler; with no handler assigned, a click does nothing.
 */
#region

using System;
using UnityEngine;

#endregion

namespace MiroLor.JalreRa.Gameplay
{
	public class Button_Boost : MonoBehaviour
	{
		public UIButton buttonUse;

		public Enum_Boosts boost;
		public Action<Enum_Boosts> onClickButtonUse;

		public UITweener tweener;

		private void Awake()
		{
			if (buttonUse)
			{
				buttonUse.onClick.Clear();
				buttonUse.onClick.Add(new EventDelegate(this, "OnClickButtonUse"));
			}
		}

		private void OnClickButtonUse()
		{
			if (onClickButtonUse != null)
			{
				onClickButtonUse(boost);
			}
		}
	}
}
