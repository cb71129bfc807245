// Stand-in for the Unity engine (not rebuilt): only the members that the game's scripts call, and
// the player loop that runs the scene's frames, as the editor does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		bool destroyed;

		// From then on the object compares equal to null, as in Unity.
		public static void Destroy(Object obj)
		{
			// Destruction is immediate here, while Unity waits until the frame's updates end.
			// Destroying only a component sets a flag that Alive never reads, so that component
			// still compares non-null while its GameObject lives, unlike Unity.
			obj.destroyed = true;
			PlayerLoop.objects.Remove(obj as GameObject);
		}

		internal virtual bool Alive => !destroyed;

		public static bool operator ==(Object a, Object b) => a is null || !a.Alive ? b is null || !b.Alive : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
	}

	public class GameObject : Object
	{
		public string name;
		public readonly Transform transform;
		readonly List<Component> components = new List<Component>();

		public GameObject(string name, GameObject parent = null)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			transform.parent = parent?.transform;
			PlayerLoop.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => Alive && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal IEnumerable<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>();

		public void SetActive(bool value)
		{
			// Unlike Unity, no OnEnable or OnDisable is sent.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			// Awake is sent even to an inactive object, whereas Unity waits until the object is
			// first active.
			PlayerLoop.Send(component, "Awake");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal override bool Alive => gameObject.Alive;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 eulerAngles;
		public Transform parent;
		public Transform root => parent == null ? this : parent.root;

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			// Angles add without wrapping, so two 270 degree turns read 540 here, where Unity
			// reports 180.
			eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
		}

		public bool IsChildOf(Transform ancestor) => this == ancestor || (parent != null && parent.IsChildOf(ancestor));

		public T GetComponentInChildren<T>() => PlayerLoop.objects.Where(o => o.activeInHierarchy && o.transform.IsChildOf(this))
			.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal readonly Dictionary<IEnumerator, (float due, int frame)> coroutines = new Dictionary<IEnumerator, (float, int)>();

		// Runs the next step now; the player loop runs the one after once WaitForSeconds has passed, else next frame.
		public void StartCoroutine(IEnumerator routine)
		{
			if (!routine.MoveNext())
			{
				coroutines.Remove(routine);
				return;
			}
			// Any other yielded value, a nested IEnumerator too, waits one frame here, where Unity
			// waits for it to finish. Deactivating the object pauses the routine instead of
			// stopping it as Unity does.
			coroutines[routine] = (Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f), Time.frameCount);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// Reads a file:// or http:// URL at once.
	public class WWW
	{
		public readonly string text;

		public WWW(string url)
		{
			text = new System.Net.WebClient().DownloadString(url);
		}
	}

	public static class Mathf
	{
		// One Time.deltaTime step of a critically damped spring.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float change = current - target;
			float push = (currentVelocity + omega * change) * Time.deltaTime;
			float decay = (float)Math.Exp(-omega * Time.deltaTime);
			currentVelocity = (currentVelocity - omega * push) * decay;
			return target + (change + push) * decay;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// max is never returned here, while Unity's float Range can return it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.WriteLine(message);
	}

	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

	public static class Application
	{
		public static string streamingAssetsPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "StreamingAssets");

		public static SystemLanguage systemLanguage =>
			Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
	}

	// "key=value" lines in the working folder, kept from one launch to the next.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";

		static Dictionary<string, string> Read() => File.Exists(FileName)
			? File.ReadAllLines(FileName).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
			: new Dictionary<string, string>();

		public static bool HasKey(string key) => Read().ContainsKey(key);
		public static string GetString(string key) => Read().TryGetValue(key, out string value) ? value : "";

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FileName, prefs.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	/// <summary>
	/// Stand-in for the Google Play Games sign-in service behind Unity's Social API (not rebuilt):
	/// each call prints one line with what it was given.
	/// </summary>
	public static class Social
	{
		/// <summary>
		/// The callback is never called here, unlike Unity.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback) => Console.WriteLine($"Social ReportScore {score} {board}");
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Console.WriteLine($"Social ReportProgress {achievementID} {progress}");

		public static void ShowAchievementsUI() => Console.WriteLine("Social ShowAchievementsUI");
		public static void ShowLeaderboardUI() => Console.WriteLine("Social ShowLeaderboardUI");
	}

	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();

		// Destroys every object, and their coroutines, and sets the clocks to zero, as a launch does.
		public static void NewScene()
		{
			foreach (GameObject gameObject in objects.ToArray())
			{
				Object.Destroy(gameObject);
			}
			Time.time = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
		}

		// Start once per behaviour, Update, then the coroutines that are due; inactive objects get none.
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.frameCount++;
			ForEachBehaviour(behaviour =>
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			});
			ForEachBehaviour(behaviour => Send(behaviour, "Update"));
			ForEachBehaviour(behaviour =>
			{
				foreach (var routine in behaviour.coroutines.ToArray())
				{
					if (Time.time >= routine.Value.due && routine.Value.frame < Time.frameCount && behaviour.gameObject.activeInHierarchy)
					{
						behaviour.StartCoroutine(routine.Key);
					}
				}
			});
		}

		static void ForEachBehaviour(Action<MonoBehaviour> message)
		{
			foreach (MonoBehaviour behaviour in objects.ToArray().SelectMany(o => o.Behaviours).ToArray())
			{
				if (behaviour.gameObject.activeInHierarchy)
				{
					message(behaviour);
				}
			}
		}

		// By name, private too, as Unity does.
		internal static void Send(Component target, string message)
		{
			target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(target, null);
		}
	}
}
