namespace MiroLor
{
    /// <summary>
    /// The multiplayer battles that matchmaking can look for.
    /// </summary>
    public enum MultiplayerBattleType
    {
        OneVsOne,
        OneVsTwo,
        OneVsThree
    }
}
