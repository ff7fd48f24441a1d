/*
 * Base value object for things placed on a level, holding position, size, draw layer and depth,
 * sprite and tint, with empty virtual hooks for sync and save that subclasses can override.
 */
using UnityEngine;


namespace MiroLor.JalreRa.Gameplay
{
	public class VOLevel
	{
		protected Model_Level _level;

		public Vector2 position			= Vector2.zero;

		public Vector2 size				= Vector2.one;

		public int     layer			= 0;
		public int	   depth			= 0;

		public UISpriteData sprite 		= null;
		public Color32	    color		= new Color32(255, 255, 255, 255);

		public VOLevel() { }

		static public int maxDepth		= 800;

		public   virtual	 void		Update			() 
		{
			// Depth falls as y grows: y 100 gives 300, y -500 gives 900 clamped to 799, and y 500
			// gives -100 clamped to 0.
			depth = Mathf.Clamp(400 - (int)position.y, 0, maxDepth - 1);
		}
		
		public   virtual	 void		SyncUpdate		() { }
		
		public   virtual	 void		ReadSave		() { }
		public   virtual	 void		WriteSave		() { }
		public   virtual	 void		ClearSave		() { }
	}
}
