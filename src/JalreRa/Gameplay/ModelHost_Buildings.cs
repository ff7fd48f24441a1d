/*
 * Turns the parsed building items into static lookup arrays on LevelVO_Building, indexed by
 * building type. Parse first lets the base class read every item. It then builds a fresh set of
 * arrays sized by Type.Count and copies each item's fields into its type's slot.
 */
namespace MiroLor.JalreRa.Gameplay
{
    /// <summary>
    /// Building catalogue, one item per building type. Loading it fills the static per-type and
    /// per-level tables of LevelVO_Building, which nothing else assigns; it must exist before a
    /// level is loaded (Gameplay.Binding creates it).
    /// </summary>
    public class ModelHost_Buildings : ModelHost<ModelHost_Buildings, ModelItem_Building>
    {
        protected override void Parse(JSONObject jo)
        {
            // The base parse must run first, because it is what fills valueCollection, which the
            // loop below reads.
            base.Parse(jo);

            // One slot per known type. Count itself is the marker for an unknown name, so it never
            // gets a slot.
            int count = (int)LevelVO_Building.Type.Count;

            // New arrays replace any left from an earlier Parse, so a reload drops stale values. A
            // type with no item keeps a null row in the per-level tables and 0 in the rating
            // tables.
            LevelVO_Building.armyType = new LevelVO_Army.Type[count];

            LevelVO_Building.initialPopulation = new float[count][];
            LevelVO_Building.radiusEffect = new float[count][];
            LevelVO_Building.costEffect = new float[count][];
            LevelVO_Building.costUpgrade = new float[count][];

            LevelVO_Building.ratingForAttack = new float[count];
            LevelVO_Building.ratingForProtect = new float[count];
            LevelVO_Building.ratingForSupport = new float[count];
            LevelVO_Building.ratingForUpgrade = new float[count];
            LevelVO_Building.ratingForCapture = new float[count];

            LevelVO_Building.armyArmor = new float[count][];
            LevelVO_Building.armyPower = new float[count][];
            LevelVO_Building.armySpeed = new float[count][];

            LevelVO_Building.buildingArmor = new float[count][];
            LevelVO_Building.buildingPower = new float[count][];
            LevelVO_Building.buildingSpeed = new float[count][];

            foreach (ModelItem_Building item in valueCollection)
            {
                // ModelItem_Building gives Count for a name that matches no type. Such an item is
                // only logged and left out, because Count would index past the end of every array.
                if (item.type == LevelVO_Building.Type.Count)
                {
                    ShadowDebug.LogWarning("ModelHost_Buildings::Parse unknown building type <" + item.name + ">");
                    continue;
                }

                // When two items share a type, the later one in valueCollection order overwrites
                // the earlier one.
                int t = (int)item.type;

                LevelVO_Building.armyType[t] = item.armyType;

                // The arrays are assigned by reference, so these table rows are the very arrays
                // held by the item, not copies.
                LevelVO_Building.initialPopulation[t] = item.initialPopulation;
                LevelVO_Building.radiusEffect[t] = item.radiusEffect;
                LevelVO_Building.costEffect[t] = item.costEffect;
                LevelVO_Building.costUpgrade[t] = item.costUpgrade;

                LevelVO_Building.ratingForAttack[t] = item.ratingForAttack;
                LevelVO_Building.ratingForProtect[t] = item.ratingForProtect;
                LevelVO_Building.ratingForSupport[t] = item.ratingForSupport;
                LevelVO_Building.ratingForUpgrade[t] = item.ratingForUpgrade;
                LevelVO_Building.ratingForCapture[t] = item.ratingForCapture;

                LevelVO_Building.armyArmor[t] = item.armyArmor;
                LevelVO_Building.armyPower[t] = item.armyPower;
                LevelVO_Building.armySpeed[t] = item.armySpeed;

                LevelVO_Building.buildingArmor[t] = item.buildingArmor;
                LevelVO_Building.buildingPower[t] = item.buildingPower;
                LevelVO_Building.buildingSpeed[t] = item.buildingSpeed;
            }
        }
    }
}
