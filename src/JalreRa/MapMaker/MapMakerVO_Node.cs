/*
 * Map-maker graph node read from level JSON, holding its ID, flags, the IDs of its neighbours and
 * an optional building placed on it.
 */
using System.Collections.Generic;

namespace MiroLor.JalreRa.MapMaker
{
	public class MapMakerVO_Node : MapMakerVO
	{
		public int ID;
		public bool safe;
		public bool hidden;
		public MapMakerVO_Building building;
		public List<int> edgeList = new List<int>();

		public MapMakerVO_Node() { }

		public void Parse(JSONObject obj)
		{
			ID			= (int)obj["ID"].n;
			layer		= (int)obj["Layer"].n;
			safe		= obj["Safe"].b;
			hidden		= obj["Hidden"].b;
			position	= new UnityEngine.Vector2(obj["Position"][0].n, obj["Position"][1].n);
			size		= new UnityEngine.Vector2(obj["Size"][0].n, obj["Size"][1].n);

			// Edges are appended without clearing edgeList, so parsing into the same node twice
			// repeats them.
			JSONObject edges = obj["Edges"];
			for (int i = 0; i < edges.list.Count; i++)
			{
				edgeList.Add((int)edges[i].n);
			}

			JSONObject node_building = obj["Building"];
			// A building is created only when a Building entry is present. It copies the node's
			// position, and its base position has 38 added to y.
			if (node_building)
			{
				building			 = new MapMakerVO_Building();
				building.nodeID		 = ID;
				building.position	 = position;
				building.basePosition = new UnityEngine.Vector2(position.x, position.y + 38);
			}
		}
	}
}
