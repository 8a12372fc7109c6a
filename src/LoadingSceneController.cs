/*
 * Boot scene: it initializes audio, logs analytics and caches the main-menu video ad, then after
 * loadingScreenDuration seconds loads the main screen and starts the music.
 */
using Misavan;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneController : MonoBehaviour
{
	public AudioSource music;
	public float loadingScreenDuration = 2f;

	public void Start()
	{
		AudioManager.Initialize();
		AnalyticsManager.Instance.StartLoading();
		VideoAds.VideoAdsManager.CacheVideoAd(VideoAds.VideoAdsManager.VideoPlacement.MainMenuButton);

		StartCoroutine(LoadingCoroutine());
	}

	private IEnumerator LoadingCoroutine()
	{
		yield return new WaitForSeconds(loadingScreenDuration);

		SceneManager.LoadScene("MainScreen");

		music.Play();
	}
}
