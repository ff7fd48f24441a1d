/*
 * Loads level layouts from JSON resources into node and building lists and, separately, paints a
 * random 1280 by 768 terrain texture with Unity's GL immediate-mode API. Generate renders
 * noise-driven quads into a temporary render texture, ground bands first and then river bands, and
 * copies the result into a new Texture2D. Pressing Space in Update replaces the stored texture
 * with a new one, and OnGUI draws it centred on screen. Load resets the lists before FromJSON
 * fills them, so a successful load replaces the previous level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace MiroLor.JalreRa.MapMaker
{
	[ExecuteInEditMode]
	public class Util_MapGenerator : MonoBehaviour
	{
		public Camera renderCamera;

		Color colorMain;
		Color colorBuilding1;
		Color colorBuilding2;
		Color colorRoute1;
		Color colorRoute2;
		Color colorRoute3;
		Color colorRoute4;

		public List<MapMakerVO_Node>	listOfNodes			= new List<MapMakerVO_Node>();
		public List<MapMakerVO_Building> listOfBuildings	= new List<MapMakerVO_Building>();


		public Texture2D	texture;
		public Material		materialWater;
		public Material		materialGrass;
		public Material		materialStone;
		public Material		materialSand;

		public Color32 color32Main			= new Color32(140, 187, 40, 255);
		public Color32 color32Building1		= new Color32(158, 133, 71, 255);
		public Color32 color32Building2		= new Color32(192, 157, 74, 255);
		public Color32 color32Route1		= new Color32(217, 179, 97, 255);
		public Color32 color32Route2		= new Color32(238, 197, 112, 255);
		public Color32 color32Route3		= new Color32(92, 136, 29, 255);
		public Color32 color32Route4		= new Color32(168, 210, 57, 255);

		public Color32 color32Ground1		= new Color32(83, 144, 34, 255);
		public Color32 color32Ground2		= new Color32(120, 170, 40, 255);
		public Color32 color32Ground3		= new Color32(141, 188, 40, 255);
		public Color32 color32Ground4		= new Color32(149, 196, 44, 255);
		public Color32 color32Ground5		= new Color32(167, 208, 57, 255);

		public Color32 color32River1		= new Color32(0, 148, 239, 255);
		public Color32 color32River2		= new Color32(141, 188, 40, 255);
		public Color32 color32River3		= new Color32(141, 188, 40, 255);

		/// <summary>
		/// scale and smooth are passed to the noise function, and aspect divides pixel coordinates
		/// to get noise coordinates: with 512 by 256, the canvas spans 0 to 2.5 in x and 0 to 3 in
		/// y.
		/// </summary>
		public uint scale				= 8;
		public float smooth				= 0.5f;
		public Vector2 aspect			= new Vector2(512f, 256f);


		protected void Start()
		{

		}

		protected void Update() 
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				// The old texture is destroyed first because Generate returns a new Texture2D on
				// every call.
				Destroy(texture);
				texture = Generate();
			}
		}

		public void Load(string fileName)
		{
			if (fileName.Length == 0)
			{
				ShadowDebug.Log("ViewPanel_LevelField::LevelLoad failed, name is empty!");
				return;
			}
			
			TextAsset text_asset	= Resources.Load("Levels/" + fileName) as TextAsset;
			// Both failure paths return before Reset, so the lists keep the previously loaded
			// level.
			if (!text_asset)
			{
				ShadowDebug.Log("ViewPanel_LevelField::LoadMap failed, <" + fileName + "> level not found!");
				return;
			}
			
			this.Reset();

			JSONObject obj = new JSONObject(text_asset.text);
			FromJSON(obj);
		}

		/// <summary>
		/// Only a top-level JSON object is read. Every Node entry becomes a node, and its building,
		/// if any, goes into listOfBuildings as the same object the node holds; Decor entries are
		/// skipped.
		/// </summary>
		public void FromJSON(JSONObject obj)
		{
			switch (obj.type)
			{
				case JSONObject.Type.OBJECT:
					for (int i = 0; i < obj.list.Count; i++)
					{
						string key	  = obj.keys[i];
						JSONObject val = obj.list[i];

						if (key == "Node")
						{
							MapMakerVO_Node node	= new MapMakerVO_Node();
							node.Parse(val);
							listOfNodes.Add (node);
							if (node.building != null)
							{
								listOfBuildings.Add (node.building);
							}
						}

						if (key == "Decor")
						{

						}
					}

				break;
			}
		}

		/// <summary>
		/// New lists are assigned rather than cleared, so code still holding the old lists keeps
		/// their contents.
		/// </summary>
		public void Reset()
		{
			listOfNodes		= new List<MapMakerVO_Node>();
			listOfBuildings	= new List<MapMakerVO_Building>();
		}

		bool CheckBuilding(Vector2 screenPoint)
		{
			foreach (MapMakerVO_Building building in listOfBuildings)
			{
				// Each building position is offset by (640, 384), half the 1280 by 768 canvas,
				// then tested with ShadowMath.IsPointInEllipse against a 100 by 50 rect with its
				// corner at that point. The first hit returns true.
				Vector2 point = building.position + new Vector2(640, 384);

				Rect rect = new Rect(point, new Vector2(100, 50));
				if (ShadowMath.IsPointInEllipse(rect, screenPoint) == 1) { return true; }
			}

			return false;
		}

		/// <summary>
		/// Emits two quads, so it must run between GL.Begin(GL.QUADS) and GL.End. The first is a
		/// translucent black shadow 1 pixel larger on every side, and the coloured quad is drawn
		/// over it. A blotch of size (20, 10) at (100, 50) gives a shadow spanning x 89 to 111 and
		/// y 44 to 56, and a coloured quad spanning 90 to 110 and 45 to 55.
		/// </summary>
		void DrawBlotch(Blotch blotch)
		{
			float l = blotch.size.x / 2;
			float h = blotch.size.y / 2;
			float x = blotch.pos.x;
			float y = blotch.pos.y;

			Rect uv	= new Rect(0, 0, 1, 1);

			GL.Color(new Color(0, 0, 0, 0.25f));
	
			GL.TexCoord2(uv.xMin, 1f - uv.yMax);
			GL.Vertex3(x - l - 1, y - h - 1, 0);

			GL.TexCoord2(uv.xMin, 1f - uv.yMin);
			GL.Vertex3(x - l - 1, y + h + 1, 0);


			GL.TexCoord2(uv.xMax, 1f - uv.yMin);
			GL.Vertex3(x + l + 1, y + h + 1, 0);

			GL.TexCoord2(uv.xMax, 1f - uv.yMax);
			GL.Vertex3(x + l + 1, y - h - 1, 0);


			GL.Color(blotch.color32);

			GL.TexCoord2(uv.xMin, 1f - uv.yMax);
			GL.Vertex3(x - l, y - h, 0);

			GL.TexCoord2(uv.xMin, 1f - uv.yMin);
			GL.Vertex3(x - l, y + h, 0);


			GL.TexCoord2(uv.xMax, 1f - uv.yMin);
			GL.Vertex3(x + l, y + h, 0);

			GL.TexCoord2(uv.xMax, 1f - uv.yMax);
			GL.Vertex3(x + l, y - h, 0);
		}

		/// <summary>
		/// Samples the canvas at points spaced by RandomRange(4, 8) steps and drops a blotch
		/// wherever the noise lies in (min, max]. Width comes from RandomRange(16, 32) and height
		/// is half of it; because the steps are random, each call samples different points.
		/// </summary>
		public void FillLayer(float min, float max, Color color, uint seed)
		{
			for (int i = 0; i < 1280; i += ShadowMath.RandomRange(4, 8))
			{
				float x = i / aspect.x;
				for (int j = 0; j < 768; j += ShadowMath.RandomRange(4, 8))
				{
					float y		= j / aspect.y;
					float noise	= ShadowMath.PerlinNoise2D(x, y, smooth, scale, seed);

					if ((noise > min) && (noise <= max))
					{
						float l		=  ShadowMath.RandomRange(16f, 32f);
						float h		=  l / 2;
						Blotch blotch	= new Blotch();
						blotch.pos		= new Vector2(i, j);
						blotch.size		= new Vector2(l, h);
						blotch.color32	= color;
						DrawBlotch(blotch);
					}
				}
			}
		}

		public void FillRiver(float min, float max, Color color, uint seed)
		{
			for (int i = 0; i < 1280; i += ShadowMath.RandomRange(4, 8))
			{
				float x = i / aspect.x;
				for (int j = 0; j < 768; j += ShadowMath.RandomRange(4, 8))
				{
					float y		= j / aspect.y;
					float noise	= ShadowMath.PerlinNoise2D(x, y, smooth, scale, seed);

					if ((noise > min) && (noise <= max))
					{
						// v maps the band to -1 at min and 1 at max, and k peaks at 1 in the
						// middle, so blotches are widest along the river's centre. In band 0.46 to
						// 0.54, noise 0.50 gives k 1 and a width of up to 48, while noise 0.54
						// gives k 0 and a width from 8 to 16.
						float v		= (noise - min) / (max - min) * 2 - 1;
						float k		= 1 - Mathf.Abs(v);
						float l		= ShadowMath.RandomRange(8 + 0f, 16 + 32 * k);
						float h		= l / 2;
						Blotch blotch	= new Blotch();
						blotch.pos		= new Vector2(i, j);
						blotch.size		= new Vector2(l, h);
						blotch.color32	= color;
						DrawBlotch(blotch);
					}
				}
			}
		}

		public Texture2D Generate()
		{
			int width		= 1280;
			int height		= 768;
			// All five ground bands share this seed, so they split one noise field into adjacent
			// ranges; the rivers use seed + 1, a separate field.
			uint seed		= (uint)ShadowMath.RandomRange(1, 65536);

			RenderTexture target	= RenderTexture.GetTemporary(width, height);
			RenderTexture.active	= target;

			GL.PushMatrix();
			// Sets up pixel coordinates with y running down from the top left, matching the 0 to
			// 1280 and 0 to 768 loops in the fill methods.
			GL.LoadPixelMatrix(0, width, height, 0);
			GL.Clear(true, true, color32Main);

			materialGrass.SetPass(0);
			GL.Begin(GL.QUADS);
			FillLayer(0.00f, 0.35f, color32Ground1, seed);
			FillLayer(0.35f, 0.45f, color32Ground2, seed);
			FillLayer(0.45f, 0.55f, color32Ground3, seed);
			FillLayer(0.55f, 0.65f, color32Ground4, seed);
			FillLayer(0.65f, 1.00f, color32Ground5, seed);
			GL.End();

			materialWater.SetPass(0);
			GL.Begin(GL.QUADS);
			// River bands are nested and drawn widest first, so each narrower band paints over the
			// one before.
			FillRiver(0.46f, 0.54f, color32River3, seed + 1);
			FillRiver(0.48f, 0.52f, color32River2, seed + 1);
			FillRiver(0.49f, 0.51f, color32River1, seed + 1);
			GL.End();

			GL.PopMatrix();

			Texture2D result	= new Texture2D(width, height);
			// ReadPixels copies from the active render texture, so it must run before
			// RenderTexture.active is reset below.
			result.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			result.Apply();

			RenderTexture.active	= null;
			RenderTexture.ReleaseTemporary(target);

			return result;
		}

		void OnGUI()
		{
			GUILayout.Label ("Press <SPACE> to render GL commands to a Texture2D");
			if (texture == null) { return; }
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - texture.width * 0.5f, 
				Screen.height * 0.5f - texture.height * 0.5f,
				texture.width, texture.height), texture);
		}
	}
}
