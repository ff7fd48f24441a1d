/*
 * Builds one 1536-by-768 quad centred on the origin with UVs from 0 to 1, and rebuilds it on every
 * Update. Its two setters put a mask texture, loaded from Resources by name, and its tiling on the
 * renderer's shared material under "_MaskTex".
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class GameLayer_GroundOverlay: GameLayer
	{
		public string maskTexture
		{
			set
			{
				if (_meshRenderer)
				{
					// Leaves the material unchanged when there's no renderer or no texture by that
					// name.
					Texture2D texture = Resources.Load<Texture2D>("Textures/LevelMask_" + value);
					if (texture) _meshRenderer.sharedMaterial.SetTexture("_MaskTex", texture);
				}
			}
		}
		
		public Vector2 maskTextureScale
		{
			set
			{
				// Sets the tiling on the shared material, so every renderer using that material is
				// affected.
				_meshRenderer.sharedMaterial.SetTextureScale("_MaskTex", value);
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
			
			int quadCount = 1;
			
			var vertices = new Vector3[quadCount * 4];
			var uvs      = new Vector2[quadCount * 4];
			var colors   = new Color32[quadCount * 4];
			
			var tris     = new int[quadCount * 6];
			
			
			vertices[0] = new Vector3(-768, -384, 0);
			vertices[1] = new Vector3(-768,  384, 0);
			vertices[2] = new Vector3( 768,  384, 0);
			vertices[3] = new Vector3( 768, -384, 0);
			
			// The UV corners follow the vertex order, so the texture maps unrotated over the whole
			// quad.
			uvs[ 0] = new Vector2(0.0f, 0.0f);
			uvs[ 1] = new Vector2(0.0f, 1.0f);
			uvs[ 2] = new Vector2(1.0f, 1.0f);
			uvs[ 3] = new Vector2(1.0f, 0.0f);
			
			for (int i = 0; i < quadCount * 4; ++i)
			{
				colors[i] = new Color32(255, 255, 255, 255);
			}
			
			for (int i = 0; i < quadCount; ++i)
			{
				tris[i * 6 + 0] = i * 4;
				tris[i * 6 + 1] = i * 4 + 1;
				tris[i * 6 + 2] = i * 4 + 2;

				tris[i * 6 + 3] = i * 4;
				tris[i * 6 + 4] = i * 4 + 2;
				tris[i * 6 + 5] = i * 4 + 3;
			}
			
			mesh.vertices  = vertices;
			mesh.uv        = uvs;
			mesh.colors32  = colors;
			mesh.triangles = tris;
		}
		
		protected void Update()
		{
			UpdateMesh();
		}
	}
}
