/*
 * Plain data record for a map-maker item: name, layer index, position, base position and size.
 */
namespace MiroLor.JalreRa.MapMaker
{
	using UnityEngine;

	public class MapMakerVO
	{
		public  string    name;
		public  int       layer;

		public  Vector2   position   = Vector2.zero;
		public  Vector2   basePosition = Vector2.zero;
		public  Vector2   size       = Vector2.one;
	}
}
