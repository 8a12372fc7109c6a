/*
 * Plays a pick-up or placement sound each time the ShapeTray on the same object raises
 * OnShapePicked or OnShapePlaced. The handlers are subscribed once in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(ShapeTray))]
public class ShapeTrayAudio : MonoBehaviour
{
    [SerializeField]
    AudioSource shapePicked;
    [SerializeField]
    AudioSource shapePlaced;

    void Awake()
    {
        var tray = GetComponent<ShapeTray>();

        tray.OnShapePicked += PlayShapePicked;
        tray.OnShapePlaced += PlayShapePlaced;
    }

    void PlayShapePicked()
    {
        shapePicked.Play();
    }

    void PlayShapePlaced()
    {
        shapePlaced.Play();
    }
}
