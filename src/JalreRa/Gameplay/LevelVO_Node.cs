/*
 * Turns one JSON node record into a map node of a level. Parse reads the node's ID, layer, flags,
 * position, size and edge IDs, creates the building standing on the node if the record has one,
 * then fills formations with one list of offsets per formation type. Parse needs the level given
 * to the constructor, because it mirrors the position by the level's mission flags. The distance,
 * visited, prevNode and building fields are not serialized, and distance starts at infinity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class LevelVO_Node : VOLevel
	{
		/// <summary>
		/// Used as an index into formations. Parse builds one list for each value below Count, so
		/// Count must stay last and the values must stay contiguous.
		/// </summary>
		public enum FormationSet
		{
			GoEven = 0,
			GoOdd = 1,
			OutEven = 2,
			OutOdd = 3,
			InEven = 4,
			InOdd = 5,
			RoundEven = 6,
			RoundOdd = 7,
			Count = 8,
		}

		public List<List<Vector2>> formations;
		/// <summary>
		/// Neighbor IDs read from "Edges". Parse leaves the length and angle lists empty.
		/// </summary>
		public List<int> edgeList = new List<int>();
		public List<float> edgeLengthList = new List<float>();
		public List<float> edgeAngleList = new List<float>();

		public int ID;

		public bool safe;
		public bool hidden;

		[NonSerialized]
		public float distance = Mathf.Infinity;
		[NonSerialized]
		public bool visited = false;
		[NonSerialized]
		public LevelVO_Node prevNode = null;

		[NonSerialized]
		public LevelVO_Building building;

		public LevelVO_Node(Model_Level level)
		{
			_level = level;
		}

		public void Parse(JSONObject obj)
		{
			ID = (int)obj["ID"].f;
			layer = (int)obj["Layer"].f;
			safe = obj["Safe"].b;
			hidden = obj["Hidden"].b;
			// flipH negates x. flipV negates y and subtracts 16, and otherwise 48 is added. For y
			// = 100 this gives 148 unflipped and -116 flipped.
			position = new Vector2(_level.mission.flipH ? -obj["Position"][0].f : obj["Position"][0].f, _level.mission.flipV ? -obj["Position"][1].f - 16 : obj["Position"][1].f + 48);
			size = new Vector2(obj["Size"][0].f, obj["Size"][1].f);
			JSONObject edges = obj["Edges"];
			for(int i = 0; i < edges.list.Count; i++)
			{
				edgeList.Add((int)edges[i].f);
			}
			JSONObject buildingData = obj["Building"];
			// Nodes without "Building" keep building null. The building copies the node's ID,
			// layer and position. The array order is owner, type name (Town if it can't be read),
			// level and population.
			if (buildingData != null)
			{
				building = new LevelVO_Building(_level);
				building.nodeID = ID;
				building.layer = layer;
				building.position = position;
				building.playerID = (int)buildingData[0].f;
				building.type = ShadowTools.ToEnum<LevelVO_Building.Type>(buildingData[1].str, LevelVO_Building.Type.Town);
				building.level = (int)buildingData[2].f;
				building.currentPopulation = (int)buildingData[3].f;
				building.UpdateSpriteset();
			}

			formations = new List<List<Vector2>>();
			for(int i = 0; i < (int)FormationSet.Count; i++)
			{
				// The width is twice size.x. With size.x = 10, InEven's first offset is (-10, 10).
				formations.Add(GetFormation((FormationSet)i, size.x * 2));
			}
		}

		/// <summary>
		/// Height equals width. Even types give four offsets and Odd types five. Out types use the
		/// fixed (24, 8) for each offset, and Round matches Go. Count falls through every case and
		/// returns an empty list.
		/// </summary>
		private List<Vector2> GetFormation(FormationSet type, float width)
		{
			List<Vector2> r = new List<Vector2>();
			float height = width;

			switch(type)
			{
				case FormationSet.InEven:
					r.Add(new Vector2(-0.5f * width, 0.5f * height));
					r.Add(new Vector2(0.5f * width, 0.5f * height));
					r.Add(new Vector2(-0.5f * width, 0f));
					r.Add(new Vector2(0.5f * width, 0f));
					break;
				case FormationSet.InOdd:
					r.Add(new Vector2(0f * width, 0f));
					r.Add(new Vector2(-0.5f * width, 0.5f * height));
					r.Add(new Vector2(0.5f * width, 0.5f * height));
					r.Add(new Vector2(-0.5f * width, 0f));
					r.Add(new Vector2(0.5f * width, 0f));
					break;
				case FormationSet.GoEven:
					r.Add(new Vector2(-0.5f * width, 0.5f * height));
					r.Add(new Vector2(0.5f * width, 0.5f * height));
					r.Add(new Vector2(-1f * width, -0.5f * height));
					r.Add(new Vector2(1f * width, -0.5f * height));
					break;
				case FormationSet.GoOdd:
					r.Add(new Vector2(0f * width, -0.5f * height));
					r.Add(new Vector2(-0.5f * width, 0.5f * height));
					r.Add(new Vector2(0.5f * width, 0.5f * height));
					r.Add(new Vector2(-1f * width, -0.5f * height));
					r.Add(new Vector2(1f * width, -0.5f * height));
					break;
				case FormationSet.OutEven:
					r.Add(new Vector2(24f, 8f));
					r.Add(new Vector2(24f, 8f));
					r.Add(new Vector2(24f, 8f));
					r.Add(new Vector2(24f, 8f));
					break;
				case FormationSet.OutOdd:
					r.Add(new Vector2(24f, 8f));
					r.Add(new Vector2(24f, 8f));
					r.Add(new Vector2(24f, 8f));
					r.Add(new Vector2(24f, 8f));
					r.Add(new Vector2(24f, 8f));
					break;
				case FormationSet.RoundEven:
					r.Add(new Vector2(-0.5f * width, 0.5f * height));
					r.Add(new Vector2(0.5f * width, 0.5f * height));
					r.Add(new Vector2(-1f * width, -0.5f * height));
					r.Add(new Vector2(1f * width, -0.5f * height));
					break;
				case FormationSet.RoundOdd:
					r.Add(new Vector2(0f * width, -0.5f * height));
					r.Add(new Vector2(-0.5f * width, 0.5f * height));
					r.Add(new Vector2(0.5f * width, 0.5f * height));
					r.Add(new Vector2(-1f * width, -0.5f * height));
					r.Add(new Vector2(1f * width, -0.5f * height));
					break;
			}

			return r;
		}
	}
}
