// Stand-in for the Unity engine's runtime services and plain components (Time, Random, Debug,
// Application, Input, Camera, Physics2D, renderers, audio, Animator, ParticleSystem, Gizmos).
// Components here keep their state and draw or play nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine.Audio;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// This is a fixed 1/60 second, unlike Unity, which gives the measured time of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; }

		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }

		public static void LogError(object message) { Engine.Log("Error: " + message); }
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		/// <summary>
		/// Unlike Unity's read-only property, this can be set; PlayerPrefs reloads from the new
		/// folder the next time it is read.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "save");
		/// <summary>
		/// The platform and version are fixed, unlike Unity, which reports the running platform and
		/// the build's version.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return Environment.MachineName; } }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 1080 by 1920 pixels, unlike Unity, which reports the real screen
		/// or window size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public enum KeyCode { A, S, W }

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>Fed by the host: one touch (or none) and the keys pressed for the next frame.</summary>
	public static class Input
	{
		private static Vector2? touch;
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
		public static Vector3 mousePosition { get { return touch ?? default(Vector2); } }

		public static Touch GetTouch(int index) { return new Touch { position = touch.Value }; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		/// <summary>
		/// The button number is ignored, so every button reads as held while a touch is set, unlike
		/// Unity, which reports each mouse button on its own.
		/// </summary>
		public static bool GetMouseButton(int button) { return touch.HasValue; }

		public static void SetTouch(Vector2? position) { touch = position; }

		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static void EndFrame() { keysDown.Clear(); }

		internal static void Clear()
		{
			touch = null;
			keysDown.Clear();
		}
	}

	/// <summary>An orthographic camera: screen pixels map linearly to world units.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
			}
		}

		private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			return new Ray(origin, Vector3.forward);
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>The box collider under the ray's x,y nearest ahead of its origin.</summary>
		public static RaycastHit2D GetRayIntersection(Ray ray)
		{
			BoxCollider2D best = null;
			float bestZ = float.MaxValue;
			foreach (var go in Engine.Objects)
			{
				var box = go.GetComponent<BoxCollider2D>();
				if (box == null || !box.enabled || !go.activeInHierarchy)
					continue;
				var center = go.transform.position;
				var scale = go.transform.lossyScale;
				float halfWidth = Math.Abs(box.size.x * scale.x) / 2, halfHeight = Math.Abs(box.size.y * scale.y) / 2;
				if (Math.Abs(ray.origin.x - center.x) <= halfWidth && Math.Abs(ray.origin.y - center.y) <= halfHeight
					&& center.z > ray.origin.z && center.z < bestZ)
				{
					best = box;
					bestZ = center.z;
				}
			}
			return new RaycastHit2D { collider = best };
		}
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>Plays silently: it is playing for its clip's length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;
		private float stopTime = -1;

		public bool isPlaying { get { return clip != null && Engine.Time < stopTime; } }

		public void Play() { stopTime = clip == null ? -1 : Engine.Time + clip.length; }

		public void Stop() { stopTime = -1; }
	}

	public struct AnimatorStateInfo
	{
		internal string name;

		public bool IsName(string stateName) { return name == stateName; }
	}

	/// <summary>Keeps its parameters; it has no state machine, so its state is the one set in its data.</summary>
	public class Animator : Behaviour
	{
		public string state = "";
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = state }; }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}

	/// <summary>Editor drawing only: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
