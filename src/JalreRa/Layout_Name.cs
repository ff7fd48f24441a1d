namespace MiroLor.JalreRa
{
    /// <summary>
    /// Every layout that Command_SwitchLayout can show.
    /// </summary>
    public enum Layout_Name
    {
        Undefine,
        Loadscreen_Splash,
        Campaign_Map,
        Campaign_Navigator,
        Campaign_Heroes,
        Campaign_Products,
        Campaign_Awards,
        Campaign_Authors,
        Common_Options,
        Common_Profile,
        Common_Notes,
        Gameplay_Navigator,
        Gameplay_Field,
        Gameplay_Start,
        Gameplay_Tutorial,
        Gameplay_Victory,
        Gameplay_Defeat,
        Multiplayer_FinalCountdown
    }

    /// <summary>
    /// The steps of a panel's show and hide tweens.
    /// </summary>
    public enum Layout_TweenState
    {
        BeforeShow,
        AfterShow,
        BeforeHide,
        AfterHide
    }
}
