/*
 * Map-maker building record; nodeID stays -1 until MapMakerVO_Node.Parse sets it.
 */
namespace MiroLor.JalreRa.MapMaker
{
	public class MapMakerVO_Building : MapMakerVO
	{
		public int nodeID = -1;

		public MapMakerVO_Building() { }
	}
}
