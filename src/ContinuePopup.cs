/*
 * Yes/no popup that reports the choice to the callback. Rejecting also destroys the popup, while
 * after accepting the caller decides when to call ClosePopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinuePopup : MonoBehaviour {
    public Button yesButton;
    public Button noButton;

    private System.Action<bool> callback;

    public void Init(Booster booster, System.Action<bool> callback)
    {
        this.callback = callback;
        // The yes button may be absent from the prefab, so it is only wired when assigned.
        if (yesButton != null)
            yesButton.onClick.AddListener(Accept);
        noButton.onClick.AddListener(Reject);
    }

    private void Accept()
    {
        if (callback != null)
            callback(true);
    }

    private void Reject()
    {
        if (callback != null)
            callback(false);
        ClosePopup();
    }

    public void ClosePopup()
    {
        Destroy(this.gameObject);
    }
}
