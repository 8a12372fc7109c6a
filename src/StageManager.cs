/*
 * Advances the game through the stages in StageData as the score grows. Init, which runs once,
 * subscribes to score changes, applies the first stage's colors, background and shape difficulty
 * config, and hides the stage-up text and graphic at zero alpha. Each score change checks the next
 * stage's threshold; on passing it, the new config is applied, OnStageUp fires, and a fade-in,
 * hold, fade-out animation plays.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageManager : MonoBehaviour {
    public Board board;
    public ShapeTray shapeTray;
    public SpriteRenderer background;
    public ShapeFactory shapeFactory;
    public ScoreManager scoreManager;
    [SerializeField] StageData stageData;
    public Image stageUpGraphic;
    public Text stageUpText;
    public Text currentStageText;

    int currentStage;
    bool isInit;

    public event Action OnStageUp;

    public int CurrentStage {
        get { return currentStage; }
    }

    public void Init () {
        if (isInit)
            return;

        scoreManager.OnScoreChanged += CheckStageChange;
        SetStageConfig (stageData.stageConfigs[0]);
        stageUpText.gameObject.SetActive (false);
        stageUpText.color = new Color (stageUpText.color.r, stageUpText.color.g, stageUpText.color.b, 0);
        stageUpGraphic.gameObject.SetActive (false);
        stageUpGraphic.color = new Color (stageUpGraphic.color.r, stageUpGraphic.color.g, stageUpGraphic.color.b, 0);
        SetupCurrentStageText ();
        isInit = true;
    }

    private void SetStageConfig (StageData.StageConfig stageConfig) {
        board.SetColors (stageConfig.graphicData.boardColor1, stageConfig.graphicData.boardColor2);
        shapeTray.SetColor (stageConfig.graphicData.shapeTrayColor);
        background.sprite = stageConfig.graphicData.background;
        shapeFactory.SetDifficultyConfig (stageConfig.shapeDifficultyConfig);
        scoreManager.SetCurrentStage (currentStage);
    }

    private void CheckStageChange () {
        int score = scoreManager.CurrentScore;

        // Moves at most one stage per score change and needs the score to exceed, not equal, the
        // threshold; e.g. with a next threshold of 500, a score of 500 stays and 501 advances.
        // Past the last entry nothing changes.
        if (currentStage + 1 < stageData.stageConfigs.Count && score > stageData.stageConfigs[currentStage + 1].scoreToReach) {
            currentStage++;
            SetStageConfig (stageData.stageConfigs[currentStage]);

            if (OnStageUp != null)
                OnStageUp ();

            ShowStageUpText ();
            SetupCurrentStageText ();
        }
    }

    private void SetupCurrentStageText () {
        // Stages are shown one-based.
        currentStageText.text = "STAGE " + (currentStage + 1);
    }

    private void ShowStageUpText () {
        stageUpText.text = "Stage " + (currentStage + 1) + "\n Score Up!";
        stageUpText.gameObject.SetActive (true);
        stageUpGraphic.gameObject.SetActive (true);
        // Each sequence takes 1.5 seconds: 0.5 fade in, 0.5 hold, 0.5 fade out, then deactivates
        // the object.
        DOTween.Sequence().Append(stageUpText.DOFade(1, .5f)).AppendInterval(.5f).Append(stageUpText.DOFade(0 , .5f)).AppendCallback(() => {
            stageUpText.gameObject.SetActive(false);
        });

        DOTween.Sequence().Append(stageUpGraphic.DOFade(1, .5f)).AppendInterval(.5f).Append(stageUpGraphic.DOFade(0 , .5f)).AppendCallback(() => {
            stageUpGraphic.gameObject.SetActive(false);
        });
    }
}
