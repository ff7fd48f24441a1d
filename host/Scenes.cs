// The scene list of the Unity player's part: one builder per scene that the game loads and has a
// ContextView for. Each builds the views that its ContextView binds (and the dialog box), the
// components that the code fetches from them, the list prefabs and the clip events, then the
// ContextView last. Everything else is a blank placeholder (UnityEngine.Player.Fill).
// Toggle groups (one choice at a time): the map's mission toggles (one current mission) and the
// briefing's five difficulty toggles.
using System;
using MiroLor.JalreRa;
using MiroLor.JalreRa.Campaign;
using MiroLor.JalreRa.Gameplay;
using MiroLor.JalreRa.Loadscreen;
using MiroLor.JalreRa.MapMaker;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        /// <summary>
        /// The bundle identifier is set here together with the scene table, before any scene is
        /// built.
        /// </summary>
        public static void Register()
        {
            Application.bundleIdentifier = "local.jalrera";
            Player.scenes["Loadscreen"] = Loadscreen;
            Player.scenes["Campaign"] = Campaign;
            Player.scenes["Gameplay"] = Gameplay;
            Player.scenes["MapMaker"] = MapMaker;
        }

        static void Loadscreen()
        {
            // The splash uses the Animator's playEvents instead of the stateEvents that Panel
            // sets, so it is built directly rather than through Panel.
            Build<ViewPanel_Splash>(g =>
            {
                Animator clip = g.AddComponent<Animator>();
                clip.playEvents = new[] { "AfterShow_PanelMain", "AfterHide_PanelMain" };
            });
            Panel<ViewPanel_DialogBox>();
            Build<ContextView_Loadscreen>();
        }

        static void Campaign()
        {
            Panel<MiroLor.JalreRa.Campaign.ViewPanel_Navigator>(v => { v.activeAnytime = true; v.gameObject.AddComponent<AudioSource>(); v.itemWalletCurrencyStars.currency = Model_Wallet.Currency.Stars; });
            // Group 1 puts every mission button cloned from this prefab into a single toggle
            // group. The map list gets centering only, without the UIWrapContent that List adds.
            Panel<ViewPanel_Map>(v => { Prefab<ItemButton_Mission>(ref v.itemPrefab); v.itemPrefab.GetComponent<ItemButton_Mission>().toggle.group = 1; v.itemList.AddComponent<UICenterOnChild>(); });
            Panel<ViewPanel_Authors>();
            // Lists that recycle their entries get both the centering and the wrap components
            // through List.
            Panel<ViewPanel_Awards>(v => { Prefab<Item_Award>(ref v.itemPrefab); List(v.itemList); });
            Panel<ViewPanel_Heroes>(v => { Prefab<Item_Hero>(ref v.itemPrefab); List(v.itemList); });
            // Notes get an item prefab but no list components.
            Panel<ViewPanel_Notes>(v => Prefab<Item_Note>(ref v.itemPrefab));
            Panel<ViewPanel_Options>();
            Panel<ViewPanel_Products>(v => { Prefab<Item_Product>(ref v.itemPrefab); List(v.itemList); });
            Panel<ViewPanel_Profile>();
            Panel<ViewPanel_DialogBox>();
            Build<ContextView_Campaign>();
        }

        static void Gameplay()
        {
            // The Gameplay scene builds a camera object before any of its panels.
            Build<Camera>();
            Panel<MiroLor.JalreRa.Gameplay.ViewPanel_Navigator>(v => v.gameObject.AddComponent<AudioSource>());
            Panel<ViewPanel_LevelField>(v =>
            {
                Prefab<Item_Building>(ref v.itemBuildingPrefab);
                // Passing true includes inactive children, so weather layers that start hidden
                // also get a ParticleSystem.
                foreach (GameLayer_Weather w in v.GetComponentsInChildren<GameLayer_Weather>(true))
                    w.gameObject.AddComponent<ParticleSystem>();
                v.itemWalletCurrencyStars.currency = Model_Wallet.Currency.Stars;
                // Each boost button is given the Enum_Boosts value it stands for: three army
                // boosts on the energy widget and three building boosts on the trophy widget.
                v.widgetWarEnergy.buttonBoostArmyArmor.boost = Enum_Boosts.ArmyArmor;
                v.widgetWarEnergy.buttonBoostArmyPower.boost = Enum_Boosts.ArmyPower;
                v.widgetWarEnergy.buttonBoostArmySpeed.boost = Enum_Boosts.ArmySpeed;
                v.widgetWarTrophy.buttonBoostBuildingArmor.boost = Enum_Boosts.BuildingArmor;
                v.widgetWarTrophy.buttonBoostBuildingPower.boost = Enum_Boosts.BuildingPower;
                v.widgetWarTrophy.buttonBoostBuildingSpeed.boost = Enum_Boosts.BuildingSpeed;
                GameObject sfx = Child(v.gameObject, "RootSFX");
                // One child per channel under RootSFX, from 0 up to Count. Adding the enum to the
                // string uses its member name, so each child is named after its channel.
                for (ViewPanel_LevelField.ChannelsSet i = 0; i < ViewPanel_LevelField.ChannelsSet.Count; i++)
                    Child(sfx, "SFX_" + i).AddComponent<AudioSource>();
            });
            Panel<ViewPanel_LevelStart>(v =>
            {
                // The five difficulty buttons share group 2, and each toggle's tween object gets a
                // sprite to animate.
                foreach (UIToggle toggle in new[] { v.toggleSimple, v.toggleNormal, v.toggleExpert, v.toggleBrutal, v.toggleUnreal })
                {
                    toggle.tween.gameObject.AddComponent<UISprite>();
                    toggle.group = 2;
                }
            });
            Panel<ViewPanel_LevelEnd>(v =>
            {
                // Both standings items have four player sliders, so eight sliders in all are
                // rebuilt.
                foreach (Item_StandingsPlayers standings in new[] { v.itemKilledUnits, v.itemCapturedBuildings })
                    foreach (UISlider bar in new[] { standings.sliderPlayer1, standings.sliderPlayer2, standings.sliderPlayer3, standings.sliderPlayer4 })
                    {
                        // DestroyImmediate removes the old foreground at once, before the new
                        // child of the same role is created and assigned.
                        UnityEngine.Object.DestroyImmediate(bar.foregroundWidget.gameObject);
                        bar.foregroundWidget = Child(bar.gameObject, "foregroundWidget").AddComponent<UISprite>();
                    }
            });
            Panel<ViewPanel_Options>();
            Panel<ViewPanel_Notes>(v => Prefab<Item_Note>(ref v.itemPrefab));
            Panel<ViewPanel_LevelTutorial>();
            Panel<ViewPanel_DialogBox>();
            Build<ContextView_Gameplay>();
        }

        static void MapMaker()
        {
            Build<Util_MapGenerator>();
            // The map camera component is added inside the callback, so Build fills it before the
            // object is activated.
            Build<Camera>(g => g.AddComponent<Util_MapCamera>());
            Panel<ViewPanel_DialogBox>();
            Build<ContextView_MapMaker>();
        }

        // A panel: the view with the Animator whose state clip sends the show and hide events.
        public static void Panel<T>(Action<T> more = null) where T : Component
        {
            // The Animator is added before more runs. Build then fills it in its second pass
            // together with anything more added.
            Build<T>(g =>
            {
                Animator clip = g.AddComponent<Animator>();
                clip.stateEvents = new[] { "OnStartAnimationClip", "OnEndAnimationClip" };
                if (more != null) more(g.GetComponent<T>());
            });
        }

        // An object holding T, its unset fields filled, activated (Awake) once complete.
        static T Build<T>(Action<GameObject> more = null) where T : Component
        {
            var g = new GameObject(typeof(T).Name);
            // Unity delays Awake for components on an inactive object, so none of them wakes until
            // every field is filled and the object is activated at the end.
            g.SetActive(false);
            T c = g.AddComponent<T>();
            // The main component is filled before more runs, so the callback can reach the fields
            // it sets, such as v.itemPrefab or v.widgetWarEnergy.
            Player.Fill(c);
            if (more != null) more(g);
            foreach (Component each in g.GetComponents<Component>())
                if (each != c) Player.Fill(each);
            g.SetActive(true);
            return c;
        }

        // A list prefab: an object outside the scene holding the item component.
        static void Prefab<T>(ref GameObject field) where T : Component
        {
            // The view's existing prefab object is destroyed first. Passing by ref makes the
            // view's field point to the new prefab that replaces it.
            UnityEngine.Object.DestroyImmediate(field);
            field = Player.Prefab(typeof(T).Name);
            // The item component is filled as soon as it is added, because the prefab is not
            // created through Build.
            Player.Fill(field.AddComponent<T>());
        }

        static void List(GameObject itemList)
        {
            itemList.AddComponent<UICenterOnChild>();
            itemList.AddComponent<UIWrapContent>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var g = new GameObject(name);
            // Passing false keeps the new object's local position and scale as they are instead of
            // preserving its world position.
            g.transform.SetParent(parent.transform, false);
            return g;
        }
    }
}
