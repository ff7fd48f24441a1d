/*
 * Draws the level's decor sprites into one mesh rebuilt on every Update, skipping particle decors
 * and those without a sprite. The mesh carries two UV sets. uv places each quad within a
 * 1536-by-768 area centred on the origin, for a screen-wide mask. uv2 holds the quad's sprite rect
 * in a 2048-pixel atlas. The maskTextureScale setter stores a factor that multiplies x before both
 * the vertices and the mask UVs are computed.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class GameLayer_ObjectsOverlay: GameLayer
	{
		/// <summary>
		/// Only the x component is read; Vector2.one leaves positions unchanged, while an x of -1
		/// mirrors every quad across x = 0.
		/// </summary>
		private Vector2 _flip = Vector2.one;
		
		public string maskTexture
		{
			set 
			{
				if (_meshRenderer)
				{
					Texture2D texture = Resources.Load<Texture2D>("Textures/LevelMask_" + value);
					if (texture) 
					{
					}
				}
			}
		}
		
		public Vector2 maskTextureScale
		{
			set
			{
				_flip = value;
			}
		}
		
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
			if (Gameplay.Level.listOfDecors == null) return;
			
			int decorCount = Gameplay.Level.listOfDecors.Count;
			if (decorCount == 0) { return; }

			// Lists are used because skipped decors add no quad, so the final size isn't known in
			// advance.
			var vertices          = new System.Collections.Generic.List<Vector3>();
			var uvs               = new System.Collections.Generic.List<Vector2>();
            var uvs_SpriteInfo    = new System.Collections.Generic.List<Vector2>();
            var colors            = new System.Collections.Generic.List<Color32>();
			var tris              = new System.Collections.Generic.List<int>();
			
			for (int i = 0; i < decorCount; ++i)
			{
				LevelVO_Decor decor = Gameplay.Level.listOfDecors[i];
				
				if (decor.sprite == null || decor.isParticle) continue;
				
				
				float w2 = decor.sprite.width  / 2;
				float h2 = decor.sprite.height / 2;
				
				float x = decor.position.x - (decor.sprite.paddingRight - decor.sprite.paddingLeft) / 2;
				float y = decor.position.y - (decor.sprite.paddingTop   - decor.sprite.paddingBottom) / 2;
				
				// With a negative _flip.x, x1 ends up right of x2, which reverses the winding of
				// the quad's triangles.
				float x1 = (x - w2) * _flip.x;
				float x2 = (x + w2) * _flip.x;
				float y1 = y - h2;
				float y2 = y + h2;
				
				float z = decor.position.y / 7.68f;
				
				vertices.Add(new Vector3(x1, y1, z));
				vertices.Add(new Vector3(x1, y2, z));
				vertices.Add(new Vector3(x2, y2, z));
				vertices.Add(new Vector3(x2, y1, z));
				
				colors.Add(decor.color);
				colors.Add(decor.color);
				colors.Add(decor.color);
				colors.Add(decor.color);
				
				// Maps the centred 1536-by-768 area onto 0 to 1: x -768 gives u 0, x 768 gives u
				// 1, y 384 gives v 1 and y -384 gives v 0.
				float u1 = 0.5f + x1 / 1536.0f;
				float u2 = 0.5f + x2 / 1536.0f;
				float v1 = 0.5f + y1 / 768.0f;
				float v2 = 0.5f + y2 / 768.0f;
				
				uvs.Add(new Vector2(u1, v1));
				uvs.Add(new Vector2(u1, v2));
				uvs.Add(new Vector2(u2, v2));
				uvs.Add(new Vector2(u2, v1));

                // Same atlas mapping as the sprite UVs, stored in uv2 so both coordinate sets
                // reach the material.
                Rect uv = new Rect(decor.sprite.x / 2048.0f, decor.sprite.y / 2048.0f, decor.sprite.width / 2048.0f, decor.sprite.height / 2048.0f);
                uvs_SpriteInfo.Add(new Vector2(uv.xMin, 1.0f - uv.yMax));
                uvs_SpriteInfo.Add(new Vector2(uv.xMin, 1.0f - uv.yMin));
                uvs_SpriteInfo.Add(new Vector2(uv.xMax, 1.0f - uv.yMin));
                uvs_SpriteInfo.Add(new Vector2(uv.xMax, 1.0f - uv.yMax));

                // Indices count the quads added, not the source index i, as skipped decors add none.
                int q = vertices.Count - 4;
                tris.Add(q + 0);
				tris.Add(q + 1);
				tris.Add(q + 2);
				tris.Add(q);
				tris.Add(q + 2);
				tris.Add(q + 3);
			}
			
			// Each kept decor adds four entries to every vertex list, so all vertex attributes
			// stay the same length.
			mesh.vertices  = vertices.ToArray();
			mesh.colors32  = colors.ToArray();
			mesh.uv        = uvs.ToArray();
			mesh.uv2       = uvs_SpriteInfo.ToArray();
			mesh.triangles = tris.ToArray();
		}
		
		protected void Update()
		{
			UpdateMesh();
		}
	}
}
