/*
 * Asset listing stages in order, each with the score to pass, its graphics and shape difficulty
 * percentages; StageManager starts at entry zero and advances through the list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (menuName = "Stage/StageData", fileName = "StageData.asset")]
public class StageData : ScriptableObject {
    public List<StageConfig> stageConfigs;

    [System.Serializable]
    public class StageConfig {
        public int scoreToReach;
        public BoardGraphicData graphicData;
        public List<DifficultyChance> shapeDifficultyConfig;
    }

    [System.Serializable]
    public class DifficultyChance {
        public ShapeDifficulty difficulty;
        public int percentage;
    }
}
