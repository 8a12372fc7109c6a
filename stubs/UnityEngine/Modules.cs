// Stand-in for Unity's SceneManagement, Networking, Audio and Rendering modules. Scene loads go to
// the stand-in's run loop; UnityWebRequest makes a real HTTP request with HttpClient and has the
// response when it is sent, since frames are not real time; the audio mixer keeps its parameters
// and plays nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.SceneIndex(sceneName)); }

		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }

		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.ActiveScene }; }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; } = "";
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		private static HttpClient client;
		private readonly string url;

		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		private UnityWebRequest(string url) { this.url = url; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (client == null)
				client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
			Send().Wait();
			return new UnityWebRequestAsyncOperation();
		}

		private async Task Send()
		{
			try
			{
				using (var response = await client.GetAsync(url))
				{
					downloadHandler.text = await response.Content.ReadAsStringAsync();
					isHttpError = !response.IsSuccessStatusCode;
					if (isHttpError)
						error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.Message;
			}
		}

		public void Dispose() { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	public class AudioMixer : Object
	{
		public List<string> groups;
		private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		private readonly Dictionary<string, AudioMixerGroup> groupObjects = new Dictionary<string, AudioMixerGroup>();

		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			return groups.Where(g => g.Contains(subPath)).Select(g =>
			{
				if (!groupObjects.TryGetValue(g, out var group))
					groupObjects[g] = group = new AudioMixerGroup { name = g };
				return group;
			}).ToArray();
		}
	}
}

namespace UnityEngine.Rendering
{
	/// <summary>Only here so the namespace exists for the scripts that import it.</summary>
	public enum ShadowCastingMode { Off, On }
}
