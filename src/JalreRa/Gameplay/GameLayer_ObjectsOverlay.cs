using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	/// <summary>
	/// Draws the decor sprites, with uv mapping the 1536 by 768 field and uv2 mapping the sprite in
	/// the atlas.
	/// </summary>
	public class GameLayer_ObjectsOverlay: GameLayer
	{
		private Vector2 _flip = Vector2.one;
		
		public string maskTexture
		{
			set 
			{
				if (_meshRenderer)
				{
					Texture2D Texture = Resources.Load<Texture2D>("Textures/LevelMask_" + value);
					if (Texture) 
					{
					}
				}
			}
		}
		
		public Vector2 maskTextureScale
		{
			set
			{
				// Only the x part is used, and it mirrors the quads horizontally.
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
			
			int vertCount = Gameplay.Level.listOfDecors.Count;
			if (vertCount == 0) { return; }

			var vertices          = new System.Collections.Generic.List<Vector3>();
			var uvs               = new System.Collections.Generic.List<Vector2>();
            var uvs_SpriteInfo    = new System.Collections.Generic.List<Vector2>();
            var colors            = new System.Collections.Generic.List<Color32>();
			var tris              = new System.Collections.Generic.List<int>();
			
			for (int i = 0; i < vertCount; ++i)
			{
				LevelVO_Decor obj = Gameplay.Level.listOfDecors[i];
				
				// Particle decors and decors without a sprite get no quad.
				if (obj.sprite == null || obj.isParticle) continue;
				
				
				float w2 = obj.sprite.width  / 2;
				float h2 = obj.sprite.height / 2;
				
				float x = obj.position.x - (obj.sprite.paddingRight - obj.sprite.paddingLeft) / 2;
				float y = obj.position.y - (obj.sprite.paddingTop   - obj.sprite.paddingBottom) / 2;
				
				float xx = (x - w2) * _flip.x;
				float yy = (x + w2) * _flip.x;
				float zz = y - h2;
				float ww = y + h2;
				
				float z = obj.position.y / 7.68f;
				
				vertices.Add(new Vector3(xx, zz, z));
				vertices.Add(new Vector3(xx, ww, z));
				vertices.Add(new Vector3(yy, ww, z));
				vertices.Add(new Vector3(yy, zz, z));
				
				colors.Add(obj.color);
				colors.Add(obj.color);
				colors.Add(obj.color);
				colors.Add(obj.color);
				
				// Field position maps to 0..1 over 1536 by 768; for example x -768 gives u 0 and x
				// 768 gives u 1.
				float u1 = 0.5f + xx / 1536.0f;
				float u2 = 0.5f + yy / 1536.0f;
				float v1 = 0.5f + zz / 768.0f;
				float v2 = 0.5f + ww / 768.0f;
				
				uvs.Add(new Vector2(u1, v1));
				uvs.Add(new Vector2(u1, v2));
				uvs.Add(new Vector2(u2, v2));
				uvs.Add(new Vector2(u2, v1));

                Rect uv = new Rect(obj.sprite.x / 2048.0f, obj.sprite.y / 2048.0f, obj.sprite.width / 2048.0f, obj.sprite.height / 2048.0f);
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
