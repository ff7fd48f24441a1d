/*
 * Holds the whole state of one battle in a lazily created singleton: players, the node graph read
 * from a JSON level resource, buildings, armies, units and decor, plus signals that report level
 * events and statistics. Load resets everything, parses nodes, derives edge lengths and angles,
 * and numbers the buildings. It then precomputes neighbor routes and every chain of routes between
 * buildings, depth-sorts the drawable objects and fires levelLoaded. While the battle is unpaused,
 * Update advances a timer; on the server it also runs fixed ticks of SyncUpdate followed by
 * StatUpdate, which recount per-player totals and decide win or loss, while a client ticks once
 * per ProcessUpdate call. ReadSave must run before WriteSave or ClearSave, because it creates the
 * prefs field those two use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay{
    /// <summary>
    /// Only one instance exists, reached through instance; the private constructor does nothing, so
    /// every list stays null until Load calls Reset.
    /// </summary>
    public class Model_Level {

        /// <summary>
        /// Keys for values kept in player prefs; LevelTimer becomes the key of the saved level
        /// timer through ToPrefsKey.
        /// </summary>
        enum Prefs {
            LevelTimer,
        }
        static Model_Level _instance = null;
        /// <summary>
        /// Length in seconds of one simulation tick; Update runs as many SyncUpdate and StatUpdate
        /// pairs as elapsed time covers, so 0.5 gives two ticks per second of play. It is static,
        /// so every level shares it.
        /// </summary>
        public static float DeltaFrameTime = 0.5f;
        /// <summary>
        /// Creates the model on first access and logs that event; later reads return the same
        /// object, so state carries over between loads until Reset replaces it.
        /// </summary>
        public static Model_Level instance{
            get{
                if (_instance == null) {
                    _instance = new Model_Level();
                    ShadowDebug.Log("Model_Level::instance was created");
                }
                return _instance;
            }
        }

        Model_Level() {
        }

        bool isMultiplayerProcess;
        /// <summary>
        /// Created by ReadSave; WriteSave and ClearSave dereference it, so they need ReadSave to
        /// have run first.
        /// </summary>
        PrefsFieldFloat pfLevelTimer;

        //---------------------------------------------------------------------* LEVEL CONFIG *--

        public int humanID = 1;
        public int maximumBuildingLevel = LevelVO_Building.MaxLevel;

        //----------------------------------------------------------------------* TOP LEVEL INFO *--

        public ModelItem_Mission mission { get; private set; }
        /// <summary>
        /// Set by StatUpdate or the cheat methods; once either flag is true, Update stops advancing
        /// the battle.
        /// </summary>
        public bool battleIsLost { get; protected set; }
        public bool battleIsWon { get; protected set; }
        /// <summary>
        /// Reset sets this to true, so a freshly loaded level does not advance until some caller
        /// clears it.
        /// </summary>
        public bool battleIsPaused { get; set; }

        ModelItem_Mission.Difficulty _currDifficulty;
        /// <summary>
        /// Setting the difficulty refills the static boost and skill tables in LevelVO_Player for
        /// each index from ArmyArmor up to SIZE; the setter reads mission, so it must not run
        /// before mission is assigned.
        /// </summary>
        public ModelItem_Mission.Difficulty currDifficulty{
            get{ return _currDifficulty; }
            set{
                _currDifficulty = value;
                // Player boosts come from Common.Heroes per boost, while enemy boosts are fixed at
                // value 2 and duration 10 for every boost, whatever the difficulty.
                for (Enum_Boosts e = Enum_Boosts.ArmyArmor; e < Enum_Boosts.SIZE; e++){
                    LevelVO_Player.PlayerCurrBoostValue[(int)e]     = Common.Heroes.GetBoostValue( e );
                    LevelVO_Player.PlayerCurrBoostDuration[(int)e]     = Common.Heroes.GetBoostDuration( e );
                    LevelVO_Player.Enemy0CurrBoostValue[(int)e]     = 2;
                    LevelVO_Player.Enemy0CurrBoostDuration[(int)e]     = 10;
                }
                // The base skill values depend only on difficulty and side, not on e, so every
                // enemy skill gets the same value, while each player skill is that base scaled by
                // the hero value; a base of 1.5 and a hero value of 2 give 3.
                for (Enum_Skills e = Enum_Skills.ArmyArmor; e < Enum_Skills.SIZE; e++){
                    float humanSkill = mission.GetBaseSkillValue(_currDifficulty, ModelItem_Mission.Handler.Player);
                    float enemySkill = mission.GetBaseSkillValue(_currDifficulty, ModelItem_Mission.Handler.Enemy0);
                    LevelVO_Player.PlayerCurrSkillValue[(int)e]     = humanSkill * Common.Heroes.GetSkillValue( e );
                    LevelVO_Player.Enemy0CurrSkillValue[(int)e]     = enemySkill;
                }
            }
        }

        /// <summary>
        /// Truncates the timer to whole seconds and splits them into minutes and seconds: 125.7
        /// becomes 125, giving 2 and 5, shown as 02:05. A negative timer shows --:--, and minutes
        /// are not capped, so 6000 seconds shows 100:00.
        /// </summary>
        public string stringLevelTime{
            get{
                int seconds = (int)levelTimer;
                if (seconds < 0) return "--:--";
                int minutes = seconds / 60;
                return string.Format("{0:D2}:{1:D2}", minutes, seconds % 60);
            }
        }
        /// <summary>
        /// Seconds of unpaused play, advanced in Update, zeroed by Reset and stored by WriteSave.
        /// </summary>
        public float levelTimer{ get; protected set; }

        //-----------------------------------------------------------------------* LEVEL OBJECTS *--

        public List<LevelVO_Player>         players;
        /// <summary>
        /// Nodes in file order; every node's edgeList holds indices into this list, and GetPath
        /// finds a building's node through nodeID.
        /// </summary>
        public List<LevelVO_Node>           listOfNodes;
        public List<LevelVO_Decor>          listOfDecors;
        public List<LevelVO_Army>           listOfArmies;
        public List<LevelVO_Unit>           listOfUnits;
        /// <summary>
        /// Buildings in node order; Load sets each building's ID to its index here, which
        /// ProcessAttack and ProcessBuildingUpgrade rely on when they look buildings up.
        /// </summary>
        public List<LevelVO_Building>       listOfBuildings;
        /// <summary>
        /// Kept in step with each building's Selected flag by the selection methods below.
        /// </summary>
        public List<LevelVO_Building>       listOfSelectedBuildings;
        /// <summary>
        /// Buildings, decor and units ordered by depth, rebuilt by CountingSort after Load and on
        /// every Update.
        /// </summary>
        public VOLevel[]                    listOfSortedObjects;

        /// <summary>
        /// Optional callbacks; AddUnit and RemoveUnit call them before they change listOfUnits.
        /// </summary>
        public Action<LevelVO_Unit>                     onAddUnit;
        public Action<LevelVO_Unit, LevelVO_Unit.CauseDeath>   onRemoveUnit;

        public Action<LevelVO_Decor>                    onAddDecor;
        public Action<LevelVO_Decor>                    onRemoveDecor;

        /// <summary>
        /// Audio values recomputed on each Update from the unit count and the summed unit
        /// positions.
        /// </summary>
        public float panFactor;
        public float volumeFactor;
        public float distanceFactor;

        //--------------------------------------------------------------------------------------* LEVEL EVENTS *--

        public Signal               levelLoaded     = new Signal();
        public Signal               levelPaused     = new Signal();
        public Signal               levelPlayed     = new Signal();
        public Signal               levelFailed     = new Signal();
        public Signal               levelPassed     = new Signal();
        /// <summary>
        /// The typed signals carry the player index the event is credited to and the unit or
        /// building involved.
        /// </summary>
        public Signal<int, LevelVO_Unit>      lostUnit        = new Signal<int, LevelVO_Unit>();
        public Signal<int, LevelVO_Unit>      killUnit        = new Signal<int, LevelVO_Unit>();
        public Signal<int, LevelVO_Building>  lostBuilding    = new Signal<int, LevelVO_Building>();
        public Signal<int, LevelVO_Building>  grabBuilding    = new Signal<int, LevelVO_Building>();
        public Signal<int, LevelVO_Building>  attkBuilding    = new Signal<int, LevelVO_Building>();

        //--------------------------------------------------------------------* SERV AND CLIENT INFO *--

        public float     frameTimer { get; protected set; }
        /// <summary>
        /// frameCounter counts completed simulation ticks, and SyncUpdate treats a zero count as
        /// the first tick; frameTimer holds the time left before the next server tick.
        /// </summary>
        public int      frameCounter { get; protected set; }
        /// <summary>
        /// Reset makes the model a server and not a client; Update ticks only when isServer is
        /// true, and ProcessUpdate ticks only when isClient is true.
        /// </summary>
        public bool     isServer { get; set; }
        public bool     isClient { get; set; }

        //-------------------------------------------------------------------------* CREATE NEW LVL *--

        public void Load(ModelItem_Mission info) {

            // A null mission or a missing resource returns before Reset, leaving the previous
            // level's state untouched.
            if (info == null) {
                ShadowDebug.LogWarning("ViewPanel_LevelField::LevelLoad failed, name is empty!");
                return;
            }

            // The layout is a text asset under Resources/Levels, named by the mission's scheme.
            TextAsset data = Resources.Load<TextAsset>("Levels/" + info.scheme);

            if (!data) {
                ShadowDebug.LogWarning(
                    "ViewPanel_LevelField::LoadMap failed, <" + info.scheme + "> level not found!"
                );
                return;
            }

            // Reset must come before anything is added, because it replaces every list with a new
            // empty one.
            Reset();

            mission = info;
            // mission is assigned first because the difficulty setter reads it; difficulty always
            // starts at Simple here.
            currDifficulty = ModelItem_Mission.Difficulty.Simple;
            humanID = 1;

            // Creates one player per slot up to maxPlayers, with the slot index as ID. The human
            // slot is marked non-AI here only while the application is playing, but the statements
            // after the loop set it regardless.
            for (int i = 0; i < LevelVO_Player.maxPlayers; i++) {
                LevelVO_Player player = new LevelVO_Player(this);
                player.ID = i;
                if (Application.isPlaying && i == humanID) player.AI = false;
                players.Add(player);
            }

            players[humanID].AI = false;
            players[humanID].sleep = false;

            // Slot 0 is a non-AI player kept asleep; StatUpdate leaves sleeping players out of
            // activePlayers, and the win and loss checks skip a humanID of 0.
            players[0].AI = false;
            players[0].sleep = true;

            // FromJSON only adds nodes; buildings are gathered afterwards from nodes whose
            // building is set.
            JSONObject json = new JSONObject(data.text);

            FromJSON(json);

            Resources.UnloadAsset(data);

            // Rebuilds each node's edge lengths and angles in the same order as edgeList, because
            // GetPath reads edgeLengthList[i] as the length of edge i; a node at (0,0) with an
            // edge to (3,4) gets length 5.
            for (int i = 0; i < listOfNodes.Count; i++) {
                LevelVO_Node node = listOfNodes[i];
                node.edgeLengthList.Clear();
                node.edgeAngleList.Clear();
                if (node.building != null) {
                    listOfBuildings.Add(node.building);
                }
                for (int j = 0; j < node.edgeList.Count; j++) {
                    LevelVO_Node edgeNode = listOfNodes[node.edgeList[j]];
                    float length = (edgeNode.position - node.position).magnitude;
                    node.edgeLengthList.Add(length);
                    node.edgeAngleList.Add(ShadowMath.Angle(edgeNode.position - node.position, Vector2.right));
                }
            }

            // IDs follow the building order, so each ID equals the building's index in
            // listOfBuildings; Way compares these IDs, so they must be set before
            // OptimizePathFind.
            for (int i = 0; i < listOfBuildings.Count; i++) {
                listOfBuildings[i].ID = i;
            }

            // Three map textures each get one extra decor sprite, with a separate sprite name when
            // the mission is flipped vertically.
            if (mission.texture == "016") {
                LevelVO_Decor decor = new LevelVO_Decor(this);
                decor.spriteName = mission.flipV ? "Decor_016i" : "Decor_016";
                listOfDecors.Add(decor);
            }
            if (mission.texture == "018") {
                LevelVO_Decor decor = new LevelVO_Decor(this);
                decor.spriteName = mission.flipV ? "Decor_018i" : "Decor_018";
                listOfDecors.Add(decor);
            }
            if (mission.texture == "020") {
                LevelVO_Decor decor = new LevelVO_Decor(this);
                decor.spriteName = mission.flipV ? "Decor_020i" : "Decor_020";
                listOfDecors.Add(decor);
            }

            // Routes are computed once, after the buildings and their IDs exist; the depth sort
            // then includes the decor just added, and levelLoaded fires last so listeners see a
            // finished level.
            OptimizePathFind();
            CountingSort();

            levelLoaded.Dispatch();
        }

        public void ReadSave() {

            // Creates the timer's prefs field with a default of 0, then lets each player,
            // building, army and unit read its own saved state; levelTimer itself is not assigned
            // here.
            pfLevelTimer = new PrefsFieldFloat(Prefs.LevelTimer.ToPrefsKey(), 0);

            for (int i = 0; i < players.Count; i++) {
                players[i].ReadSave();
            }

            for (int i = 0; i < listOfBuildings.Count; i++) {
                listOfBuildings[i].ReadSave();
            }

            for (int i = 0; i < listOfArmies.Count; i++) {
                listOfArmies[i].ReadSave();
            }

            for (int i = 0; i < listOfUnits.Count; i++) {
                listOfUnits[i].ReadSave();
            }
        }
        public void WriteSave() {

            // Stores the current timer, then hands off to each object in the same order as
            // ReadSave.
            pfLevelTimer.value = levelTimer;

            for (int i = 0; i < players.Count; i++) {
                players[i].WriteSave();
            }

            for (int i = 0; i < listOfBuildings.Count; i++) {
                listOfBuildings[i].WriteSave();
            }

            for (int i = 0; i < listOfArmies.Count; i++) {
                listOfArmies[i].WriteSave();
            }

            for (int i = 0; i < listOfUnits.Count; i++) {
                listOfUnits[i].WriteSave();
            }
        }
        public void ClearSave() {

            // Deletes the saved timer and asks each object to clear its own saved data.
            pfLevelTimer.Del();

            for (int i = 0; i < players.Count; i++) {
                players[i].ClearSave();
            }

            for (int i = 0; i < listOfBuildings.Count; i++) {
                listOfBuildings[i].ClearSave();
            }

            for (int i = 0; i < listOfArmies.Count; i++) {
                listOfArmies[i].ClearSave();
            }

            for (int i = 0; i < listOfUnits.Count; i++) {
                listOfUnits[i].ClearSave();
            }
        }

        /// <summary>
        /// Returns all per-level state to a fresh single-player setup: counters at zero, server
        /// mode on, client and multiplayer off, battle paused and every list new and empty. The
        /// shared totals in LevelVO_Player are zeroed as well, because otherwise only StatUpdate
        /// rebuilds them, on ticks.
        /// </summary>
        void Reset() {

            levelTimer          = 0;
            frameTimer          = 0;
            frameCounter        = 0;
            isServer            = true;
            isClient            = false;
            isMultiplayerProcess = false;

            LevelVO_Player.allResources   = 0;
            LevelVO_Player.allPopulation  = 0;

            battleIsLost        = false;
            battleIsWon         = false;
            battleIsPaused      = true;

            players             = new List<LevelVO_Player>();
            listOfNodes         = new List<LevelVO_Node>();
            listOfBuildings     = new List<LevelVO_Building>();
            listOfDecors        = new List<LevelVO_Decor>();
            listOfUnits         = new List<LevelVO_Unit>();
            listOfArmies        = new List<LevelVO_Army>();
            listOfSelectedBuildings = new List<LevelVO_Building>();
        }

        /// <summary>
        /// Reads only a top-level JSON object; each entry keyed Node is parsed into a new node and
        /// appended in file order, so repeated Node keys give several nodes. Other keys, and a root
        /// of any other type, are ignored.
        /// </summary>
        public void FromJSON(JSONObject obj) {

            switch (obj.type){

                case JSONObject.Type.OBJECT:
                    for (int i = 0; i < obj.list.Count; i++){
                        string key = obj.keys[i];
                        JSONObject jo = obj.list[i];
                        if (key == "Node") {
                            LevelVO_Node node = new LevelVO_Node(this);
                            node.Parse(jo);
                            listOfNodes.Add(node);
                        }
                    }
                    break;
            }
        }
        public void ToJSON() {

        }

        //--------------------------------------------------------------------------------* UNITS *--

        public void AddArmy(LevelVO_Army army) {
            listOfArmies.Add(army);
        }
        public void RemoveArmy(LevelVO_Army army) {
            listOfArmies.Remove(army);
        }

        /// <summary>
        /// Fires onAddUnit before the unit joins listOfUnits, so a handler sees the list without
        /// it.
        /// </summary>
        public void AddUnit(LevelVO_Unit unit) {
            if (onAddUnit != null) {
                onAddUnit(unit);
            }
            listOfUnits.Add(unit);
        }
        /// <summary>
        /// onRemoveUnit fires while the unit is still in listOfUnits and receives the cause of
        /// death.
        /// </summary>
        public void RemoveUnit(LevelVO_Unit unit, LevelVO_Unit.CauseDeath causeDeath) {
            if (onRemoveUnit != null) {
                onRemoveUnit(unit, causeDeath);
            }
            listOfUnits.Remove(unit);
        }

        /// <summary>
        /// These empty the lists without firing any removal callbacks.
        /// </summary>
        public void ClearArmies() {
            listOfArmies.Clear();
        }
        public void ClearUnits() {
            listOfUnits.Clear();
        }

        //--------------------------------------------------------------------------------* BUILDINGS *--

        public void AddSelectedBuilding(LevelVO_Building building) {
            // The Selected flag guards against duplicates: adding a building that is already
            // selected, or removing one that is not, changes nothing.
            if (building.Selected) return;
            building.Selected = true;
            listOfSelectedBuildings.Add(building);
        }
        public void RemoveSelectedBuilding(LevelVO_Building building) {
            if (!building.Selected) return;
            building.Selected = false;
            listOfSelectedBuildings.Remove(building);
        }
        public void ClearSelectedBuildings() {
            // Every flag is cleared before the list is emptied, so no building stays marked as
            // selected.
            foreach (LevelVO_Building building in listOfSelectedBuildings)
                building.Selected = false;
            listOfSelectedBuildings.Clear();
        }

        //-----------------------------------------------------------------------------------* DECOR *--

        public void AddDecor(LevelVO_Decor decor) {
            // Decor works like units: the callbacks fire before the list changes, and ClearDecor
            // fires none.
            if (onAddDecor != null) {
                onAddDecor(decor);
            }
            listOfDecors.Add(decor);
        }
        public void RemoveDecor(LevelVO_Decor decor) {
            if (onRemoveDecor != null) {
                onRemoveDecor(decor);
            }
            listOfDecors.Remove(decor);
        }
        public void ClearDecor() {
            listOfDecors.Clear();
        }

        //-------------------------------------------------------------------------* UPDATE STATISTIC *--

        public void UpdateStatsUnits_Capture(LevelVO_Unit unit, LevelVO_Army.Type buildingArmyType, int armyPlayerID, int count) {

            // Both the loss and the kill are credited to armyPlayerID; lost counters are split by
            // the unit's army type and killed counters by buildingArmyType. A type other than
            // Normal, Runner or Strong reaches only the All and Capture counters.
            LevelVO_Army.Type unitArmyType = unit.army.type;

            lostUnit.Dispatch(armyPlayerID, unit);
            players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Capture, count);
            players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_All, count);

            switch (unitArmyType) {
                case LevelVO_Army.Type.Normal: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Normal, count); break;
                case LevelVO_Army.Type.Runner: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Speedy, count); break;
                case LevelVO_Army.Type.Strong: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Strong, count); break;
            }

            killUnit.Dispatch(armyPlayerID, unit);
            players[armyPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Capture, count);
            players[armyPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_All, count);

            switch (buildingArmyType) {
                case LevelVO_Army.Type.Normal: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Normal, count); break;
                case LevelVO_Army.Type.Runner: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Speedy, count); break;
                case LevelVO_Army.Type.Strong: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Strong, count); break;
            }
        }

        public void UpdateStatsUnits_Defense(LevelVO_Unit unit, LevelVO_Army.Type buildingArmyType, int buildingPlayerID, int count) {

            // Both the kill and the loss are credited to buildingPlayerID; killed counters are
            // split by the unit's army type and lost counters by buildingArmyType.
            LevelVO_Army.Type unitArmyType = unit.army.type;

            killUnit.Dispatch(buildingPlayerID, unit);
            players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Defense, count);
            players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_All, count);

            switch (unitArmyType) {
                case LevelVO_Army.Type.Normal: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Normal, count); break;
                case LevelVO_Army.Type.Runner: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Speedy, count); break;
                case LevelVO_Army.Type.Strong: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Strong, count); break;
            }

            lostUnit.Dispatch(buildingPlayerID, unit);
            players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Defense, count);
            players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_All, count);

            switch (buildingArmyType) {
                case LevelVO_Army.Type.Normal: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Normal, count); break;
                case LevelVO_Army.Type.Runner: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Speedy, count); break;
                case LevelVO_Army.Type.Strong: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Strong, count); break;
            }
        }

        public void UpdateStatsUnits_Crusade(LevelVO_Unit unit, int armyPlayerID, int buildingPlayerID, int count) {

            // Counts only when army and building belong to different players, so a unit reaching
            // its own player's building changes nothing. The loss goes to the army's player and
            // the kill to the building's player, both split by the unit's army type.
            LevelVO_Army.Type unitArmyType = unit.army.type;

            if (armyPlayerID != buildingPlayerID) {

                lostUnit.Dispatch(armyPlayerID, unit);
                players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Crusade, count);
                players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_All, count);

                switch (unitArmyType) {
                    case LevelVO_Army.Type.Normal: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Normal, count); break;
                    case LevelVO_Army.Type.Runner: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Speedy, count); break;
                    case LevelVO_Army.Type.Strong: players[armyPlayerID].IncCounter(LevelVO_Player.Counters.LostUnits_Strong, count); break;
                }

                killUnit.Dispatch(buildingPlayerID, unit);
                players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Crusade, count);
                players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_All, count);

                switch (unitArmyType) {
                    case LevelVO_Army.Type.Normal: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Normal, count); break;
                    case LevelVO_Army.Type.Runner: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Speedy, count); break;
                    case LevelVO_Army.Type.Strong: players[buildingPlayerID].IncCounter(LevelVO_Player.Counters.KilledUnits_Strong, count); break;
                }
            }
        }

        public void UpdateStatsDoneUpgrades(int playerID, int level) {

            // Every upgrade adds to the total, but only levels 2 to 5 have their own counter, so a
            // level of 1 or above 5 counts only in the total.
            players[playerID].IncCounter(LevelVO_Player.Counters.DoneUpgrades_All, 1);

            switch (level) {
                case 2: players[playerID].IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level2, 1); break;
                case 3: players[playerID].IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level3, 1); break;
                case 4: players[playerID].IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level4, 1); break;
                case 5: players[playerID].IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level5, 1); break;
            }
        }

        public void UpdateStatsLostBuildings(int playerID, LevelVO_Building building) {

            // Always fires lostBuilding and adds to the total; outposts have no type counter, and
            // only levels 1 to 5 have level counters.
            lostBuilding.Dispatch(playerID, building);
            players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_All, 1);

            switch (building.type) {
                case LevelVO_Building.Type.Cannon:      players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Cannon, 1); break;
                case LevelVO_Building.Type.Forge:       players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Smithy, 1); break;
                case LevelVO_Building.Type.Fort:        players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Castle, 1); break;
                case LevelVO_Building.Type.Outpost:                                                                                       break;
                case LevelVO_Building.Type.Stable:      players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Stable, 1); break;
                case LevelVO_Building.Type.Town:        players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Casarm, 1); break;
            }

            switch (building.level) {
                case 1: players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Level1, 1); break;
                case 2: players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Level2, 1); break;
                case 3: players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Level3, 1); break;
                case 4: players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Level4, 1); break;
                case 5: players[playerID].IncCounter(LevelVO_Player.Counters.LostBuildings_Level5, 1); break;
            }
        }

        public void UpdateStatsCapturedBuildings(int playerID, LevelVO_Building building) {

            // Mirrors UpdateStatsLostBuildings with the captured counters and the grabBuilding
            // signal.
            grabBuilding.Dispatch(playerID, building);
            players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_All, 1);

            switch (building.type) {
                case LevelVO_Building.Type.Cannon:      players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Cannon, 1); break;
                case LevelVO_Building.Type.Forge:       players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Smithy, 1); break;
                case LevelVO_Building.Type.Fort:        players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Castle, 1); break;
                case LevelVO_Building.Type.Outpost:                                                                                          break;
                case LevelVO_Building.Type.Stable:      players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Stable, 1); break;
                case LevelVO_Building.Type.Town:        players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Casarm, 1); break;
            }

            switch (building.level) {
                case 1: players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Level1, 1); break;
                case 2: players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Level2, 1); break;
                case 3: players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Level3, 1); break;
                case 4: players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Level4, 1); break;
                case 5: players[playerID].IncCounter(LevelVO_Player.Counters.CapturedBuildings_Level5, 1); break;
            }
        }

        //----------------------------------------------------------------------* GET LEVEL OBJECT *--

        public bool IsHuman(int id) {
            return id == humanID;
        }
        public LevelVO_Player Player(int id) {
            return players[id];
        }
        /// <summary>
        /// Follows humanID, so it needs the players list that Load fills.
        /// </summary>
        public LevelVO_Player humanPlayer{
            get{
                return players[ humanID ];
            }
        }
        public LevelVO_Building FindNearestBuilding(Vector2 point) {

            LevelVO_Building foundBuilding = null;

            // The best squared distance starts at 10000, so only buildings closer than 100 units
            // count, and null comes back when there is none; on a tie the earlier building wins
            // because the test is strict.
            float minSqrDistance = 10000.0f;
            float curSqrDistance = float.MaxValue;

            for (int i = 0; i < listOfBuildings.Count; i++) {

                curSqrDistance = (point - listOfBuildings[i].position).sqrMagnitude;

                if (curSqrDistance < minSqrDistance) {
                    minSqrDistance = curSqrDistance;
                    foundBuilding = listOfBuildings[i];
                }
            }
            return foundBuilding;
        }

        //-----------------------------------------------------------------------------* ATTACKING *--

        public bool Attack(LevelVO_Building home, LevelVO_Building target) {

            // Uses the route the home building picks for this target; a missing or zero-length
            // route makes the attack return false.
            LevelVO_Building.Route route = home.GetRoute(target);

            if ( route == null || route.length <= 0 ) {
                return false;
            }

            // The survival rate is the share of the projected army expected to get through: 3
            // casualties out of 12 gives 1 - 0.25 = 0.75, and casualties at or above the army size
            // clamp the rate to 0.
            float survivalRate = Mathf.Max( 0.0f, 1.0f - (float)route.casualties / home.ProjectedArmySize );

            return Attack(route, survivalRate);
        }

        public bool Attack(LevelVO_Building.Route route, float survivalRate) {

            // No people - no army.
            if (route.Home.currentPopulation < 2) {
                return false;
            }

            // The attack signal and the home building's own attack signal fire before the army is
            // built from the route and survival rate and registered.
            attkBuilding.Dispatch(route.Home.playerID, route.Target);

            route.Home.attack.Dispatch();

            LevelVO_Army army = new LevelVO_Army(this, route, survivalRate);

            AddArmy(army);

            return true;
        }

        /// <summary>
        /// Finds the closest enemy unit strictly inside radius around the building, removes it with
        /// a blood particle and returns it, or returns null when no unit qualifies.
        /// </summary>
        public LevelVO_Unit KillNearestUnit( LevelVO_Building building, float radius ) {

            LevelVO_Unit foundUnit = null;

            // Starting the best distance at radius squared both limits the search range and avoids
            // a square root per unit.
            float minSqrDistance = radius * radius;
            float curSqrDistance = 0;

            for (int i = 0; i < listOfUnits.Count; i++){

                LevelVO_Unit unit = listOfUnits[i];

                // Units of the building's own player are never picked, and neither are units whose
                // army color alpha is below 255.
                if ( unit.army.playerID == building.playerID ) {
                    continue;
                }

                if ( unit.army.color.a < 255 ) {
                    continue;
                }

                curSqrDistance = (unit.position - building.position).sqrMagnitude;

                if ( curSqrDistance < minSqrDistance ) {
                    minSqrDistance = curSqrDistance;
                    foundUnit = unit;
                }

            }

            if ( foundUnit != null ) {

                LevelVO_Decor bloodDrop         = new LevelVO_Decor(this);
                bloodDrop.isParticle            = true;
                bloodDrop.lifeTime              = 1.00f;
                bloodDrop.layer                 = foundUnit.layer;
                bloodDrop.sprite                = foundUnit.sprite;
                bloodDrop.startPosition         = foundUnit.position;
                bloodDrop.position              = foundUnit.position;
                bloodDrop.playerColor           = LevelVO_Player.Color32Values[foundUnit.army.playerID];

                // factor is the victim's squared distance over radius squared, from 0 beside the
                // building to almost 1 at the edge, and the top speed falls from 0.75 radius to
                // 0.25 radius as it grows. With radius 100 and a unit 50 away, factor is 0.25, the
                // top speed is 62.5 and the actual speed is random between 31.25 and 62.5.
                float factor                    = minSqrDistance / radius / radius;

                float initMagnitudeMax          = Mathf.Lerp(radius * 0.75f, radius * 0.25f, factor);
                float initMagnitude             = ShadowMath.RandomRange(initMagnitudeMax * 0.50f, initMagnitudeMax * 1.00f);

                // The particle flies directly away from the building, with 200 added to the y
                // component.
                bloodDrop.startVelocity         = (foundUnit.position - building.position).normalized * initMagnitude + new Vector2(0, 200);

                Gameplay.Level.AddDecor(bloodDrop);

                // Logs the unit's position, owner and army target when the particle starts within
                // 1 unit of the origin.
                if ( bloodDrop.position.magnitude < 1 ) {
                    UnityEngine.Debug.LogWarning("!!!!!!");
                    UnityEngine.Debug.LogWarning(foundUnit.position);
                    UnityEngine.Debug.LogWarning(foundUnit.army.playerID);
                    UnityEngine.Debug.LogWarning(foundUnit.army.target.ID);
                }

                // The army loses one member and the building's hate count for that player rises
                // before the unit leaves listOfUnits; the statistics call afterwards still reads
                // foundUnit.army and records a crusade loss and kill.
                foundUnit.army.population--;

                building.hateFactor[foundUnit.army.playerID]++;
                
                RemoveUnit(foundUnit, LevelVO_Unit.CauseDeath.OnCrusade);
                UpdateStatsUnits_Crusade(foundUnit, foundUnit.army.playerID, building.playerID, 1);

                return foundUnit;
            }

            return null;
        }

        //----------------------------------------------------------------------------* PATHFINDING *--

        void NextNeighbor(LevelVO_Node current, LevelVO_Node buildingNode) {
            // Depth-first flood from the building's node through nodes without buildings. The
            // first building node met on each branch becomes a neighbor and is marked visited, so
            // each building is added at most once and the search never passes through one. The
            // start node is marked first, so a building never lists itself.
            current.visited = true;
            for (int i = 0; i < current.edgeList.Count; i++) {
                LevelVO_Node nei = listOfNodes[current.edgeList[i]];
                if (nei.visited) {
                    continue;
                }
                nei.prevNode = current;
                if (nei.building != null) {
                    LevelVO_Building.Neighbor neighbor = new LevelVO_Building.Neighbor();
                    neighbor.self = nei.building;
                    buildingNode.building.listOfNeighbors.Add(neighbor);
                    nei.visited = true;
                } else {
                    NextNeighbor(nei, buildingNode);
                }
            }
        }

        /// <summary>
        /// Resets the search marks on all nodes and clears the building's neighbor list before
        /// flooding, so a repeated call builds a fresh list.
        /// </summary>
        public void FindNeighbors(LevelVO_Building building) {
            for (int i = 0; i < listOfNodes.Count; i++) {
                LevelVO_Node node = listOfNodes[i];
                node.visited = false;
                node.distance = float.PositiveInfinity;
                node.prevNode = null;
            }
            building.listOfNeighbors.Clear();
            NextNeighbor(listOfNodes[building.nodeID], listOfNodes[building.nodeID]);
        }

        /// <summary>
        /// Maps both buildings to their nodes through nodeID and runs the node search.
        /// </summary>
        public LevelVO_Building.Route GetPath(LevelVO_Building start, LevelVO_Building end, bool neighboring = false) {
            return GetPath(listOfNodes[start.nodeID], listOfNodes[end.nodeID], neighboring);
        }

        /// <summary>
        /// Dijkstra's shortest path over listOfNodes, weighted by edgeLengthList, picking each next
        /// node by a linear scan of all nodes. With neighboring true, nodes holding a building
        /// other than end are never relaxed or chosen, so the path passes through no other
        /// building. Returns null when end is unreachable, and also when start equals end, since
        /// start is visited before end could be chosen.
        /// </summary>
        LevelVO_Building.Route GetPath(LevelVO_Node start, LevelVO_Node end, bool neighboring = false) {

            LevelVO_Building.Route route = null;
            float distance = 0.0f;
            LevelVO_Node current = start;

            for (int i = 0; i < listOfNodes.Count; i++) {
                LevelVO_Node node = listOfNodes[i];
                node.visited = false;
                node.distance = float.PositiveInfinity;
                node.prevNode = null;
            }

            start.distance = 0;
            start.prevNode = null;

            do {

                for (int i = 0; i < current.edgeList.Count; i++) {

                    LevelVO_Node node = listOfNodes[current.edgeList[i]];

                    if (node.visited) {
                        continue;
                    }

                    if (neighboring && node != end && node.building != null) {
                        continue;
                    }

                    distance = current.distance + current.edgeLengthList[i];
                    if (distance < node.distance) {
                        node.distance = distance;
                        node.prevNode = current;
                    }
                }

                // The next node is the unvisited one with the smallest finite distance; if none is
                // left, current stays null.
                current.visited = true;
                current = null;

                float curBestDistance = float.PositiveInfinity;
                for (int i = 0; i < listOfNodes.Count; i++) {

                    LevelVO_Node node = listOfNodes[i];

                    if (node.visited) {
                        continue;
                    }

                    if (neighboring && node != end && node.building != null) {
                        continue;
                    }

                    if (node.distance < curBestDistance) {
                        curBestDistance = node.distance;
                        current = node;
                    }
                }

                // current is null here only when no unvisited node has a finite distance, so end
                // was never reached and route is still null.
                if (current == null) {
                    return route;
                }

            }
            while (current != end);

            // The route is built by following prevNode back from end, so trajectory runs from end
            // to start.
            route               = new LevelVO_Building.Route();
            route.trajectory    = new List<LevelVO_Node>();
            route.directions    = new List<Vector2>();
            route.angles        = new List<float>();
            route.lengths       = new List<float>();

            Vector2 direction   = Vector2.zero;
            float length        = 0.0f;
            float angle         = 0.0f;

            // Each step stores values computed on the step before, so entry 0 holds zero
            // direction, length and angle, and entry i holds the segment between trajectory[i] and
            // trajectory[i-1], pointing toward end. route.length adds up every segment.
            while (current.prevNode != null) {
                route.trajectory.Add(current);
                route.directions.Add(direction);
                route.lengths.Add(length);
                route.angles.Add(angle);
                direction = (current.position - current.prevNode.position).normalized;
                length = (current.position - current.prevNode.position).magnitude;
                angle = ShadowMath.Angle(direction, Vector2.right);
                route.length += length;
                current = current.prevNode;
            }

            route.trajectory.Add(current);
            route.directions.Add(direction);
            route.lengths.Add(length);
            route.angles.Add(angle);

            // Entry 0 copies entry 1's angle; then any angle that jumps more than 180 degrees from
            // the previous one is shifted by 360, so turns take the short way. For example, 170
            // followed by -170 becomes 170 followed by 190. Later comparisons use the shifted
            // values, so the sequence can run past plus or minus 180.
            route.angles[0] = route.angles[1];
            for (int i = 2; i < route.angles.Count; i++) {
                float prevAngle = route.angles[i - 1];
                float currAngle = route.angles[i];
                if ((prevAngle - currAngle) > 180.0f) {
                    currAngle += 360.0f;
                }
                if ((prevAngle - currAngle) < -180.0f) {
                    currAngle -= 360.0f;
                }
                route.angles[i] = currAngle;
            }

            return route;
        }

        //--------------------------------------------------------------------------* COUNTING SORT *--

        public void CountingSort() {

            // Gathers buildings, then decor, then units into one list and counting-sorts them by
            // depth, which must lie between 0 and maxDepth - 1.
            List<VOLevel> list = new List<VOLevel>(listOfBuildings.Count + listOfDecors.Count + listOfUnits.Count);
            for (int i = 0; i < listOfBuildings.Count; i++) {
                list.Add(listOfBuildings[i]);
            }
            for (int i = 0; i < listOfDecors.Count; i++) {
                list.Add(listOfDecors[i]);
            }
            for (int i = 0; i < listOfUnits.Count; i++) {
                list.Add(listOfUnits[i]);
            }

            int k = VOLevel.maxDepth;
            int n = list.Count;

            int[] c = new int[VOLevel.maxDepth];
            listOfSortedObjects = new VOLevel[n];

            for (int i = 0; i < k; i++) {
                c[i] = 0;
            }
            for (int i = 0; i < n; i++) {
                c[list[i].depth]++;
            }
            // Prefix sums turn c[d] into the end of the block for depth d, and walking backwards
            // to the decremented slot keeps equal depths in their original order. Depths 2, 0, 2
            // give counts 1, 0, 2, sums 1, 1, 3, and the order second, first, third.
            for (int i = 1; i < k; i++) {
                c[i] = c[i] + c[i - 1];
            }
            for (int i = n - 1; i >= 0; i--) {
                c[list[i].depth]--;
                listOfSortedObjects[c[list[i].depth]] = list[i];
            }
        }

        //-----------------------------------------------------------------------* OPTMIZE PATHFIND *--

        public void OptimizePathFind() {

            // First pass: each building gets a route array sized to the building count, plus its
            // neighbors and a direct route to each, found with neighboring set so no hop crosses
            // another building. All neighbor routes must exist before the second pass, because
            // Walk reads other buildings' neighbors.
            for (int i = 0; i < listOfBuildings.Count; i++) {

                LevelVO_Building building = listOfBuildings[i];
                building.listOfRoutes   = new List<LevelVO_Building.Route>[listOfBuildings.Count];

                FindNeighbors(building);

                for (int j = 0; j < building.listOfNeighbors.Count; j++) {
                    LevelVO_Building nei = building.listOfNeighbors[j].self;
                    building.listOfNeighbors[j].route = GetPath(building, nei, true);
                }
            }

            List<LevelVO_Building> listOfEnforcersPoints                    = new List<LevelVO_Building>();
            List<LevelVO_Building.Route> listOfAllRoutes = new List<LevelVO_Building.Route>();

            // Second pass: home.listOfRoutes[j] receives every chain of neighbor hops that Walk
            // finds from home to building j, so a building's entry for itself ends up empty.
            // Buildings with positive power are collected as enforcers.
            for (int i = 0; i < listOfBuildings.Count; i++) {

                LevelVO_Building home = listOfBuildings[i];

                if ( home.curBuildingPower > 0 ) {
                    listOfEnforcersPoints.Add( home );
                }

                for (int j = 0; j < listOfBuildings.Count; j++) {

                    LevelVO_Building target = listOfBuildings[j];
                    home.listOfRoutes[j]   = GetPaths(home, target);

                    listOfAllRoutes.AddRange( home.listOfRoutes[j] );
                }
            }

            // Third pass: each enforcer checks each route found between every pair of buildings.
            for (int i = 0; i < listOfEnforcersPoints.Count; i++) {

                LevelVO_Building enforcer = listOfEnforcersPoints[i];

                for (int j = 0; j < listOfAllRoutes.Count; j++) {

                    LevelVO_Building.Route route = listOfAllRoutes[j];
                    enforcer.CheckZone(route);
                }
            }
        }

        /// <summary>
        /// True when neighbor's building already appears among current's ancestors, which stops a
        /// chain from visiting a building twice.
        /// </summary>
        bool Loop(LevelVO_Building.Neighbor neighbor, LevelVO_Building.Neighbor current) {
            for (LevelVO_Building.Neighbor parent = current.prevNeighbor; parent != null; parent = parent.prevNeighbor) {
                if (parent.self == neighbor.self) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when neighbor's building lists the building before current among its own neighbors,
        /// meaning the chain could reach it in one hop, so the detour through current is skipped. A
        /// null prevNeighbor lets every first hop through.
        /// </summary>
        bool Way(LevelVO_Building.Neighbor neighbor, LevelVO_Building.Neighbor prevNeighbor) {
            if (prevNeighbor == null) {
                return false;
            }
            for (int i = 0; i < neighbor.self.listOfNeighbors.Count; i++) {
                if (neighbor.self.listOfNeighbors[i].self.ID == prevNeighbor.self.ID) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search over neighbor hops: each time a neighbor is end, one assembled route
        /// goes into result, then the search recurses into every neighbor that passes the checks.
        /// prevNeighbor is written onto the Neighbor objects stored inside the buildings, so the
        /// links describe only the walk in progress.
        /// </summary>
        public void Walk(LevelVO_Building.Neighbor current, LevelVO_Building end, List<LevelVO_Building.Route> result) {

            bool foundWay = false;

            for (int i = 0; i < current.self.listOfNeighbors.Count; i++) {

                LevelVO_Building.Neighbor neighbor = current.self.listOfNeighbors[i];

                if (Loop(neighbor, current)) {
                    continue;
                }

                if (Way(neighbor, current.prevNeighbor)) {
                    continue;
                }

                neighbor.prevNeighbor = current;

                if (neighbor.self == end) {

                    LevelVO_Building.Route route   = new LevelVO_Building.Route();
                    route.trajectory               = new List<LevelVO_Node>();
                    route.directions               = new List<Vector2>();
                    route.lengths                  = new List<float>();
                    route.angles                   = new List<float>();
                    route.way                      = new List<LevelVO_Building>();
                    route.zones                    = new List<LevelVO_Building.Zone>();

                    // The last hop comes first because each hop's trajectory runs from its end
                    // back to its start. Earlier hops are appended going back, each without its
                    // first entry, which repeats the building already added. The loop stops at the
                    // root Neighbor from GetPaths, whose route is null, so way lists end back to
                    // the first hop, without start.
                    route.trajectory.AddRange(neighbor.route.trajectory);
                    route.directions.AddRange(neighbor.route.directions);
                    route.lengths.AddRange(neighbor.route.lengths);
                    route.angles.AddRange(neighbor.route.angles);
                    route.length      = neighbor.route.length;
                    route.way.Add(neighbor.self);

                    neighbor            = neighbor.prevNeighbor;

                    while (neighbor != null && neighbor.route != null) {
                        route.trajectory.AddRange(neighbor.route.trajectory.GetRange(1, neighbor.route.trajectory.Count - 1));
                        route.directions.AddRange(neighbor.route.directions.GetRange(1, neighbor.route.directions.Count - 1));
                        route.lengths.AddRange(neighbor.route.lengths.GetRange(1, neighbor.route.lengths.Count - 1));
                        route.angles.AddRange(neighbor.route.angles.GetRange(1, neighbor.route.angles.Count - 1));
                        route.length += neighbor.route.length;
                        route.way.Add(neighbor.self);
                        neighbor = neighbor.prevNeighbor;
                    }

                    result.Add(route);
                }
            }

            if (foundWay) {
                return;
            }

            // Each admissible neighbor is relinked to current before the recursion continues from
            // it.
            for (int i = 0; i < current.self.listOfNeighbors.Count; i++) {

                LevelVO_Building.Neighbor neighbor = current.self.listOfNeighbors[i];

                if (Loop(neighbor, current)) {
                    continue;
                }

                if (Way(neighbor, current.prevNeighbor)) {
                    continue;
                }

                neighbor.prevNeighbor = current;
                Walk(neighbor, end, result);
            }
        }

        /// <summary>
        /// The walk starts from a fresh root Neighbor for start, with no route and no predecessor;
        /// the result is empty when no chain reaches end, and also when start equals end.
        /// </summary>
        public List<LevelVO_Building.Route> GetPaths(LevelVO_Building start, LevelVO_Building end) {
            List<LevelVO_Building.Route> result = new List<LevelVO_Building.Route>();
            LevelVO_Building.Neighbor current   = new LevelVO_Building.Neighbor();
            current.self        = start;
            current.prevNeighbor = null;
            Walk(current, end, result);
            return result;
        }

        //---------------------------------------------------------------------------------* UPDATE *--

        public void SyncUpdate() {
            // levelPlayed fires only on the first tick, because frameCounter goes up after each
            // tick.
            if (frameCounter == 0) {
                levelPlayed.Dispatch();
            }
            // Ticks buildings, decor, armies and units in that order; each loop reads Count on
            // every pass, so objects added during a loop are ticked in the same pass.
            for (int i = 0; i < listOfBuildings.Count; i++) {
                listOfBuildings[i].SyncUpdate();
            }
            for (int i = 0; i < listOfDecors.Count; i++) {
                listOfDecors[i].SyncUpdate();
            }
            for (int i = 0; i < listOfArmies.Count; i++) {
                listOfArmies[i].SyncUpdate();
            }
            for (int i = 0; i < listOfUnits.Count; i++) {
                listOfUnits[i].SyncUpdate();
            }
        }

        public void StatUpdate() {

            // Every derived total is rebuilt from scratch each tick. The shared totals and each
            // player's sums go to zero, the minimum level starts at the cap so any building lowers
            // it, and the maximum and middle levels start at 1.
            LevelVO_Player.allResources = 0;
            LevelVO_Player.allPopulation = 0;
            LevelVO_Player.activePlayers = 0;

            for (int i = 0; i < players.Count; i++) {
                LevelVO_Player player           = players[i];
                player.curResources             = 0;
                player.curPopulation            = 0;
                player.maxPopulation            = 0;
                player.limPopulation            = 0;
                player.minBuildingLevel         = LevelVO_Building.MaxLevel;
                player.midBuildingLevel         = 1;
                player.maxBuildingLevel         = 1;
                player.isUnderAttack            = false;
            }

            for (int i = 0; i < listOfBuildings.Count; i++) {
                LevelVO_Building building       = listOfBuildings[i];
                LevelVO_Player player           = players[building.playerID];
                building.supportPower           = 0;
                building.attackPower            = 0;
                player.curResources             += building.actResources + building.potResources;
                player.curPopulation            += building.currentPopulation;
                // A building that is still growing, or holds more than its maximum, adds its
                // maximum and limit; otherwise it adds its current population to both.
                if ( building.curBuildingSpeed > 0 || building.currentPopulation > building.maxPopulation ) {
                    player.maxPopulation        += building.maxPopulation;
                    player.limPopulation        += building.limPopulation;
                } else {
                    player.maxPopulation        += building.currentPopulation;
                    player.limPopulation        += building.currentPopulation;
                }
                if (player.minBuildingLevel > building.level) {
                    player.minBuildingLevel     = building.level;
                }
                if (player.maxBuildingLevel < building.level) {
                    player.maxBuildingLevel     = building.level;
                }
                // Adds level divided by the count of all buildings on the map, not just the
                // player's; with 10 buildings and two level-3 ones owned, the value becomes 1 +
                // 0.3 + 0.3 = 1.6.
                player.midBuildingLevel         += (float)building.level / listOfBuildings.Count;
                player.isUnderAttack            |= building.isUnderAttack;
            }

            for (int i = 0; i < listOfArmies.Count; i++) {
                LevelVO_Army army               = listOfArmies[i];
                // A friendly army adds population times survival rate to its target's
                // supportPower, and a hostile one adds Damage times survival rate to attackPower;
                // army population also counts toward its player's current and maximum population.
                LevelVO_Building building       = army.target;
                LevelVO_Player player           = players[army.playerID];
                if (army.playerID == building.playerID) {
                    building.supportPower       += army.population * army.survivalRate;
                } else {
                    building.attackPower        += army.Damage * army.survivalRate;
                }
                player.maxPopulation            += army.population;
                player.curPopulation            += army.population;
            }

            float minResources = float.MaxValue;
            float maxResources = float.MinValue;

            for (int i = 0; i < players.Count; i++) {

                LevelVO_Player player = players[i];

                // A player with no maximum population is marked dead, and nothing here clears the
                // flag, so it stays set for the rest of the level.
                if (player.maxPopulation <= 0) {
                    player.dead = true;
                }
                if (player.dead) {
                    continue;
                }

                LevelVO_Player.allResources += player.curResources;
                LevelVO_Player.allPopulation += player.curPopulation;

                // Weakest and strongest are chosen by resources, not by population.
                if (player.curResources < minResources) {
                    minResources = player.curResources;
                    LevelVO_Player.weakestID = player.ID;
                }
                if (player.curResources > maxResources) {
                    maxResources = player.curResources;
                    LevelVO_Player.strongestID = player.ID;
                }

                // Only living players reach this point, and sleeping ones are left out of
                // activePlayers, so slot 0 never counts.
                if (player.sleep) {
                    continue;
                }

                LevelVO_Player.activePlayers++;
            }

            // Both checks skip a humanID of 0. The level is lost once the human is dead and won
            // when the human lives and is the only active player; the checks run on each tick that
            // reaches them.
            if (humanID != 0 && players[humanID].dead) {
                levelFailed.Dispatch();
                battleIsLost = true;
            }

            if (humanID != 0 && !players[humanID].dead && LevelVO_Player.activePlayers == 1) {
                levelPassed.Dispatch();
                battleIsWon = true;
            }

            // Player ticks run last, after all of this tick's totals are in place.
            for (int i = 0; i < players.Count; i++) {
                players[i].SyncUpdate();
            }
        }

        public void Update() {

            // Nothing advances while the battle is paused or decided, including the per-frame
            // object updates and the depth sort.
            if (battleIsPaused || battleIsLost || battleIsWon) {
                return;
            }

            levelTimer += Time.deltaTime;

            // Fixed-step loop on the server: frameTimer counts down by real time, and each tick
            // adds DeltaFrameTime back. Starting from 0 with a 1.2 s frame, it runs three ticks
            // and keeps 0.3 s; on the first unpaused frame at least one tick runs at once.
            if (isServer) {

                frameTimer -= Time.deltaTime;

                while (frameTimer < 0) {
                    frameTimer      += DeltaFrameTime;
                    SyncUpdate();
                    StatUpdate();
                    frameCounter++;
                }
            }

            panFactor       = 0;
            volumeFactor    = 0;

            float sumx = 0;
            float sumy = 0;

            // Per-frame updates run on server and client alike, after any ticks, in the same
            // object order as SyncUpdate.
            for (int i = 0; i < listOfBuildings.Count; i++) {
                listOfBuildings[i].Update();
            }
            for (int i = 0; i < listOfDecors.Count; i++) {
                listOfDecors[i].Update();
            }
            for (int i = 0; i < listOfArmies.Count; i++) {
                listOfArmies[i].Update();
            }
            for (int i = 0; i < listOfUnits.Count; i++) {
                LevelVO_Unit unit = listOfUnits[i];
                sumx += unit.position.x;
                sumy += unit.position.y;
                unit.Update();
            }

            // The +1 keeps the log and the averages defined when there are no units. 99 units give
            // a volume of 2 * 0.33 = 0.66, and pan and distance divide the summed positions by
            // count plus one, so they sit slightly closer to zero than the true average.
            volumeFactor    = Mathf.Log10(listOfUnits.Count + 1) * 0.33f;
            panFactor       = sumx / (listOfUnits.Count + 1);
            distanceFactor  = sumy / (listOfUnits.Count + 1);

            //Counting Sort

            CountingSort();
        }

        //----------------------------------------------------------------------------------* CHEATS *--

        public void CheatWonBattle() {
            // These set the outcome directly and fire the matching signal, bypassing the checks in
            // StatUpdate; Update stops advancing afterwards.
            levelPassed.Dispatch();
            battleIsWon = true;
        }

        public void CheatLostBattle() {
            levelFailed.Dispatch();
            battleIsLost = true;
        }

        //---------------------------------------------------------------------* PROCESS MULTIPLAYER *--

        public bool ProcessAttack(int homeID, int targetID) {

            // homeID and targetID are indices into listOfBuildings, which match the building IDs
            // set in Load.
            LevelVO_Building home = listOfBuildings[homeID];
            LevelVO_Building targ = listOfBuildings[targetID];

            LevelVO_Building.Route route = home.GetRoute(targ);

            if (route == null || route.length <= 0) {
                // A missing route is logged as -1, and a route with no positive length is logged
                // with that length.
                ShadowDebug.Log(string.Format("route failed {0}", route == null ? -1 : route.length));
                return false;
            }

            // Same survival formula as Attack.
            float survivalRate = Mathf.Max(0.0f, 1.0f - (float)route.casualties / home.ProjectedArmySize);

            return ProcessAttack(route, survivalRate);
        }
        public bool ProcessAttack(LevelVO_Building.Route route, float survivalRate) {

            // No people - no army.
            if (route.Home.currentPopulation < 2) {
                return false;
            }

            attkBuilding.Dispatch(route.Home.playerID, route.Target);

            route.Home.attack.Dispatch();

            // The logged number is the index the new army will take, because AddArmy appends to
            // the end of listOfArmies.
            ShadowDebug.Log(string.Format("Process attack create army id {0}", listOfArmies.Count));

            LevelVO_Army army = new LevelVO_Army(this, route, survivalRate);

            AddArmy(army);

            return true;
        }
        /// <summary>
        /// Client tick: one SyncUpdate and StatUpdate per call, in place of the time-driven loop in
        /// Update, which skips ticks when isServer is false.
        /// </summary>
        public void ProcessUpdate() {
            if (isClient) {
                SyncUpdate();
                StatUpdate();
                frameCounter++;
            }
        }
        public void ProcessBuildingUpgrade(int buildingID, int newLevel) {
            // Looks the building up by its list index and lets it apply the new level.
            LevelVO_Building building = listOfBuildings[buildingID];
            building.ProcessUpgrade(newLevel);
        }
        public void ProcessKillUnits(int[] unitsID) {

            // All units are looked up before any are removed, since each removal shifts later
            // indices: with IDs 1 and 3 in a list of five, removing index 1 first would move the
            // old index 3 to 2. Removal goes straight to listOfUnits, so onRemoveUnit does not
            // fire and no statistics change.
            List<LevelVO_Unit> units = new List<LevelVO_Unit>();

            foreach (int ID in unitsID) {
                units.Add(listOfUnits[ID]);
                ShadowDebug.Log(string.Format("process kill unit id {0}", ID));
            }

            foreach (LevelVO_Unit unit in units) {
                listOfUnits.Remove( unit );
            }
        }
        public void ProcessKillArmies(int[] armiesID) {

            // Armies are collected first for the same index reason as units, and removed without
            // any other bookkeeping.
            List<LevelVO_Army> armies = new List<LevelVO_Army>();

            foreach (int ID in armiesID) {
                armies.Add(listOfArmies[ID]);
                ShadowDebug.Log(string.Format("process kill army id {0}", ID));
            }

            foreach (LevelVO_Army army in armies) {
                listOfArmies.Remove(army);
            }
        }

        public void StartMultiplayerBattle() {
            // Sets the multiplayer flag, which Reset clears on the next Load.
            isMultiplayerProcess = true;
        }
    }

}
