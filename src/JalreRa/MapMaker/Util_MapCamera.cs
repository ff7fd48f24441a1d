/*
 * After each render of its camera, including in the editor, draws a fixed pattern in viewport
 * coordinates: a white triangle, a grey square and a black diagonal from the bottom-left corner.
 * GL.LoadOrtho maps 0–1 across the screen. The material is built on the first render from the
 * built-in Hidden/Internal-Colored shader and is hidden and never saved.
 */
namespace MiroLor.JalreRa.MapMaker
{
	using UnityEngine;

	[ ExecuteInEditMode ]
	public class Util_MapCamera : MonoBehaviour
	{
		public  Material   mat = null;
		//-----------------------------------------------------------------

		protected void Start()
		{
		}

		protected void Update()
		{
		}

		public void OnPostRender()
		{
			if( mat == null )
			{
				Shader shader = Shader.Find("Hidden/Internal-Colored");
				mat = new Material(shader);
				mat.hideFlags = HideFlags.HideAndDontSave;
				// The blend gives result = source × (1 − destination): white inverts what lies
				// beneath, grey 0.5 draws half of the inverted colour, and black draws black.
				// Culling is off, depth is not written, and the depth test always passes.
				mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusDstColor);
				mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
				mat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
				mat.SetInt("_ZWrite", 0);
				mat.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
			}

			GL.PushMatrix();
			mat.SetPass(0);
			GL.LoadOrtho();

			GL.Begin(GL.TRIANGLES);
			{
				GL.Color(new Color(1f, 1f, 1f, 1f));
				GL.Vertex3(0.5f, 0.25f, 0);
				GL.Vertex3(0.25f, 0.25f, 0);
				GL.Vertex3(0.375f, 0.5f, 0);
			}
			GL.End();

			GL.Begin(GL.QUADS);
			{
				GL.Color(new Color(0.5f, 0.5f, 0.5f, 1f));
				GL.Vertex3(0.5f, 0.5f, 0);
				GL.Vertex3(0.5f, 0.75f, 0);
				GL.Vertex3(0.75f, 0.75f, 0);
				GL.Vertex3(0.75f, 0.5f, 0);
			}
			GL.End();

			GL.Begin(GL.LINES);
			{
				GL.Color(new Color(0f, 0f, 0f, 1f));
				GL.Vertex3(0f, 0f, 0);
				GL.Vertex3(0.75f, 0.75f, 0);
			}
			GL.End();

			GL.PopMatrix();
		}

	}

	public class Blotch
	{
		public Vector2 pos = Vector2.zero;
		public Vector2 size = Vector2.one;
		public Color32 color32 = new Color32( 255, 255, 255, 255 );
	}
}
