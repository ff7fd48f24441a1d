/*
 * Holds the header, message and counter labels of a countdown panel view.
 */
using UnityEngine;
using MiroLor.JalreRa;

namespace MiroLor.BlitzFramework
{
	public class ViewPanel_FinalCountdown : View_Panel<ViewPanel_FinalCountdown>
	{
		public UILabel header;
		public UILabel message;

		public UILabel counter;
	}
}
