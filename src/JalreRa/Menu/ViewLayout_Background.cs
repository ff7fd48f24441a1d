/*
 * Background layout view holding the main theme AudioSource and a background mesh filter. On bind
 * it takes the AudioSource from the same GameObject and sets it to ignore the listener's global
 * volume, so only mainThemeVolume controls its loudness. If the mesh filter has no mesh, it is
 * given a new empty mesh marked dynamic.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Menu
{
    public class ViewLayout_Background : View_Layout<ViewLayout_Background>
    {
        public AudioSource mainTheme;

        public MeshFilter mfBackground;

        public ViewLayout_Background() : base()
        {
        }

        public float mainThemeVolume
        {
            set
            {
                if (mainTheme)
                {
                    mainTheme.volume = value;
                }
            }
        }

        public override void OnBind()
        {
            base.OnBind();

            mainTheme = GetComponent<AudioSource>();
            // Requires an AudioSource on this GameObject.
            mainTheme.ignoreListenerVolume = true;

            if (mfBackground && mfBackground.sharedMesh == null)
            {
                mfBackground.mesh = new Mesh();
                mfBackground.mesh.name = "Background";

                mfBackground.mesh.MarkDynamic();
            }
        }
    }
}
