namespace MiroLor.JalreRa
{
    /// <summary>
    /// Hero boosts, numbered like Enum_Skills so both index the same 8-entry tables: Renewal is
    /// the WarEnergy slot and Trophy the WarTrophy slot.
    /// </summary>
    public enum Enum_Boosts
    {
        ArmyArmor = 0,
        ArmyPower = 1,
        ArmySpeed = 2,
        BuildingArmor = 3,
        BuildingPower = 4,
        BuildingSpeed = 5,
        Renewal = 6,
        Trophy = 7,

        Count = 8,
        SIZE = Count
    }
}
