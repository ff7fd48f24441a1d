/*
 * Draws the level's sorted objects as sprite quads in one mesh, rebuilt on every Update. Only
 * objects that have a sprite and belong to this layer are drawn. Each quad is centred on the
 * object's position corrected by sprite padding, takes its depth from its y, its colour from the
 * object, and its UVs from the sprite's rect in a 2048-pixel atlas.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class GameLayer_Objects: GameLayer
	{
		public override void Init()
		{
			base.Init();
		}
		
		public override void  Free()
		{
			base.Free();
		}
		
		private void UpdateMesh()
		{
			mesh.Clear();
			// A null list leaves the mesh empty without a warning; an empty list logs one.
			if (Gameplay.Level.listOfSortedObjects == null) return;
			
			int objectCount = Gameplay.Level.listOfSortedObjects.Length;
			if (objectCount == 0) { Debug.LogWarning("GameLayer_Objects::InitMesh listOfSortedObjects is empty"); return; }
			
			// The arrays hold one slot per object, so slot i always matches list index i. Skipped
			// objects keep default zeros, which gives zero-area triangles on vertex 0.
			var vertices = new Vector3[objectCount * 4];
			var uvs      = new Vector2[objectCount * 4];
			var colors   = new Color32[objectCount * 4];
			
			var tris     = new int[objectCount * 6];
			
			
			for (int i = 0; i < objectCount; ++i)
			{
				VOLevel obj = Gameplay.Level.listOfSortedObjects[i];
				
				if (obj.sprite == null || obj.layer != layer) continue;
				
				float w2 = obj.sprite.width  / 2;
				float h2 = obj.sprite.height / 2;
				
				// Shifts the centre by half the padding difference; for example, paddingRight 10
				// and paddingLeft 4 move x left by 3.
				float x = obj.position.x - (obj.sprite.paddingRight - obj.sprite.paddingLeft) /  2;
				float y = obj.position.y - (obj.sprite.paddingTop   - obj.sprite.paddingBottom) / 2;
				// Depth follows y: y 384 gives z 50 and y -384 gives z -50.
				float z = obj.position.y / 7.68f;
				
				vertices[i * 4    ] = new Vector3(x - w2, y - h2, z);
				vertices[i * 4 + 1] = new Vector3(x - w2, y + h2, z);
				vertices[i * 4 + 2] = new Vector3(x + w2, y + h2, z);
				vertices[i * 4 + 3] = new Vector3(x + w2, y - h2, z);
				
				colors[i * 4    ] = obj.color;
				colors[i * 4 + 1] = obj.color;
				colors[i * 4 + 2] = obj.color;
				colors[i * 4 + 3] = obj.color;
				
				// Pixel coordinates divided by 2048 give atlas fractions, and v is flipped. For
				// example, sprite y 0 with height 256 gives yMin 0 and yMax 0.125, so the quad's v
				// runs from 0.875 at the bottom to 1 at the top.
				Rect uv = new Rect(obj.sprite.x / 2048.0f, obj.sprite.y / 2048.0f, obj.sprite.width / 2048.0f, obj.sprite.height / 2048.0f);
				uvs[i * 4    ] = new Vector2(uv.xMin, 1.0f - uv.yMax);
				uvs[i * 4 + 1] = new Vector2(uv.xMin, 1.0f - uv.yMin);
				uvs[i * 4 + 2] = new Vector2(uv.xMax, 1.0f - uv.yMin);
				uvs[i * 4 + 3] = new Vector2(uv.xMax, 1.0f - uv.yMax);
				
				tris[i * 6 + 0] = i * 4;
				tris[i * 6 + 1] = i * 4 + 1;
				tris[i * 6 + 2] = i * 4 + 2;

				tris[i * 6 + 3] = i * 4;
				tris[i * 6 + 4] = i * 4 + 2;
				tris[i * 6 + 5] = i * 4 + 3;
			}
			
			mesh.vertices  = vertices;
			mesh.colors32  = colors;
			mesh.uv        = uvs;
			mesh.triangles = tris;
		}
		
		protected void Update()
		{
			UpdateMesh();
		}
	}
}
