using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    /// <summary>
    /// A group of up to LevelVO_Army.unitsInFormation units walking one route together at their
    /// army's speed. The route's trajectory runs from the target (index 0) back to home (the last
    /// index), so the squad walks it from the last index down to 0. Its units stand at formation
    /// offsets around the squad's point: the Out formation at home, Go on the way and In at the
    /// target, blended from node to node. Updated by its army every frame.
    /// </summary>
    public class Squad
    {
        public LevelVO_Army army;
        public LevelVO_Building.Route route;
        public int size;

        /// <summary>
        /// Index in route.trajectory of the node last passed; the squad is on the leg from it to
        /// node - 1.
        /// </summary>
        public int node;
        public float distance;
        public bool arrived;

        public Vector2 position;
        public float angle;

        // How far before a node the squad starts turning to the next leg's direction.
        static float turnDistance = 16.0f;

        public Squad(LevelVO_Army army, LevelVO_Building.Route route, int size)
        {
            this.army = army;
            this.route = route;
            this.size = size;

            node = route.trajectory.Count - 1;
            distance = 0.0f;
            arrived = node <= 0;
            position = route.trajectory[node].position;
            angle = route.angles[node];
        }

        public void Update()
        {
            if (arrived)
            {
                return;
            }

            distance += army.speed * Time.deltaTime;

            // lengths[i] is the leg from trajectory[i] to trajectory[i - 1]; a long frame may pass
            // several nodes.
            while (node > 0 && distance >= route.lengths[node])
            {
                distance -= route.lengths[node];
                node--;
            }

            if (node == 0)
            {
                arrived = true;
                distance = 0.0f;
                position = route.trajectory[0].position;
                angle = route.angles[0];
                return;
            }

            position = Vector2.Lerp(route.trajectory[node].position, route.trajectory[node - 1].position, progress);

            // The angle of this leg, turning to the next leg's over the last turnDistance units.
            float length = route.lengths[node];
            float turn = Mathf.Min(turnDistance, length * 0.5f);
            float t = turn > 0.0f ? Mathf.Clamp((distance - (length - turn)) / turn, 0.0f, 1.0f) : 0.0f;
            float from = route.angles[node];
            float to = route.angles[node - 1];
            float delta = ((to - from) % 360.0f + 540.0f) % 360.0f - 180.0f;
            angle = from + delta * t;
        }

        /// <summary>
        /// 0 at the node last passed, 1 at the next one.
        /// </summary>
        public float progress
        {
            get
            {
                if (arrived || node <= 0)
                {
                    return 1.0f;
                }
                float length = route.lengths[node];
                return length > 0.0f ? Mathf.Clamp(distance / length, 0.0f, 1.0f) : 1.0f;
            }
        }

        /// <summary>
        /// The node the squad is on or leaving; its layer is the squad's layer.
        /// </summary>
        public LevelVO_Node currentNode
        {
            get { return route.trajectory[arrived ? 0 : node]; }
        }

        /// <summary>
        /// Where the unit with this index stands in the formation.
        /// </summary>
        public Vector2 GetPosition(int index)
        {
            if (arrived)
            {
                return position + GetOffset(0, index);
            }
            return position + Vector2.Lerp(GetOffset(node, index), GetOffset(node - 1, index), progress);
        }

        Vector2 GetOffset(int nodeIndex, int index)
        {
            LevelVO_Node.FormationSet set;
            if (nodeIndex == route.trajectory.Count - 1)
            {
                set = LevelVO_Node.FormationSet.OutEven;
            }
            else if (nodeIndex == 0)
            {
                set = LevelVO_Node.FormationSet.InEven;
            }
            else
            {
                set = LevelVO_Node.FormationSet.GoEven;
            }
            // Each Odd set follows its Even set; even sets hold four places, odd sets five.
            if (size % 2 == 1)
            {
                set = set + 1;
            }

            List<List<Vector2>> formations = route.trajectory[nodeIndex].formations;
            if (formations == null)
            {
                return Vector2.zero;
            }
            List<Vector2> places = formations[(int)set];
            if (index < 0 || index >= places.Count)
            {
                return Vector2.zero;
            }
            return places[index];
        }
    }
}
