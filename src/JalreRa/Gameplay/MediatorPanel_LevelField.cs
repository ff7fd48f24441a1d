/*
 * Drives the on-field gameplay panel. It links level events, wallet and options changes, layout
 * switches and raw input on the view's input root to visual effects, building selection and attack
 * orders, boost purchases, tutorial pop-ups and end-of-level bookkeeping. OnBind subscribes every
 * handler and sets starting widget values. OnFree releases the building items and removes the same
 * handlers one for one, so each subscription added in OnBind needs a matching removal there.
 * Update refreshes the balance bars, level timer and boost gauges from the shared Level and Common
 * state each time it runs.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class MediatorPanel_LevelField : Mediator_Panel<ViewPanel_LevelField>
    {
        #region Constructor
        public MediatorPanel_LevelField() : base() { }
        #endregion

        #region Protected methods
        /// <summary>
        /// Subscribes every handler and seeds the widgets so they show sensible values before the
        /// first Update. Any handler added here must also be removed in OnFree, or the shared Level
        /// and Common events keep calling into this mediator after it is freed.
        /// </summary>
        protected override void OnBind()
        {
            base.OnBind();

            // The pause handler is bound by its method name as a string, so renaming
            // OnClickButtonPause would silently break this link.
            SetDelegate(view.buttonPause, "OnClickButtonPause");

            // All three army boost buttons share one handler, which receives the chosen boost as
            // its argument and always draws on the Renewal gauge.
            view.widgetWarEnergy.buttonBoostArmyArmor.onClickButtonUse += OnClickButtonArmyBoostUse;
            view.widgetWarEnergy.buttonBoostArmyPower.onClickButtonUse += OnClickButtonArmyBoostUse;
            view.widgetWarEnergy.buttonBoostArmySpeed.onClickButtonUse += OnClickButtonArmyBoostUse;

            // The building boost buttons work the same way but draw on the Trophy gauge.
            view.widgetWarTrophy.buttonBoostBuildingArmor.onClickButtonUse += OnClickButtonBuildingBoostUse;
            view.widgetWarTrophy.buttonBoostBuildingPower.onClickButtonUse += OnClickButtonBuildingBoostUse;
            view.widgetWarTrophy.buttonBoostBuildingSpeed.onClickButtonUse += OnClickButtonBuildingBoostUse;

            Common.Wallet.onChange += OnChangeWallet;
            Common.Options.onChange += OnChangeOptions;
            Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;

            Level.levelLoaded.Listener += OnLoadedMap;

            Level.killUnit.Listener += OnKillUnit;

            Level.attkBuilding.Listener += OnAttkBuilding;
            Level.lostBuilding.Listener += OnLostBuilding;
            Level.grabBuilding.Listener += OnGrabBuilding;

            Level.levelPassed.Listener += OnVictory;
            Level.levelFailed.Listener += OnDefeat;

            Level.onAddUnit += OnAddUnit;
            Level.onRemoveUnit += OnRemoveUnit;

            Level.onAddDecor += OnAddDecor;
            Level.onRemoveDecor += OnRemoveDecor;

            // All map input arrives through the listener on the single rootInput object, so
            // clicks, presses and drags over the field are told apart by touch position, not by
            // which object was hit.
            UIEventListener.Get(view.rootInput).onClick += OnClick;
            UIEventListener.Get(view.rootInput).onDoubleClick += OnDoubleClick;
            UIEventListener.Get(view.rootInput).onDragStart += OnDragStart;
            UIEventListener.Get(view.rootInput).onDrag += OnDrag;
            UIEventListener.Get(view.rootInput).onDragOver += OnDragOver;
            UIEventListener.Get(view.rootInput).onDragOut += OnDragOut;
            UIEventListener.Get(view.rootInput).onDragEnd += OnDragEnd;
            UIEventListener.Get(view.rootInput).onKey += OnKey;
            UIEventListener.Get(view.rootInput).onPress += OnPress;

            if (view.widgetBattleState)
            {
                // Four equal quarter shares act as neutral bars until Update can divide real
                // resource counts; Update leaves these values in place while the total is zero or
                // less.
                view.widgetBattleState.player1Balance = 0.25f;
                view.widgetBattleState.player2Balance = 0.25f;
                view.widgetBattleState.player3Balance = 0.25f;
                view.widgetBattleState.player4Balance = 0.25f;
            }

            if (view.widgetJalreRar)
            {
                view.widgetJalreRar.timeText = Level.stringLevelTime;
            }

            if (view.itemWalletCurrencyStars)
            {
                view.itemWalletCurrencyStars.cash = Common.Wallet.sidCashStars.value;
            }
        }

        /// <summary>
        /// Frees the building items first, while the view and its item list still exist, then
        /// removes exactly the subscriptions made in OnBind.
        /// </summary>
        protected override void OnFree()
        {
            base.OnFree();

            FreeItemBuildingList();

            DelDelegate(view.buttonPause);

            view.widgetWarEnergy.buttonBoostArmyArmor.onClickButtonUse -= OnClickButtonArmyBoostUse;
            view.widgetWarEnergy.buttonBoostArmyPower.onClickButtonUse -= OnClickButtonArmyBoostUse;
            view.widgetWarEnergy.buttonBoostArmySpeed.onClickButtonUse -= OnClickButtonArmyBoostUse;

            view.widgetWarTrophy.buttonBoostBuildingArmor.onClickButtonUse -= OnClickButtonBuildingBoostUse;
            view.widgetWarTrophy.buttonBoostBuildingPower.onClickButtonUse -= OnClickButtonBuildingBoostUse;
            view.widgetWarTrophy.buttonBoostBuildingSpeed.onClickButtonUse -= OnClickButtonBuildingBoostUse;

            Common.Wallet.onChange -= OnChangeWallet;
            Common.Options.onChange -= OnChangeOptions;
            Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;

            Level.levelLoaded.Listener -= OnLoadedMap;

            Level.killUnit.Listener -= OnKillUnit;

            Level.attkBuilding.Listener -= OnAttkBuilding;
            Level.lostBuilding.Listener -= OnLostBuilding;
            Level.grabBuilding.Listener -= OnGrabBuilding;

            Level.levelPassed.Listener -= OnVictory;
            Level.levelFailed.Listener -= OnDefeat;

            Level.onAddUnit -= OnAddUnit;
            Level.onRemoveUnit -= OnRemoveUnit;

            Level.onAddDecor -= OnAddDecor;
            Level.onRemoveDecor -= OnRemoveDecor;

            UIEventListener.Get(view.rootInput).onClick -= OnClick;
            UIEventListener.Get(view.rootInput).onDoubleClick -= OnDoubleClick;
            UIEventListener.Get(view.rootInput).onDragStart -= OnDragStart;
            UIEventListener.Get(view.rootInput).onDrag -= OnDrag;
            UIEventListener.Get(view.rootInput).onDragOver -= OnDragOver;
            UIEventListener.Get(view.rootInput).onDragOut -= OnDragOut;
            UIEventListener.Get(view.rootInput).onDragEnd -= OnDragEnd;
            UIEventListener.Get(view.rootInput).onKey -= OnKey;
            UIEventListener.Get(view.rootInput).onPress -= OnPress;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Rebuilds one Item_Building per level building under itemBuildingList. It does nothing
        /// when no prefab is assigned.
        /// </summary>
        private void InitItemBuildingList()
        {
            if (view.itemBuildingPrefab)
            {
                // Old children are destroyed first so that a reloaded map does not stack new items
                // on top of the previous set.
                ShadowTools.DestroyAllChildren(view.itemBuildingList);
                foreach (var building in Level.listOfBuildings)
                {
                    var newItem = NGUITools.AddChild(view.itemBuildingList, view.itemBuildingPrefab).GetComponent<Item_Building>();

                    newItem.Init(building);

                    // Every item gets references to the same three shared effect objects from the
                    // view rather than its own copies.
                    newItem.fxBuildingSelect = view.fxBuildingSelect;
                    newItem.fxBuildingRadius = view.fxBuildingRadius;
                    newItem.fxBuildingAttack = view.fxBuildingAttack;

                    // Items sit at the building's own position, and scale is forced to one so the
                    // prefab's saved scale does not distort them.
                    newItem.transform.localPosition = building.position;
                    newItem.transform.localScale = Vector3.one;
                }
            }
        }

        private void FreeItemBuildingList()
        {
            if (view.itemBuildingList)
            {
                // Passing true also gathers inactive items, so hidden buildings are freed too.
                var items = view.itemBuildingList.GetComponentsInChildren<Item_Building>(true);
                foreach (var item in items)
                {
                    item.Free();
                }
            }
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Prepares the field once a level is loaded: it resolves decor sprites, applies the
        /// mission's flips and ground textures, and sets the overlay visibility. It builds the
        /// building items last.
        /// </summary>
        private void OnLoadedMap()
        {
            // Each decor only carries a sprite name, so the actual sprite is looked up in the
            // objects atlas here.
            for (int index = 0; index < Level.listOfDecors.Count; index++)
            {
                Level.listOfDecors[index].sprite = view.atlasObjects.GetSprite(Level.listOfDecors[index].spriteName);
            }

            // A horizontal flip mirrors the ground and object layers with a negative x scale. The
            // overlays are masked by texture, so their mask scale is mirrored too, keeping the
            // masks aligned with the mirrored ground.
            if (Level.mission.flipH)
            {
                view.gameLayerGround.transform.localScale = new Vector3(-1.0f, 1f, 1f);
                view.gameLayerObjects1.transform.localScale = new Vector3(-1.0f, 1f, 1f);
                view.gameLayerGroundOverlay.maskTextureScale = new Vector2(-1f, 1f);
                view.gameLayerDecorsOverlay.maskTextureScale = new Vector2(-1.0f, 1f);
            }
            else
            {
                view.gameLayerGround.transform.localScale = new Vector3(1.0f, 1f, 1f);
                view.gameLayerObjects1.transform.localScale = new Vector3(1.0f, 1f, 1f);
                view.gameLayerGroundOverlay.maskTextureScale = new Vector2(1f, 1f);
                view.gameLayerDecorsOverlay.maskTextureScale = new Vector2(1.0f, 1f);
            }

            // A vertical flip is not done by scaling. It loads a separate texture whose name is
            // the mission texture with "i" appended, and uses it for the ground and both overlay
            // masks.
            if (Level.mission.flipV)
            {
                view.gameLayerGround.levelTexture = Level.mission.texture + "i";
                view.gameLayerGroundOverlay.maskTexture = Level.mission.texture + "i";
                view.gameLayerDecorsOverlay.maskTexture = Level.mission.texture + "i";
            }
            else
            {
                view.gameLayerGround.levelTexture = Level.mission.texture;
                view.gameLayerGroundOverlay.maskTexture = Level.mission.texture;
                view.gameLayerDecorsOverlay.maskTexture = Level.mission.texture;
            }

            // The two overlays are shown only when the blood option equals 1; any other value
            // hides them.
            NGUITools.SetActiveSelf(view.gameLayerGroundOverlay.gameObject, Common.Options.bloodSwitch.value == 1);
            NGUITools.SetActiveSelf(view.gameLayerDecorsOverlay.gameObject, Common.Options.bloodSwitch.value == 1);

            InitItemBuildingList();
        }

        /// <summary>
        /// Re-applies the same blood-option rule as OnLoadedMap whenever the options change
        /// mid-level.
        /// </summary>
        private void OnChangeOptions()
        {
            NGUITools.SetActiveSelf(view.gameLayerGroundOverlay.gameObject, Common.Options.bloodSwitch.value == 1);
            NGUITools.SetActiveSelf(view.gameLayerDecorsOverlay.gameObject, Common.Options.bloodSwitch.value == 1);
        }

        private void OnChangeWallet()
        {
            if (view.itemWalletCurrencyStars)
            {
                view.itemWalletCurrencyStars.cash = Common.Wallet.sidCashStars.value;
            }
        }

        /// <summary>
        /// Applies an army boost by adding its duration to that boost's timer. A full Renewal gauge
        /// (1.0 or more) pays for it and is reset to 0. Otherwise one star is spent if the wallet
        /// holds at least one. For example, with Renewal at 1.0 and 5 stars, the boost is free,
        /// Renewal drops to 0 and the stars stay at 5. With Renewal at 0.6 and 0 stars, nothing
        /// happens and the boost panels stay open.
        /// </summary>
        private void OnClickButtonArmyBoostUse(Enum_Boosts boost)
        {
            var hidePanel = false;

            // The free path is tried first, so stars are only spent when the gauge is not full.
            if (Level.humanPlayer.boostTimers[(int)Enum_Boosts.Renewal] >= 1.0f)
            {
                // Durations are added, so using a boost again while it is still running extends it
                // rather than restarting it.
                Level.humanPlayer.boostTimers[(int)boost] += Common.Heroes.GetBoostDuration(boost);
                Level.humanPlayer.boostTimers[(int)Enum_Boosts.Renewal] = 0;

                hidePanel = true;
            }
            else if (Common.Wallet.sidCashStars.value >= 1)
            {
                Common.Wallet.sidCashStars.DecValue(1);

                Level.humanPlayer.boostTimers[(int)boost] += Common.Heroes.GetBoostDuration(boost);

                hidePanel = true;
            }

            // Both boost panels close only when a boost was actually applied.
            if (hidePanel)
            {
                if (view.widgetWarEnergy)
                {
                    view.widgetWarEnergy.HideBoosts();
                }

                if (view.widgetWarTrophy)
                {
                    view.widgetWarTrophy.HideBoosts();
                }
            }
        }

        /// <summary>
        /// Same rules as the army boost, except the Trophy gauge pays for the free use instead of
        /// Renewal.
        /// </summary>
        private void OnClickButtonBuildingBoostUse(Enum_Boosts boost)
        {
            var hidePanel = false;

            if (Level.humanPlayer.boostTimers[(int)Enum_Boosts.Trophy] >= 1.0f)
            {
                Level.humanPlayer.boostTimers[(int)boost] += Common.Heroes.GetBoostDuration(boost);
                Level.humanPlayer.boostTimers[(int)Enum_Boosts.Trophy] = 0;

                hidePanel = true;
            }
            else if (Common.Wallet.sidCashStars.value >= 1)
            {
                Common.Wallet.sidCashStars.DecValue(1);
                Level.humanPlayer.boostTimers[(int)boost] += Common.Heroes.GetBoostDuration(boost);

                hidePanel = true;
            }

            if (hidePanel)
            {
                if (view.widgetWarEnergy)
                {
                    view.widgetWarEnergy.HideBoosts();
                }

                if (view.widgetWarTrophy)
                {
                    view.widgetWarTrophy.HideBoosts();
                }
            }
        }

        private void OnClickButtonPause()
        {
            Common.SwitchLayout.Show(Layout_Name.Common_Options);
        }

        private void OnAddUnit(LevelVO_Unit unit)
        {
		}

        /// <summary>
        /// Only units whose cause of death is Outgone leave a blood puddle; other causes emit
        /// nothing here.
        /// </summary>
        private void OnRemoveUnit(LevelVO_Unit unit, LevelVO_Unit.CauseDeath causeDeath)
		{
			if ((view.fxUnitBloodPaddle) && (causeDeath == LevelVO_Unit.CauseDeath.Outgone))
			{
                var param = new ParticleSystem.EmitParams();

                param.position = unit.position;
                // The puddle takes the colour of the unit's owner, looked up by that army's player
                // ID.
                param.startColor = LevelVO_Player.Color32Values[unit.army.playerID];
                // The velocity is a random direction at a speed of 100 to 150, with its y halved
                // to give a flattened spread. For example, a speed of 120 pointing straight up
                // becomes (0, 60, 0).
                Vector3 velocity = ShadowMath.Rotate(Vector2.right, ShadowMath.RandomValue(360.0f)) * ShadowMath.RandomRange(100.0f, 150.0f);
                velocity.Scale(new Vector3(1.0f, 0.5f, 1.0f));
                param.velocity = velocity;

                view.fxUnitBloodPaddle.Emit(param, 1);
            }
        }

        /// <summary>
        /// A newly added decor spawns one puddle particle in its player colour, launched mostly
        /// downward.
        /// </summary>
        void OnAddDecor(LevelVO_Decor decor)
        {
            if (view.fxUnitBloodPaddle)
            {
                var param = new ParticleSystem.EmitParams();

                param.position = decor.position;
                param.startColor = decor.playerColor;
                // Subtracting (0, 200) biases the direction downward before it is normalised. For
                // example, a start velocity of (0, 0) gives direction (0, -1), so after the speed
                // roll and the y halving the velocity is between (0, -50) and (0, -75). If the
                // start velocity is exactly (0, 200), the difference is zero, Unity's normalized
                // returns zero, and the particle does not move.
                Vector3 velocity = (decor.startVelocity - new Vector2(0.0f, 200f)).normalized * ShadowMath.RandomRange(100.0f, 150.0f);
                velocity.Scale(new Vector3(1.0f, 0.5f, 1.0f));
                param.velocity = velocity;

                view.fxUnitBloodPaddle.Emit(param, 1);
            }
        }

        /// <summary>
        /// Removing a decor bursts three drops at its position and adds one puddle, computed the
        /// same way as in OnAddDecor.
        /// </summary>
        void OnRemoveDecor(LevelVO_Decor decor)
        {
            if (view.fxUnitBloodDrops)
            {
                var param = new ParticleSystem.EmitParams();

                param.position = decor.position;
                param.startColor = decor.playerColor;

                view.fxUnitBloodDrops.Emit(param, 3);
            }

            if (view.fxUnitBloodPaddle)
            {
                var param = new ParticleSystem.EmitParams();

                param.position =  decor.position;
                param.startColor = decor.playerColor;
                Vector3 velocity = (decor.startVelocity - new Vector2(0.0f, 200f)).normalized * ShadowMath.RandomRange(100.0f, 150.0f);
                velocity.Scale(new Vector3(1.0f, 0.5f, 1.0f));
                param.velocity = velocity;

                view.fxUnitBloodPaddle.Emit(param, 1);
            }
        }

        /// <summary>
        /// Only kills made by the human player release a war-energy particle at the dead unit's
        /// position.
        /// </summary>
        private void OnKillUnit(int playerID, LevelVO_Unit unit)
        {
            if (Level.IsHuman(playerID))
            {
                if (view.fxWarEnergy)
                {
                    var param = new ParticleSystem.EmitParams();
                    param.position = unit.position;
                    view.fxWarEnergy.Emit(param, 1);
                }
            }
        }

        /// <summary>
        /// Tutorial triggers for the human attacking particular nodes in missions 3 and 4. Each
        /// tutorial is shown only while its completion value is still 0.
        /// </summary>
        private void OnAttkBuilding(int playerID, LevelVO_Building building)
        {
            if (Level.mission.num == 3)
            {
                if (Level.IsHuman(playerID))
                {
                    if (building.nodeID == 2)
                    {
                        ModelItem_Tutorial tutorial = Common.Tutorials.GetItem("Tutorial_M003_FortShow");
                        if ((tutorial != null) && (tutorial.sidCompleted.value == 0))
                        {
                            // The tutorial layout is switched in before the tutorial item is
                            // dispatched.
                            Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
                            Common.ShowTutorial.Dispatch(tutorial);
                        }
                    }
                }
            }

            if (Level.mission.num == 4)
            {
                if (Level.IsHuman(playerID))
                {
                    // In mission 4, attacking either node 6 or node 14 leads to the same cannon
                    // tutorial.
                    if (building.nodeID == 6 || building.nodeID == 14)
                    {
                        ModelItem_Tutorial tutorial = Common.Tutorials.GetItem("Tutorial_M004_CannonShow");
                        if ((tutorial != null) && (tutorial.sidCompleted.value == 0))
                        {
                            Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
                            Common.ShowTutorial.Dispatch(tutorial);
                        }
                    }
                }
            }
        }

        private void OnLostBuilding(int playerID, LevelVO_Building building)
        {
            
        }

        /// <summary>
        /// Capturing a building gives the human five trophy particles at the building, then checks
        /// mission-specific tutorial triggers for missions 1, 2 and 4.
        /// </summary>
        private void OnGrabBuilding(int playerID, LevelVO_Building building)
        {
            if (Level.IsHuman(playerID))
            {
                if (view.fxWarTrophy)
                {
                    var param = new ParticleSystem.EmitParams();
                    param.position = building.position;
                    view.fxWarTrophy.Emit(param, 5);
                }
            }

            if (Level.mission.num == 1)
            {
                if (Level.IsHuman(playerID))
                {
                    if (building.nodeID == 2)
                    {
                        ModelItem_Tutorial tutorial = Common.Tutorials.GetItem("Tutorial_M001_GroupAttack");
                        if ((tutorial != null) && (tutorial.sidCompleted.value == 0))
                        {
                            Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
                            Common.ShowTutorial.Dispatch(tutorial);
                        }
                    }
                }
            }

            if (Level.mission.num == 2)
            {
                if (Level.IsHuman(playerID))
                {
                    // In mission 2, nodes 0 and 2 trigger alternative tutorials. Whichever node is
                    // captured first shows its tutorial and marks the other one completed, so the
                    // player sees at most one of the pair.
                    if (building.nodeID == 0)
                    {
                        ModelItem_Tutorial tutorial = Common.Tutorials.GetItem("Tutorial_M002_MassiveAttack_A");
                        if ((tutorial != null) && (tutorial.sidCompleted.value == 0))
                        {
                            Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
                            Common.ShowTutorial.Dispatch(tutorial);
                        }

                        tutorial = Common.Tutorials.GetItem("Tutorial_M002_MassiveAttack_B");
                        // MaxValue(1) raises the other tutorial's completion to at least 1 and
                        // leaves it unchanged if it is already higher.
                        tutorial.sidCompleted.MaxValue(1);
                    }

                    if (building.nodeID == 2)
                    {
                        ModelItem_Tutorial tutorial = Common.Tutorials.GetItem("Tutorial_M002_MassiveAttack_B");
                        if ((tutorial != null) && (tutorial.sidCompleted.value == 0))
                        {
                            Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
                            Common.ShowTutorial.Dispatch(tutorial);
                        }

                        tutorial = Common.Tutorials.GetItem("Tutorial_M002_MassiveAttack_A");
                        tutorial.sidCompleted.MaxValue(1);
                    }
                }
            }

			if (Level.mission.num == 4)
            {
                if (Level.IsHuman(playerID))
                {
                    if (building.nodeID == 10)
                    {
                        ModelItem_Tutorial tutorial = Common.Tutorials.GetItem("Tutorial_M004_StableAccum");
                        if ((tutorial != null) && (tutorial.sidCompleted.value == 0))
                        {
                            Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
                            Common.ShowTutorial.Dispatch(tutorial);
                        }
                    }

                    // Node 6 in mission 4 also has an attack-time tutorial in OnAttkBuilding; this
                    // capture-time one is a separate tutorial item.
                    if (building.nodeID == 6)
                    {
                        ModelItem_Tutorial tutorial = Common.Tutorials.GetItem("Tutorial_M004_CannonAccum");
                        if ((tutorial != null) && (tutorial.sidCompleted.value == 0))
                        {
                            Common.SwitchLayout.Show(Layout_Name.Gameplay_Tutorial);
                            Common.ShowTutorial.Dispatch(tutorial);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The result layout is shown first, then rewards and counters are recorded.
        /// </summary>
        private void OnVictory()
        {
            Common.SwitchLayout.Show(Layout_Name.Gameplay_Victory);

            UpdateStats(true);
        }

        private void OnDefeat()
        {
            Common.SwitchLayout.Show(Layout_Name.Gameplay_Defeat);

            UpdateStats(false);
        }

        /// <summary>
        /// Records the outcome of a level. A victory pays rewards, raises the best difficulty,
        /// unlocks neighbouring missions, may advance the current mission and counts the pass. A
        /// defeat counts the failure and raises the special-pack help value. Both outcomes then may
        /// flag the sale event and add the human player's level counters to the award totals.
        /// </summary>
        private void UpdateStats(bool victory)
        {
            if (victory)
            {
                var mission = Level.mission;

                // Completion is read before anything is changed, so the later checks can tell a
                // first clear from a replay.
                var alreadyCompleted = mission.completed;

                // Rewards depend on the difficulty played and are paid on every victory, replays
                // included.
                var rewardCoins = mission.GetRewardCoins(Level.currDifficulty);
                var rewardStars = mission.GetRewardStars(Level.currDifficulty);

                Common.PurchaseProduct.Execute((int)Model_Wallet.Currency.Coins, rewardCoins);
                Common.PurchaseProduct.Execute((int)Model_Wallet.Currency.Stars, rewardStars);

                // The stored difficulty only ever rises. For example, a stored Normal with a win
                // on Expert becomes Expert, and a later win on Simple leaves it at Expert.
                if (mission.sidDifficulty.value < (int)Level.currDifficulty)
                {
                    mission.sidDifficulty.MaxValue((int)Level.currDifficulty);
                }

                ModelItem_Mission nextMission = null;
                ModelItem_Mission neighborMission = null;
                // Every uncompleted neighbour becomes at least Available, and the first such
                // neighbour in list order becomes the candidate next mission. Neighbours that
                // cannot be found or are already completed are skipped.
                foreach (var neighbor in mission.neighbors)
                {
                    neighborMission = Common.Missions.GetMission(neighbor);
                    if (neighborMission == null)
                    {
                    }
                    else
                    {
                        if (neighborMission.completed)
                        {
                            continue;
                        }

                        neighborMission.sidAvailability.MaxValue((int)ModelItem_Mission.Availability.Available);

                        if (nextMission == null)
                        {
                            nextMission = neighborMission;
                        }
                    }
                }

                // When no neighbour qualifies, the next mission falls back to
                // Common.Missions.GetNextMission, but only on a first clear.
                if (nextMission == null && !alreadyCompleted)
                {
                    nextMission = Common.Missions.GetNextMission();
                }

                // The current mission pointer moves only on a first clear, so replaying an old
                // mission never pulls the player backwards.
                if (nextMission != null && !alreadyCompleted)
                {
                    Common.Missions.currMissionNum = nextMission.num;
                }

                MiroLor.Awards.IncCounter(ModelItem_Award.Counters.LevelPassed, 1);

                MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_All, 1);
                // The per-difficulty pass counter is added on top of the all-missions counter; a
                // difficulty outside these five cases only counts toward the total.
                switch (Level.currDifficulty)
                {
                    case ModelItem_Mission.Difficulty.Simple: MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Simple, 1); break;
                    case ModelItem_Mission.Difficulty.Normal: MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Normal, 1); break;
                    case ModelItem_Mission.Difficulty.Expert: MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Expert, 1); break;
                    case ModelItem_Mission.Difficulty.Brutal: MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Brutal, 1); break;
                    case ModelItem_Mission.Difficulty.Unreal: MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Unreal, 1); break;
                }

                Common.Player.sidEventSpecialPackHelp.value = 0; // Reset special pack
            }
            else
            {
                MiroLor.Awards.IncCounter(ModelItem_Award.Counters.LevelFailed, 1);

                // Each defeat adds 2 to the special-pack help value, and the next victory resets
                // it to 0.
                Common.Player.sidEventSpecialPackHelp.value += 2;
            }

            // From mission number 5 onward, the sale flag is set to 1 once and left alone after
            // that.
            if (Level.mission.num >= 5)
            {
                if (Common.Player.sidEventSpecialPackSale.value == 0)
                {
                    Common.Player.sidEventSpecialPackSale.value = 1;
                }
            }

            // The remaining lines add this level's human-player counters to the award counters of
            // the same name, for wins and losses alike.
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_All, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_All));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Defense, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_Defense));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Capture, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_Capture));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Crusade, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_Crusade));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Normal, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_Normal));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Speedy, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_Speedy));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Strong, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_Strong));

            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_All, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_All));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Defense, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_Defense));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Capture, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_Capture));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Crusade, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_Crusade));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Normal, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_Normal));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Speedy, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_Speedy));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Strong, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_Strong));

            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_All, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneUpgrades_All));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level2, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneUpgrades_Level2));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level3, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneUpgrades_Level3));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level4, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneUpgrades_Level4));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level5, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneUpgrades_Level5));

            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_All, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_All));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Casarm, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Casarm));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Castle, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Castle));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Cannon, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Cannon));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Smithy, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Smithy));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Stable, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Stable));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level1, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Level1));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level2, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Level2));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level3, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Level3));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level4, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Level4));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level5, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostBuildings_Level5));

            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_All, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_All));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Casarm, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Casarm));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Castle, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Castle));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Cannon, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Cannon));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Smithy, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Smithy));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Stable, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Stable));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level1, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Level1));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level2, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Level2));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level3, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Level3));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level4, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Level4));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level5, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Level5));

            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerDoneAttacks_Success, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneAttacks_Success));
            MiroLor.Awards.IncCounter(ModelItem_Award.Counters.PlayerDoneAttacks_Failure, Level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneAttacks_Failure));
        }

        private void OnKey(GameObject go, KeyCode key)
        {
        }

        /// <summary>
        /// A right mouse press (NGUI touch ID -2) clears the selection. Otherwise, only the release
        /// of a press acts: if it lands on a building the human does not own and something is
        /// selected, each selected building tries to attack it.
        /// </summary>
        private void OnPress(GameObject go, bool state)
        {
            if (UICamera.currentTouchID == -2)
            {
                Level.ClearSelectedBuildings();
            }
            else
            {
                var pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                // The nearest building to the touch point in world space is taken as the target;
                // FindNearestBuilding may return null, and that case is ignored.
                var building = Level.FindNearestBuilding((Vector2)pos);

                if (state)
                {
                }
                else
                {
                    if (building == null)
                    {
                    }
                    else if (building.playerID == Level.humanID)
                    {
                    }
                    else
                    {
                        if (Level.listOfSelectedBuildings.Count > 0)
                        {
                            var attacked = false;

                            for (int index = 0; index < Level.listOfSelectedBuildings.Count; index++)
                            {
                                var attkBuilding = Level.listOfSelectedBuildings[index];

                                if (Level.Attack(attkBuilding, building))
                                {
                                    attacked = true;
                                }
                            }

                            // The selection is cleared only if at least one attack was accepted,
                            // so a fully refused order keeps the buildings selected for another
                            // try.
                            if (attacked)
                            {
                                Level.ClearSelectedBuildings();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicking one of the human's own buildings sends every other selected building to
        /// it; its own selection is skipped by the inequality check.
        /// </summary>
        private void OnDoubleClick(GameObject go)
        {
            var pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
            var building = Level.FindNearestBuilding((Vector2)pos);

            if (building == null)
            {
            }
            else if (building.playerID == Level.humanID)
            {
                if (Level.listOfSelectedBuildings.Count > 0)
                {
                    // A selection made up only of the double-clicked building has nothing else to
                    // send, so nothing happens.
                    if (Level.listOfSelectedBuildings.Count == 1 && building.Selected)
                    {
                    }
                    else
                    {
                        var attacked = false;

                        for (int index = 0; index < Level.listOfSelectedBuildings.Count; index++)
                        {
                            var attkBuilding = Level.listOfSelectedBuildings[index];

                            if (attkBuilding != building)
                            {
                                if (Level.Attack(attkBuilding, building))
                                {
                                    attacked = true;
                                }
                            }
                        }

                        if (attacked)
                        {
                            Level.ClearSelectedBuildings();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any click on the field first closes both boost panels.
        /// </summary>
        private void OnClick(GameObject go)
        {
            if (view.widgetWarEnergy)
            {
                view.widgetWarEnergy.HideBoosts();
            }

            if (view.widgetWarTrophy)
            {
                view.widgetWarTrophy.HideBoosts();
            }

            // A right click clears the selection. A left click on empty ground also clears it. A
            // left click on the human's own building toggles that building in the selection, and a
            // click on any other building leaves the selection unchanged here.
            if (UICamera.currentTouchID == -2)
            {
                Level.ClearSelectedBuildings();
            }
            else
            {
                var pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                var building = Level.FindNearestBuilding((Vector2)pos);

                if (building == null)
                {
                    Level.ClearSelectedBuildings();
                }
                else if (building.playerID == Level.humanID)
                {
                    if (building.Selected)
                    {
                        Level.RemoveSelectedBuilding(building);
                    }
                    else
                    {
                        Level.AddSelectedBuilding(building);
                    }
                }
            }
        }

        private void OnDragStart(GameObject go)
        {
        }

        /// <summary>
        /// Dragging across the field adds each of the human's unselected buildings it passes over;
        /// a drag never removes a building from the selection.
        /// </summary>
        private void OnDrag(GameObject go, Vector2 delta)
        {
            var pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
            var building = Level.FindNearestBuilding((Vector2)pos);

            if (building != null && building.playerID == Level.humanID && !building.Selected)
            {
                Level.AddSelectedBuilding(building);
            }
        }

        private void OnDragOut(GameObject go)
        {
        }

        private void OnDragOver(GameObject go)
        {
        }

        private void OnDragEnd(GameObject go)
        {
        }

        /// <summary>
        /// The Gameplay_Field layout shows the panel and resumes the battle. The tutorial layout
        /// keeps the panel visible but paused. Every other layout blurs the panel and pauses. Boost
        /// panels are closed on any switch.
        /// </summary>
        private void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Gameplay_Field:
                    {
                        view.Show();

                        Level.battleIsPaused = false;
                    }
                    break;
                case Layout_Name.Gameplay_Tutorial:
                    {
                        view.Show();

                        Level.battleIsPaused = true;
                    }
                    break;
                default:
                    {
                        view.Blur();

                        Level.battleIsPaused = true;
                    }
                    break;
            }

            if (view.widgetWarEnergy)
            {
                view.widgetWarEnergy.HideBoosts();
            }

            if (view.widgetWarTrophy)
            {
                view.widgetWarTrophy.HideBoosts();
            }
        }

        /// <summary>
        /// Refreshes the battle-state bars, the level timer and both boost gauges from the current
        /// level state each time it runs.
        /// </summary>
        private void Update()
        {
            // Update player balance data

            if (view.widgetBattleState)
            {
                // Player 0 is left out of the total, so the four balances are shares of the
                // resources held by players 1–4. For example, with allResources 100 and player 0
                // holding 20, playersResources is 80, and player 1 holding 40 shows 0.5. When
                // playersResources is 0 or less, the bars keep their previous values and no division
                // by zero happens.
                var playersResources = LevelVO_Player.allResources - Level.Player(0).curResources;
                if (playersResources > 0)
                {
                    view.widgetBattleState.player1Balance = Level.Player(1).curResources / playersResources;
                    view.widgetBattleState.player2Balance = Level.Player(2).curResources / playersResources;
                    view.widgetBattleState.player3Balance = Level.Player(3).curResources / playersResources;
                    view.widgetBattleState.player4Balance = Level.Player(4).curResources / playersResources;
                }
            }

            if (view.widgetJalreRar)
            {
                view.widgetJalreRar.timeText = Level.stringLevelTime;
            }

            if (view.widgetWarEnergy)
            {
                // The Renewal timer works as a readiness ratio, where 1.0 or more means a free
                // army boost is available.
                var readyRate = Level.humanPlayer.boostTimers[(int)Enum_Boosts.Renewal];

                view.widgetWarEnergy.progressBarValue = readyRate;
                // The use button is enabled under the same condition that
                // OnClickButtonArmyBoostUse accepts: at least one star, or a full gauge.
                view.widgetWarEnergy.buttonUseEnable = Common.Wallet.sidCashStars.value > 0 || readyRate >= 1.0f;
            }

            if (view.widgetWarTrophy)
            {
                // The Trophy gauge does the same for building boosts, matching
                // OnClickButtonBuildingBoostUse.
                var readyRate = Level.humanPlayer.boostTimers[(int)Enum_Boosts.Trophy];

                view.widgetWarTrophy.progressBarValue = readyRate;
                view.widgetWarTrophy.buttonUseEnable = Common.Wallet.sidCashStars.value > 0 || readyRate >= 1.0f;
            }
        }
        #endregion
    }
}
