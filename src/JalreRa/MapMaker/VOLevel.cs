/*
 * Defines the map-maker level records: a base with name, layer, position, size and scale, and the
 * building, decor and node kinds built on it. A node links to other nodes by ID through edgeList
 * and may carry one building. Parse fills a node from the JSON shape that Model_Level.ToJSON
 * writes.
 */
namespace MiroLor.JalreRa.MapMaker
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	public class VOLevel
	{
		public string name;
		public int layer;

		public Vector2 position = Vector2.zero;
		public Vector2 size     = Vector2.one;
		public Vector2 scale    = Vector2.one;

		public Vector2 screenPosition
		{
			// Offsets the position by (512, 384) and flips y. For example, position (100, 50) with
			// scale (2, 2) gives (712, 284).
			get { return new Vector2( 512f + position.x * scale.x, 384f - position.y * scale.y ); }
		}
	}

	public class VOLevel_Building : VOLevel
	{
		/// <summary>
		/// Stays -1 until set; Parse sets it to the owning node's ID.
		/// </summary>
		public int   nodeID = -1;
		public int   playerID;
		public Type  type;
		public int   level = 1;
		public int   population;

		public enum Type
		{
			Town,
			Fort,
			Stable,
			Forge,
			Cannon,
			Outpost,

			Count
		}
	}

	public class VOLevel_Decor : VOLevel
	{
	}

	public class VOLevel_Node : VOLevel
	{
		public int ID;
		public bool safe;
		public bool hidden;
		public VOLevel_Building building;

		public List< int > edgeList = new List< int >();

		public void Parse( JSONObject obj )
		{
			ID = ( int )obj["ID"].n;
			layer = ( int )obj["Layer"].n;
			safe = obj["Safe"].b;
			hidden = obj["Hidden"].b;

			position = new Vector2( obj[ "Position" ][ 0 ].n, obj[ "Position" ][ 1 ].n );
			size = new Vector2( obj[ "Size" ][ 0 ].n, obj[ "Size" ][ 1 ].n );


			JSONObject edges = obj["Edges"];
			// Edges are appended, so parsing into the same node twice duplicates them.
			for( int i = 0; i < ( edges ).list.Count; i++ )
			{
				edgeList.Add( ( int )edges[ i ].n );
			}

			JSONObject buildingFields = obj["Building"];
			// Only when a Building field is present does the node get a building. That building
			// copies the node's ID, layer and position, but not its size or scale.
			if( buildingFields )
			{
				building = new VOLevel_Building();
				building.nodeID = ID;
				building.layer = layer;
				building.position = position;
				building.playerID = ( int )buildingFields[ 0 ].n;
				building.type = ShadowTools.ToEnum< VOLevel_Building.Type >( buildingFields[ 1 ].str, VOLevel_Building.Type.Town );
				building.level = ( int )buildingFields[ 2 ].n;
				building.population = (int)buildingFields[ 3 ].n;
			}
		}
	}
}
