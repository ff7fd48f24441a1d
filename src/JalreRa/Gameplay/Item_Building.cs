/*
 * Presents one building from the level model. Init binds to a LevelVO_Building, adds six handlers
 * to its events, and picks a set of army cry and fight clips from the building's vertical
 * position. The handlers play sounds, start effects or queue shot points, and OnChangeState
 * refreshes the population label, bars and upgrade-ready effect from the building's values. Update
 * runs every frame once Init has set _info: it switches boost effects on the current player's
 * timers and emits selection, radius and attack particles at fixed intervals. Free needs Init to
 * have run first and removes the same six handlers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class Item_Building : MonoBehaviour
    {
        public VFX_FireBall prefabFireBall;

        public UILabel labelPopulation;
        public UIProgressBar progressBarPopulation;
        public UIProgressBar progressBarUpgrade;
        public ParticleSystem particleSystemUpgradeReady;

        public ParticleSystem fxArmyArmorInc;
        public ParticleSystem fxArmyPowerInc;
        public ParticleSystem fxArmySpeedInc;
        public ParticleSystem fxBuildingArmorInc;
        public ParticleSystem fxBuildingPowerInc;
        public ParticleSystem fxBuildingSpeedInc;
        public ParticleSystem fxBuildingSelect;
        public ParticleSystem fxBuildingRadius;
        public ParticleSystem fxBuildingUpgrade;
        public ParticleSystem fxBuildingAttack;
        public ParticleSystem fxBuildingShot;
        /// <summary>
        /// Indexed by Enum_Skills value and sized by Enum_Skills.Count; Init fills it and Update
        /// reads it by the same index.
        /// </summary>
        private ParticleSystem[] fxBoosts = new ParticleSystem[(int)Enum_Skills.Count];

        public AudioClip acArmyCryNear1;
        public AudioClip acArmyCryNear2;
        public AudioClip acArmyCryNear3;

        public AudioClip acArmyCryMiddle1;
        public AudioClip acArmyCryMiddle2;
        public AudioClip acArmyCryMiddle3;

        public AudioClip acArmyCryFar1;
        public AudioClip acArmyCryFar2;
        public AudioClip acArmyCryFar3;

        public AudioClip acArmyFightNear1;
        public AudioClip acArmyFightNear2;
        public AudioClip acArmyFightNear3;

        public AudioClip acArmyFightMiddle1;
        public AudioClip acArmyFightMiddle2;
        public AudioClip acArmyFightMiddle3;

        public AudioClip acArmyFightFar1;
        public AudioClip acArmyFightFar2;
        public AudioClip acArmyFightFar3;

        public AudioClip acSelect;
        public AudioClip acUpgrade;

        /// <summary>
        /// Init picks these from one of the near, middle or far sets. OnAttack and OnFight play
        /// nothing while any one of a set's three clips is missing.
        /// </summary>
        AudioClip _acCurrentCry1;
        AudioClip _acCurrentCry2;
        AudioClip _acCurrentCry3;

        AudioClip _acCurrentFight1;
        AudioClip _acCurrentFight2;
        AudioClip _acCurrentFight3;

        /// <summary>
        /// Seconds counted toward the next selection, radius and attack emission. Each timer is
        /// reduced by its interval rather than reset, so time left over carries into the next
        /// period.
        /// </summary>
        float _timerSelectFX;
        float _timerEffectFX;
        float _timerAttackFX;

        /// <summary>
        /// Targets queued by OnShot; Update removes one for each attack emission.
        /// </summary>
        List<Vector2> _pointAttackFX = new List<Vector2>();

        public string population
        {
            set
            {
                if(labelPopulation)
                {
                    labelPopulation.text = value;
                }
            }
        }
        public float upgradeValue
        {
            set
            {
                if(progressBarUpgrade)
                {
                    progressBarUpgrade.value = value;
                }
            }
        }

        /// <summary>
        /// Plays the effect only when it is stopped and stops it only when it is running, so
        /// setting the same value on every refresh never restarts it.
        /// </summary>
        public bool upgradeReady
        {
            set
            {
                if(particleSystemUpgradeReady)
                {
                    if(value && particleSystemUpgradeReady.isStopped)
                    {
                        particleSystemUpgradeReady.Play();
                    }
                    if(!value && !particleSystemUpgradeReady.isStopped)
                    {
                        particleSystemUpgradeReady.Stop();
                    }
                }
            }
        }

        private LevelVO_Building _info;

        public void Init(LevelVO_Building info)
        {
            _info = info;
            // Every handler added here is removed again in Free.
            _info.changedState.Listener += OnChangeState;
            _info.changedLevel.Listener += OnChangeLevel;
            _info.shot.Listener += OnShot;
            _info.select.Listener += OnSelect;
            _info.attack.Listener += OnAttack;
            _info.fight.Listener += OnFight;
            // Runs the state handler once, so the label and bars show current values before any
            // change event arrives.
            OnChangeState(_info);
            fxBoosts[(int)Enum_Skills.ArmyArmor] = fxArmyArmorInc;
            fxBoosts[(int)Enum_Skills.ArmyPower] = fxArmyPowerInc;
            fxBoosts[(int)Enum_Skills.ArmySpeed] = fxArmySpeedInc;
            fxBoosts[(int)Enum_Skills.BuildingArmor] = fxBuildingArmorInc;
            fxBoosts[(int)Enum_Skills.BuildingPower] = fxBuildingPowerInc;
            fxBoosts[(int)Enum_Skills.BuildingSpeed] = fxBuildingSpeedInc;
            // ArenaArea and ArenaBridge reuse the army-armor effect. Update's switch handles only
            // the six army and building skills, so these two entries are never played or stopped
            // there.
            fxBoosts[(int)Enum_Skills.ArenaArea] = fxArmyArmorInc;
            fxBoosts[(int)Enum_Skills.ArenaBridge] = fxArmyArmorInc;
            // The vertical position picks the clip set. Below -100 takes the near clips, above 100
            // the middle clips, and -100 to 100 inclusive the far clips; for example, y = -150 is
            // near and y = 40 is far.
            if(_info.position.y<-100)
            {
                _acCurrentCry1 = acArmyCryNear1;
                _acCurrentCry2 = acArmyCryNear2;
                _acCurrentCry3 = acArmyCryNear3;

                _acCurrentFight1 = acArmyFightNear1;
                _acCurrentFight2 = acArmyFightNear2;
                _acCurrentFight3 = acArmyFightNear3;
            }
            else if(_info.position.y>100)
            {
                _acCurrentCry1 = acArmyCryMiddle1;
                _acCurrentCry2 = acArmyCryMiddle2;
                _acCurrentCry3 = acArmyCryMiddle3;

                _acCurrentFight1 = acArmyFightMiddle1;
                _acCurrentFight2 = acArmyFightMiddle2;
                _acCurrentFight3 = acArmyFightMiddle3;
            }
            else
            {
                _acCurrentCry1 = acArmyCryFar1;
                _acCurrentCry2 = acArmyCryFar2;
                _acCurrentCry3 = acArmyCryFar3;

                _acCurrentFight1 = acArmyFightFar1;
                _acCurrentFight2 = acArmyFightFar2;
                _acCurrentFight3 = acArmyFightFar3;
            }
        }

        /// <summary>
        /// Reads _info, so it must follow Init. It removes the handlers but leaves _info and the
        /// timers as they are.
        /// </summary>
        public void Free()
        {
            _info.changedState.Listener -= OnChangeState;
            _info.changedLevel.Listener -= OnChangeLevel;
            _info.shot.Listener -= OnShot;
            _info.select.Listener -= OnSelect;
            _info.attack.Listener -= OnAttack;
            _info.fight.Listener -= OnFight;
        }

        protected void Update()
        {
            if(_info != null)
            {

                LevelVO_Player player = _info.currentPlayer;
                // Walks every skill index up to Enum_Skills.Count; only the six army and building
                // skills match a case.
                for(Enum_Skills enumSkills=Enum_Skills.ArmyArmor;(int)enumSkills<fxBoosts.Length;enumSkills++)
                {
                    int id = (int)enumSkills;
                    switch(enumSkills)
                    {
                        case Enum_Skills.ArmyArmor:
                        case Enum_Skills.ArmyPower:
                        case Enum_Skills.ArmySpeed:
                        case Enum_Skills.BuildingArmor:
                        case Enum_Skills.BuildingPower:
                        case Enum_Skills.BuildingSpeed:
                        // The effect plays while time is left and stops once the timer has run
                        // out (the player resets it to exactly zero).
                        if(player.boostTimers[id]>0 && !fxBoosts[id].isPlaying )
                        {
                            fxBoosts[id].Play();
                        }
                        if(player.boostTimers[id]<=0 && fxBoosts[id].isPlaying )
                        {
                            fxBoosts[id].Stop();
                        }
                        break;
                    }
                }

                // While the building is selected, one particle tilted 60 degrees about x is
                // emitted at it every 0.2 s.
                if(_info.Selected && fxBuildingSelect)
                {
                    // The check comes before the increment and fires at most once per frame. With
                    // 0.3 s frames the timer runs 0.3, then 0.4, then 0.5, so long frames hold
                    // emissions to one per frame.
                    if(_timerSelectFX>0.2f)
                    {
                        _timerSelectFX -= 0.2f;
                        var emitParams = new ParticleSystem.EmitParams();
                        emitParams.position = _info.position;
                        emitParams.rotation3D = new Vector3(60,0,0);
                        fxBuildingSelect.Emit(emitParams,1);
                    }
                    _timerSelectFX += Time.deltaTime;
                }

                // While curCostEffect is positive, a particle in the owner's color is emitted at
                // the building every 0.5 s.
                if(_info.curCostEffect>0 && fxBuildingRadius)
                {
                    if(_timerEffectFX>0.5f)
                    {
                        _timerEffectFX -= 0.5f;
                        var emitParams = new ParticleSystem.EmitParams();
                        emitParams.position = _info.position;
                        // Size scales with the effect radius; a radius of 4 gives a start size of
                        // 10.
                        emitParams.startSize = 2.5f * _info.CurrentRadiusEffect;
                        emitParams.startColor = LevelVO_Player.Color32Values[_info.playerID];
                        fxBuildingRadius.Emit(emitParams,1);
                    }
                    _timerEffectFX += Time.deltaTime;
                }
                // Each queued shot gives one attack emission, at least 0.05 s apart. The particle
                // is placed at the building and the queued point is only removed, so three quick
                // shots play over three intervals.
                if(_pointAttackFX.Count>0 && fxBuildingAttack)
                {
                    if(_timerAttackFX>0.05f)
                    {
                        _timerAttackFX -= 0.05f;
                        var emitParams = new ParticleSystem.EmitParams();
                        emitParams.position = _info.position;
                        emitParams.startSize = 2.5f * _info.CurrentRadiusEffect;
                        emitParams.startColor = LevelVO_Player.Color32Values[_info.playerID];
                        fxBuildingAttack.Emit(emitParams,1);
                        _pointAttackFX.RemoveAt(0);
                    }
                    _timerAttackFX += Time.deltaTime;
                }
            }

        }

        private void OnAttack()
        {
            if(!_acCurrentCry1 || !_acCurrentCry2  || !_acCurrentCry3)
            {
                return;
            }
            // Cases 0 to 2 each play one clip; any other value from RandomValue plays nothing.
            switch(ShadowMath.RandomValue(3))
            {
                case 0:
                // The last argument is the building's x divided by 350 and clamped to [-1, 1]: x =
                // 175 gives 0.5 and x = -700 gives -1.
                ShadowTools.PlayAudioClip(_acCurrentCry1,1, Mathf.Clamp(_info.position.x/350,-1,1) );
                break;
                case 1:
                ShadowTools.PlayAudioClip(_acCurrentCry2,1, Mathf.Clamp(_info.position.x/350,-1,1) );
                break;
                case 2:
                ShadowTools.PlayAudioClip(_acCurrentCry3,1, Mathf.Clamp(_info.position.x/350,-1,1) );
                break;
            }
        }
        private void OnFight()
        {
            // Uses the same random pick and x scaling as OnAttack, but with the fight clips.
            if(!_acCurrentFight1 || !_acCurrentFight2  || !_acCurrentFight3)
            {
                return;
            }
            switch(ShadowMath.RandomValue(3))
            {
                case 0:
                ShadowTools.PlayAudioClip(_acCurrentFight1,1, Mathf.Clamp(_info.position.x/350,-1,1));
                break;
                case 1:
                ShadowTools.PlayAudioClip(_acCurrentFight2,1, Mathf.Clamp(_info.position.x/350,-1,1));
                break;
                case 2:
                ShadowTools.PlayAudioClip(_acCurrentFight3,1, Mathf.Clamp(_info.position.x/350,-1,1));
                break;
            }
        }
        private void OnSelect()
        {
            if(acSelect)
            {
                // Passes 0 as the last argument, where cries and fights pass the x-based value.
                ShadowTools.PlayAudioClip(acSelect,1, 0);
            }
        }

        private void OnShot(Vector2 target)
        {
            // Only queues the point; Update does the emitting.
            _pointAttackFX.Add(target);
        }
        private void OnChangeLevel(LevelVO_Building building)
        {
            // The building argument is not read, so the upgrade sound and effect play on every
            // level change.
            if(acUpgrade)
            {
                ShadowTools.PlayAudioClip(acUpgrade,1,0);
            }
            if(fxBuildingUpgrade)
            {
                fxBuildingUpgrade.Play();
            }
        }

        private void OnChangeState(LevelVO_Building building)
        {
            if(particleSystemUpgradeReady)
            {
                // The owner's color is set before the label check, so it updates even when there
                // is no label.
                particleSystemUpgradeReady.startColor = LevelVO_Player.ColorValues[building.playerID];
            }
            // The count and the upgradeReady flag refresh only when both the label and the
            // upgrade-ready effect exist.
            if(labelPopulation && particleSystemUpgradeReady)
            {
                // The casts truncate, so 20.9 counts as 20 in the comparison below.
                int limPopulation = (int)building.limPopulation;
                int currentPopulation = (int)building.currentPopulation;
                int maxPopulation = (int)building.maxPopulation;
                // With no building speed the population must pass the maximum by one: with a max
                // of 20, speed 0 needs 21 and a positive speed needs 20.
                int delta = building.curBuildingSpeed>0 ? 0 : 1;

                labelPopulation.text = currentPopulation.ToString();
                // Ready also needs limPopulation to differ from maxPopulation and an owner other
                // than playerID 0.
                upgradeReady = limPopulation != maxPopulation && currentPopulation >= maxPopulation+delta && building.playerID != 0;
            }
            if(progressBarPopulation)
            {
                progressBarPopulation.value = building.currentPopulation / building.maxPopulation;
                progressBarPopulation.foregroundWidget.color = LevelVO_Player.ColorValues[building.playerID];
            }
            if(progressBarUpgrade)
            {
                // Below MaxLevel the bar shows upgrade progress; at MaxLevel it is held full.
                if(building.level<LevelVO_Building.MaxLevel)
                {
                    progressBarUpgrade.value = building.progressUpgradeValue;
                }
                else
                {
                    progressBarUpgrade.value = 1;
                }
                progressBarUpgrade.foregroundWidget.color = LevelVO_Player.ColorValues[building.playerID];
            }
        }
    }
}
