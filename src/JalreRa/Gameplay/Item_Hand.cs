/*
 * Plays the touch feedback: OnTap emits one particle and plays a clip, and OnMove starts the move
 * effect. Init and Free do nothing.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class Item_Hand : MonoBehaviour
    {
        public ParticleSystem fxTap;
        public ParticleSystem fxMove;
        public AudioClip acTap;
        public void Init()
        {
        }

        public void Free()
        {
        }
        public void OnTap()
        {
            if(fxTap)
            {
                fxTap.Emit(1);
            }
            if(acTap)
            {
                // Plays at the world origin, not at the touch point.
                AudioSource.PlayClipAtPoint(acTap,Vector3.zero);
            }
        }
        public void  OnMove()
        {
            if(fxMove)
            {
                fxMove.Play();
            }
        }
    }
}
