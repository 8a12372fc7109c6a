/*
 * Asset holding one stage's two board colors, shape tray color and background sprite.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Stage/BoardGraphicData", fileName = "BoardGraphicData.asset")]
public class BoardGraphicData : ScriptableObject {
    public Color boardColor1;
    public Color boardColor2;
    public Color shapeTrayColor;
    public Sprite background;
}
