/*
 * Reads one building type's entry from JSON into read-only properties that ModelHost_Buildings
 * copies into LevelVO_Building's static tables. FromJSON maps the item's name to a building type
 * and the ArmyType string to an army type. It reads the five rating fields as single numbers and
 * the other fields as per-level lists through ReadLevels.
 */
using System.Collections.Generic;

namespace MiroLor.JalreRa.Gameplay
{
    /// <summary>
    /// The tables of one building type (its Name is the LevelVO_Building.Type name): the army it
    /// sends, the AI ratings, and one value per building level (1 to 5) for the rest.
    /// </summary>
    public class ModelItem_Building : ModelItem<ModelItem_Building>
    {
        public override void FromJSON(JSONObject jo)
        {
            // The base call comes first, since the type below is taken from name rather than from
            // a JSON field.
            base.FromJSON(jo);

            // An unknown type name gives Count, which the host skips.
            type = ShadowTools.ToEnum(name, LevelVO_Building.Type.Count);
            // Normal is the fallback passed for an ArmyType string that matches no army type.
            armyType = ShadowTools.ToEnum(jo["ArmyType"].str, LevelVO_Army.Type.Normal);

            // Each per-level array takes its length from the JSON list, so a list of three numbers
            // gives three levels.
            initialPopulation = ReadLevels(jo["InitialPopulation"]);
            radiusEffect = ReadLevels(jo["RadiusEffect"]);
            costEffect = ReadLevels(jo["CostEffect"]);
            costUpgrade = ReadLevels(jo["CostUpgrade"]);

            // The ratings are single numbers, not per-level lists, so they are read directly.
            ratingForAttack = jo["RatingForAttack"].f;
            ratingForProtect = jo["RatingForProtect"].f;
            ratingForSupport = jo["RatingForSupport"].f;
            ratingForUpgrade = jo["RatingForUpgrade"].f;
            ratingForCapture = jo["RatingForCapture"].f;

            armyArmor = ReadLevels(jo["ArmyArmor"]);
            armyPower = ReadLevels(jo["ArmyPower"]);
            armySpeed = ReadLevels(jo["ArmySpeed"]);

            buildingArmor = ReadLevels(jo["BuildingArmor"]);
            buildingPower = ReadLevels(jo["BuildingPower"]);
            buildingSpeed = ReadLevels(jo["BuildingSpeed"]);
        }

        /// <summary>
        /// One number per level, level 1 first.
        /// </summary>
        private static float[] ReadLevels(JSONObject jo)
        {
            // Uses the element's list of children; the numbers keep their order, so entry 0 is
            // level 1.
            List<JSONObject> list = jo.list;
            // Sized to the list, so an empty JSON list gives an empty array. For example, [10, 20,
            // 30] becomes {10, 20, 30}.
            float[] values = new float[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                values[i] = list[i].f;
            }

            return values;
        }

        /// <summary>
        /// The setters are private, so only FromJSON fills these properties.
        /// </summary>
        public LevelVO_Building.Type type { get; private set; }
        public LevelVO_Army.Type armyType { get; private set; }

        public float[] initialPopulation { get; private set; }
        public float[] radiusEffect { get; private set; }
        public float[] costEffect { get; private set; }
        public float[] costUpgrade { get; private set; }

        public float ratingForAttack { get; private set; }
        public float ratingForProtect { get; private set; }
        public float ratingForSupport { get; private set; }
        public float ratingForUpgrade { get; private set; }
        public float ratingForCapture { get; private set; }

        public float[] armyArmor { get; private set; }
        public float[] armyPower { get; private set; }
        public float[] armySpeed { get; private set; }

        public float[] buildingArmor { get; private set; }
        public float[] buildingPower { get; private set; }
        public float[] buildingSpeed { get; private set; }
    }
}
