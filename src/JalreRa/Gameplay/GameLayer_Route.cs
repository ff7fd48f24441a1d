/*
 * Builds one textured strip per edge between level route nodes and rebuilds the mesh on every
 * Update. Init deactivates the layer's game object, so the route stays hidden until it is
 * activated again.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class GameLayer_Route: GameLayer
	{
		public override void Init()
		{
			base.Init();
			// Unity doesn't call Update on an inactive object, so no mesh is built while the layer
			// is hidden.
			NGUITools.SetActive(gameObject, false);
		}
		
		public override void  Free()
		{
			base.Free();
		}
		
		private void UpdateMesh()
		{
			mesh.Clear();
			
			int nodeCount = Gameplay.Level.listOfNodes.Count;
			if (nodeCount == 0) { Debug.LogWarning("View_GameLayerRoute::InitMesh node list is empty"); return; }
			
			var vertices = new System.Collections.Generic.List<Vector3>();
			var uvs      = new System.Collections.Generic.List<Vector2>();
			var colors   = new System.Collections.Generic.List<Color32>();
			var indices  = new System.Collections.Generic.List<int>();
			
			// An alpha of 192 out of 255 draws the route at about three-quarters opacity.
			Color32 c = new Color32(255, 255, 255, 192);
			int part = 0;
			for (int i = 0; i < nodeCount; ++i)
			{
				LevelVO_Node node = Gameplay.Level.listOfNodes[i];
			
				for (int j = 0; j < node.edgeList.Count; ++j)
				{
					int index = node.edgeList[j];
					// Draws an edge only from the node whose ID is lower than the target index. An
					// edge listed under both of its nodes therefore yields one strip, and edges to
					// itself are skipped.
					if (index <= node.ID) continue;
				
					var start = node.position;
					var end   = Gameplay.Level.listOfNodes[index].position;
					
					// The width comes from the start node's size.x and the height from the end
					// node's size.y.
					float width = node.size.x;
					float height = Gameplay.Level.listOfNodes[index].size.y;
					
					Vector2[] points = ShadowMath.GetQuadPoints2D(start, end, width, height);
					// The first two points take the start node's depth and the last two take the
					// end node's, using the same y / 7.68 rule as the other layers.
					vertices.Add(new Vector3(points[0].x, points[0].y, start.y / 7.68f));
					vertices.Add(new Vector3(points[1].x, points[1].y, start.y / 7.68f));
					vertices.Add(new Vector3(points[2].x, points[2].y, end.y   / 7.68f));
					vertices.Add(new Vector3(points[3].x, points[3].y, end.y   / 7.68f));
				
					// U runs one unit per 64 units of length: a 192-unit edge gives u from 0 to 3,
					// and v runs from 1 at the first corner to 0.
					float length = (end - start).magnitude / 64.0f;
					Rect uv = new Rect(0.0f, 0.0f, length, 1.0f);
					uvs.Add(new Vector2(uv.xMin, 1.0f - uv.yMax));
					uvs.Add(new Vector2(uv.xMin, 1.0f - uv.yMin));
					uvs.Add(new Vector2(uv.xMax, 1.0f - uv.yMin));
					uvs.Add(new Vector2(uv.xMax, 1.0f - uv.yMax));
			
					colors.Add(c);
					colors.Add(c);
					colors.Add(c);
					colors.Add(c);
				
					// part counts the quads emitted so far rather than the node or edge index,
					// because skipped edges add no vertices.
					indices.Add(part * 4);
					indices.Add(part * 4 + 1);
					indices.Add(part * 4 + 2);
					indices.Add(part * 4);
					indices.Add(part * 4 + 2);
					indices.Add(part * 4 + 3);

					part++;
				}
			}
			
			mesh.vertices  = vertices.ToArray();
			mesh.uv        = uvs.ToArray();
			mesh.colors32  = colors.ToArray();
			mesh.triangles = indices.ToArray();
			mesh.RecalculateBounds();
		}
		
		protected void Update()
		{
			UpdateMesh();
		}
	}
}
