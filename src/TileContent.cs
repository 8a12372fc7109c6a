/*
 * Food tile visual that can be greyed out and restored with half-second color tweens and can carry
 * an animated border glow. Deactivate remembers the sprite's color the first time it runs, and
 * Activate fades back to that color.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TileContent : MonoBehaviour {
    public enum ContentType {
        Meat,
        Egg,
        Pancake,
        Pizza,
        Candy,
        Kiwi,
        Donut,
        Cupcake,
        Cheese,
        Bread
    }

    public ContentType type;

    [SerializeField] SpriteRenderer spriteRenderer;

    [SerializeField] Color inactiveColor;

    [SerializeField][HideInInspector] Animator borderGlow;

    public Sprite Sprite {
        get { return spriteRenderer.sprite; }
    }

    bool isActive = true;

    Color? originalColor;

    /// <summary>
    /// Reparents the glow under this tile, scaled to 85% and offset by -0.05 on local z.
    /// </summary>
    public void AddBorderGlow (Animator borderGlow) {
        this.borderGlow = borderGlow;
        borderGlow.transform.SetParent (transform);
        borderGlow.transform.localScale = Vector3.one * .85f;
        borderGlow.transform.localPosition = Vector3.forward * -.05f;
    }

    public void Activate () {
        // Tiles start active, so this returns until Deactivate has run and stored originalColor.
        if (isActive)
            return;

        spriteRenderer.DOColor (originalColor.Value, .5f);
        isActive = true;
    }

    public void Deactivate () {
        if (!isActive)
            return;

        if (originalColor == null)
            originalColor = spriteRenderer.color;

        spriteRenderer.DOColor (inactiveColor, .5f);
        isActive = false;
    }

    public void PlayBorderGlow () {
        if (borderGlow != null)
            borderGlow.SetTrigger ("PlayGlow");
        else
            Debug.LogError ("Couldn't find borderGlow object");
    }
}
