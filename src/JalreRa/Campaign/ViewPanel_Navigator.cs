/*
 * Holds the navigation bar's widgets, which MediatorPanel_Navigator wires to events and refreshes:
 * the music source, the mission info and coin and star displays, and every button.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Campaign
{
    public class ViewPanel_Navigator : View_Panel<ViewPanel_Navigator>
    {
        public AudioSource audioSourceMusic;

        public Item_MissionInfo     itemMissionInfo;
        public Item_WalletCurrency  itemWalletCurrencyCoins;
        public Item_WalletCurrency  itemWalletCurrencyStars;

        public UIButton buttonInfo;
        public UIButton buttonShopOn;
        public UIButton buttonShopOff;
        public UIButton buttonExit;
        public UIButton buttonHeroes;
        public UIButton buttonMap;
        public UIButton buttonPlay;
        public UIButton buttonAwards;
        public UIButton buttonOptions;
        public UIButton buttonAuthors;
        public UIButton buttonProfile;
        public UIButton buttonMultiplayer;

        public override void OnBind()
        {
            base.OnBind();
            // Replaces any inspector-assigned music source with the AudioSource on this object;
            // without one, the field becomes null, and the mediator's null checks then skip music
            // volume.
            audioSourceMusic = GetComponent <AudioSource>();
        }
    }
}
