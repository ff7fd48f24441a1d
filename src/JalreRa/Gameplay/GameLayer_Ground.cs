/*
 * Builds a flat ground mesh of three quads side by side, spanning 1280 by 768 units: a 128-wide
 * left strip, a 1024-wide middle and a 128-wide right strip. The whole mesh is rebuilt on every
 * Update. The levelTexture setter loads a texture from Resources by name and puts it on the
 * renderer's shared material.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class GameLayer_Ground: GameLayer
	{
		public string levelTexture
		{
			set
			{
				// Does nothing without a renderer or when no texture of that name is found.
				// Because the material is shared, every renderer using it gets the new texture.
				if (_meshRenderer)
				{
					Texture2D texture = Resources.Load<Texture2D>("Textures/Level_" + value);
					if (texture) _meshRenderer.sharedMaterial.SetTexture("_MainTex", texture);
				}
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
			
			int quadCount = 3;
			
			var vertices = new Vector3[quadCount * 4];
			var uvs      = new Vector2[quadCount * 4];
			var colors   = new Color32[quadCount * 4];
			
			var tris     = new int[quadCount * 6];
			
			
			// Each quad's vertices run bottom-left, top-left, top-right, bottom-right.
			vertices[0] = new Vector3(-640, -384, 0);
			vertices[1] = new Vector3(-640,  384, 0);
			vertices[2] = new Vector3(-512,  384, 0);
			vertices[3] = new Vector3(-512, -384, 0);
			
			vertices[ 4] = new Vector3(-512, -384, 0);
			vertices[ 5] = new Vector3(-512,  384, 0);
			vertices[ 6] = new Vector3( 512,  384, 0);
			vertices[ 7] = new Vector3( 512, -384, 0);
			
			vertices[ 8] = new Vector3( 512, -384, 0);
			vertices[ 9] = new Vector3( 512,  384, 0);
			vertices[10] = new Vector3( 640,  384, 0);
			vertices[11] = new Vector3( 640, -384, 0);
			
			// The end strips take 0.75 of the width of the texture's bottom eighth and top eighth
			// bands, turned a quarter so u runs up the strip. The middle quad takes the full-width
			// band from v 0.125 to 0.875, unrotated.
			uvs[ 0] = new Vector2(0.000f, 0.125f);
			uvs[ 1] = new Vector2(0.750f, 0.125f);
			uvs[ 2] = new Vector2(0.750f, 0.000f);
			uvs[ 3] = new Vector2(0.000f, 0.000f);
			
			uvs[ 4] = new Vector2(0.000f, 0.125f);
			uvs[ 5] = new Vector2(0.000f, 0.875f);
			uvs[ 6] = new Vector2(1.000f, 0.875f);
			uvs[ 7] = new Vector2(1.000f, 0.125f);
			
			uvs[ 8] = new Vector2(0.000f, 1.000f);
			uvs[ 9] = new Vector2(0.750f, 1.000f);
			uvs[10] = new Vector2(0.750f, 0.875f);
			uvs[11] = new Vector2(0.000f, 0.875f);
			
			for (int i = 0; i < quadCount * 4; ++i)
			{
				colors[i] = new Color32(255, 255, 255, 255);
			}
			
			// Each quad gets two triangles, (0,1,2) and (0,2,3), offset by four vertices per quad;
			// quad 1 gives 4,5,6 and 4,6,7.
			for (int i = 0; i < quadCount; ++i)
			{
				tris[i * 6 + 0] = i * 4;
				tris[i * 6 + 1] = i * 4 + 1;
				tris[i * 6 + 2] = i * 4 + 2;

				tris[i * 6 + 3] = i * 4;
				tris[i * 6 + 4] = i * 4 + 2;
				tris[i * 6 + 5] = i * 4 + 3;
			}
			
			// Vertices are assigned before triangles because Unity rejects triangle indices beyond
			// the current vertex count.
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
