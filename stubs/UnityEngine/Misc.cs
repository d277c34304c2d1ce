// Stand-in for UnityEngine (the engine): time, log, screen, application, input, colliders, camera, renderer, audio and assets.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
		internal static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.LogSink?.Invoke(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception exception) { Log("Exception: " + exception); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 960 here, and Application.platform is always LinuxPlayer; Unity reports
		/// the real screen and platform.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { English = 10 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void LoadLevel(int index) { EngineHost.loadLevel = true; }
		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.fingerId = fingerId; this.position = position; this.deltaPosition = deltaPosition; this.phase = phase;
		}
	}

	public static class Input
	{
		public static int touchCount { get { return EngineHost.touches.Length; } }
		public static Touch GetTouch(int index) { return EngineHost.touches[index]; }
		public static Touch[] touches { get { return (Touch[])EngineHost.touches.Clone(); } }
	}

	// What a view's `size=w,h` sets on a component (tk2d sprites implement it).
	public interface IViewSize { void SetViewSize(Vector2 size); }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			// Only a BoxCollider can be hit. The test is whether the ray's origin lies in the
			// box's x,y rectangle, ignoring direction and distance, unlike Unity, which casts
			// along the ray.
			hitInfo = new RaycastHit { point = ray.origin };
			if (!(this is BoxCollider b)) return false;
			Rect r = b.WorldRect();
			return Math.Abs(ray.origin.x - r.x) * 2 <= r.width && Math.Abs(ray.origin.y - r.y) * 2 <= r.height;
		}
	}

	public class BoxCollider : Collider, IViewSize
	{
		public Vector3 size = Vector3.one, center;
		public void SetViewSize(Vector2 s) { size = new Vector3(s.x, s.y, 1); }
		// Centre x,y and width, height of the box in the world (z ignored).
		internal Rect WorldRect()
		{
			Vector3 s = transform.lossyScale, p = transform.position + Vector3.Scale(center, s);
			return new Rect(p.x, p.y, Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns the first enabled camera, with no check for the MainCamera tag that Unity's
		/// Camera.main requires.
		/// </summary>
		public static Camera main { get { return (Camera)EngineHost.FindAll(typeof(Camera)).FirstOrDefault(c => ((Camera)c).isEnabled); } }
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 o = transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0);
			return new Ray(o, Vector3.forward);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public int priority = 128;
		bool playing;
		int playedFrame;
		// Clips are blank placeholders of no length: a one-shot ends with the frame it was played in.
		public bool isPlaying { get { return playing && (loop || Time.frameCount == playedFrame); } }
		public void Play() { playing = clip != null; playedFrame = Time.frameCount; }
		public void Stop() { playing = false; }
	}

	public class TextAsset : Object
	{
		internal string content;
		public string text { get { return content; } }
	}

	public class Texture : Object
	{
		public virtual int width { get { return 50; } }
		public virtual int height { get { return 50; } }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
