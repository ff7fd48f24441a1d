using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.JalreRa
{
    /// <summary>
    /// A campaign mission: its level scheme and ground texture, its place on the map, the missions
    /// it opens, and the rewards and base skill values of each difficulty. Availability and the
    /// best difficulty won are stored server-side per mission name.
    /// </summary>
    public class ModelItem_Mission : ModelItem<ModelItem_Mission>
    {
        public enum Prefs
        {
            Availability,
            Difficulty
        }

        public enum Difficulty
        {
            Simple,
            Normal,
            Expert,
            Brutal,
            Unreal
        }

        public enum Handler
        {
            Player,
            Enemy0
        }

        public enum Availability
        {
            Available = 1
        }

        /// <summary>
        /// Localized texts, set by ModelHost_Missions before the items are parsed.
        /// </summary>
        public static string DifficultyTitleSimple;
        public static string DifficultyTitleNormal;
        public static string DifficultyTitleExpert;
        public static string DifficultyTitleBrutal;
        public static string DifficultyTitleUnreal;

        public static string MissionStatusActive;
        public static string MissionStatusPassed;

        public static string FormatItemMissionHeader;
        public static string FormatItemMissionReward;
        public static string FormatItemMissionDetail;

        private const int DifficultyCount = (int)Difficulty.Unreal + 1;

        private List<int> _neighbors = new List<int>();
        private int[] _rewardCoins = new int[DifficultyCount];
        private int[] _rewardStars = new int[DifficultyCount];
        private float[][] _baseSkillValues = { new float[DifficultyCount], new float[DifficultyCount] };

        public ServerIData sidAvailability;
        public ServerIData sidDifficulty;

        public override void FromJSON(JSONObject jo)
        {
            base.FromJSON(jo);

            num = (int)jo["Num"].f;
            scheme = jo["Scheme"].str;
            texture = jo["Texture"].str;
            flipH = jo["FlipH"].b;
            flipV = jo["FlipV"].b;
            point = new Vector2(jo["Point"][0].f, jo["Point"][1].f);

            foreach (JSONObject neighbor in jo["Neighbors"].list)
            {
                _neighbors.Add((int)neighbor.f);
            }

            // Each array holds one value per difficulty, Simple first; the skill arrays are read
            // from "BaseSkillPlayer" and "BaseSkillEnemy0".
            for (int i = 0; i < DifficultyCount; i++)
            {
                _rewardCoins[i] = (int)jo["RewardCoins"][i].f;
                _rewardStars[i] = (int)jo["RewardStars"][i].f;
                _baseSkillValues[(int)Handler.Player][i] = jo["BaseSkill" + Handler.Player][i].f;
                _baseSkillValues[(int)Handler.Enemy0][i] = jo["BaseSkill" + Handler.Enemy0][i].f;
            }

            // The data gives the starting availability: 1 for the first mission, 0 for the others.
            sidAvailability = new ServerIData(this, "Mission_" + name + "." + Prefs.Availability, (int)jo["Availability"].f);
            // -1 means not won yet; a win raises it to the difficulty it was won on.
            sidDifficulty = new ServerIData(this, "Mission_" + name + "." + Prefs.Difficulty, -1);
        }

        public int num { get; private set; }

        public string scheme { get; private set; }

        public string texture { get; private set; }

        public bool flipH { get; private set; }
        public bool flipV { get; private set; }

        public Vector2 point { get; private set; }

        public IEnumerable<int> neighbors => _neighbors;

        public bool availability => sidAvailability.value >= (int)Availability.Available;

        public bool completed => sidDifficulty.value >= (int)Difficulty.Simple;

        /// <summary>
        /// The difficulty after the best one won, Simple for a mission not won yet; it stays at
        /// Unreal once Unreal is won.
        /// </summary>
        private Difficulty nextDifficulty => (Difficulty)Mathf.Clamp(sidDifficulty.value + 1, (int)Difficulty.Simple, (int)Difficulty.Unreal);

        /// <summary>
        /// The icons are numbered from 1, so Simple gives "Icon_Difficulty_1"; a mission won on
        /// Unreal shows the accept button.
        /// </summary>
        public string nextSpriteDifficultyName => sidDifficulty.value >= (int)Difficulty.Unreal ? "Button_Accept" : "Icon_Difficulty_" + ((int)nextDifficulty + 1);

        public string nextDifficultyTitle => GetDifficultyTitle(nextDifficulty);

        public string lastMissionStatus => completed ? MissionStatusPassed : MissionStatusActive;

        public string formatItemMissionReward => string.Format(FormatItemMissionReward, GetRewardCoins(nextDifficulty), GetRewardStars(nextDifficulty));

        public int GetRewardCoins(Difficulty difficulty)
        {
            return _rewardCoins[(int)difficulty];
        }

        public int GetRewardStars(Difficulty difficulty)
        {
            return _rewardStars[(int)difficulty];
        }

        public float GetBaseSkillValue(Difficulty difficulty, Handler handler)
        {
            return _baseSkillValues[(int)handler][(int)difficulty];
        }

        public string GetDifficultyTitle(Difficulty difficulty)
        {
            switch (difficulty)
            {
                case Difficulty.Normal: return DifficultyTitleNormal;
                case Difficulty.Expert: return DifficultyTitleExpert;
                case Difficulty.Brutal: return DifficultyTitleBrutal;
                case Difficulty.Unreal: return DifficultyTitleUnreal;
            }

            return DifficultyTitleSimple;
        }

        /// <summary>
        /// A difficulty counts as passed once the mission was won on it or on a harder one.
        /// </summary>
        public string GetMissionStatus(Difficulty difficulty)
        {
            return sidDifficulty.value >= (int)difficulty ? MissionStatusPassed : MissionStatusActive;
        }
    }
}
