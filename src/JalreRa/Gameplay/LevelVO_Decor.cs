/*
 * Places a decoration on the level, with its layer, position and sprite name read from JSON and
 * the X coordinate mirrored when the mission is flipped. When isParticle is set, it moves as a
 * projectile under a constant downward pull and removes itself from the level once its lifetime
 * runs out.
 */
using GameSparks.Core;
using System.Security.Cryptography;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class LevelVO_Decor : VOLevel
    {
        public string spriteName;
        public bool isParticle;
        public float lifeTime = 1.0f;
        public Vector2 startPosition = Vector2.zero;
        public Vector2 startVelocity = Vector2.zero;
        public Color32 playerColor = new Color32(255, 255, 255, 255);
        float lifeTimer = 0.0f;

        public LevelVO_Decor(Model_Level level)
        {
            _level = level;
            layer = 1;
        }

        public void Parse(JSONObject obj)
        {
            layer = (int)obj["Layer"].f;
            position = new Vector2(_level.mission.flipH ? -obj["Position"][0].f : obj["Position"][0].n, obj["Position"][1].f);
            spriteName = obj["SpriteName"].str;
        }

        public override void Update()
        {
            base.Update ();
            if (isParticle)
            {
                if (lifeTimer >= lifeTime)
                {
                    _level.RemoveDecor(this);
                    return;
                }
                float t = lifeTimer;
                Vector2 g = new Vector2(0.0f, 400.0f);
                // Uses the closed-form projectile position. For example, with t = 0.5 and start
                // velocity (0, 200), y moves 100 - 400·0.25·0.5 = 50 above the start.
                position = startPosition + startVelocity*t - g*t*t*0.5f;
                lifeTimer += Time.deltaTime;
            }
        }
    }
}
