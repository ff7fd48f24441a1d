namespace MiroLor.JalreRa
{
    /// <summary>
    /// Hero skills. The values index the 8-entry skill and boost tables (LevelVO_Player), so they
    /// must line up with Enum_Boosts: WarEnergy with Renewal, WarTrophy with Trophy. The arena
    /// names are the same two slots.
    /// </summary>
    public enum Enum_Skills
    {
        ArmyArmor = 0,
        ArmyPower = 1,
        ArmySpeed = 2,
        BuildingArmor = 3,
        BuildingPower = 4,
        BuildingSpeed = 5,
        WarEnergy = 6,
        WarTrophy = 7,

        Count = 8,
        SIZE = Count,

        ArenaArea = WarEnergy,
        ArenaBridge = WarTrophy
    }
}
