/*
 * Settings popup that toggles sound and music through AudioManager, shows the high score and
 * offers optional restart and home actions. Init must run once on a copy returned by GetInstance.
 * It records the prefab's initial button sprites as the unmuted look, then draws each button from
 * the current mute state. Closing raises OnPopupClosed before the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingsPopup : MonoBehaviour
{
    public Text highscoreText;
    public Button soundButton;
    public Button musicButton;
    public Button homeButton;
    public Button restartButton;
    public Button closeButton;
    public Image soundImage;
    public Image musicImage;

    public Sprite soundMuted;
    public Sprite musicMuted;
        
    private Sprite soundUnmuted;
    private Sprite musicUnmuted;
    private static SettingsPopup prefab;

    public event Action OnPopupClosed;

    public void Init(Action restartButtonCallback = null, Action homeButtonCallback = null)
    {
        // When a callback is missing, its button is hidden rather than left with nothing to do.
        if (restartButtonCallback != null)
            restartButton.onClick.AddListener(() => { restartButtonCallback(); });
        else
            restartButton.gameObject.SetActive(false);

        if (homeButtonCallback != null)
            homeButton.onClick.AddListener(() => { homeButtonCallback(); });
        else
            homeButton.gameObject.SetActive(false);

        // These reads must come before the Set...Graphic calls below, which may replace the
        // sprites with the muted ones.
        soundUnmuted = soundImage.sprite;
        musicUnmuted = musicImage.sprite;
       
        highscoreText.text = PlayerDataManager.HighScore.ToString();
        soundButton.onClick.AddListener(ChangeSoundSetting);
        musicButton.onClick.AddListener(ChangeMusicSetting);
        SetSoundButtonGraphic();
        SetMusicButtonGraphic();
        closeButton.onClick.AddListener(ClosePopup);    
    }

    private void SetSoundButtonGraphic()
    {
        if (AudioManager.SndfxMuted)
            soundImage.sprite = soundMuted;
        else
            soundImage.sprite = soundUnmuted;
    }

    private void SetMusicButtonGraphic()
    {
        if (AudioManager.MusicMuted)
            musicImage.sprite = musicMuted;
        else
            musicImage.sprite = musicUnmuted;
    }

    private void ChangeSoundSetting()
    {
        // The setting is toggled first and then redrawn, so the icon follows AudioManager's new
        // state.
        AudioManager.ToggleSndfxVolume();
        SetSoundButtonGraphic();
    }

    private void ChangeMusicSetting()
    {
        AudioManager.ToggleMusicVolume();
        SetMusicButtonGraphic();
    }

    private void ClosePopup()
    {
        if (OnPopupClosed != null)
            OnPopupClosed();
        // Listeners run before Destroy, while the popup still exists.
        Destroy(this.gameObject);
    }

    public static SettingsPopup GetInstance()
    {
        // The prefab is loaded from Resources once and kept in a static field. Each call returns a
        // new, unparented copy.
        if (prefab == null)
        {
            prefab = Resources.Load<SettingsPopup>("Popups/SettingsPopup");
            Resources.UnloadUnusedAssets();
        }
        return Instantiate(prefab);
    }
}
