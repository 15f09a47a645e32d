// Stands in for the Unity engine's scripting API; the engine does not run here. It holds only what
// CarExternalInput calls and what a host needs to do the engine's part: adding components, setting
// the display and feeding input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
		
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
	
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		
		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}
	
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;
		
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
	
	public static class Mathf
	{
		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}
		
		public static float Clamp(float value, float min, float max)
		{
			return Math.Min(Math.Max(value, min), max);
		}
	}
	
	public class GameObject
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool active = true;
		
		public GameObject()
		{
			transform = AddComponent<Transform>();
		}
		
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		
		public Rigidbody rigidbody
		{
			get { return transform.GetComponent(typeof(Rigidbody)) as Rigidbody; }
		}
	}
	
	public class Component
	{
		public GameObject gameObject { get; internal set; }
		
		public Transform transform
		{
			get { return gameObject.transform; }
		}
		
		public Component GetComponent(Type type)
		{
			return gameObject.components.Find(type.IsInstanceOfType);
		}
	}
	
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}
	
	public class Behaviour : Component
	{
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour
	{
	}
	
	public class Camera : Behaviour
	{
	}
	
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}
	
	public class GUIText : Behaviour
	{
		public string text = "";
	}
	
	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		
		// The position is in viewport units, origin bottom-left, and the inset is added in pixels.
		public bool HitTest(Vector2 point)
		{
			float left = transform.position.x * Screen.width + pixelInset.x;
			float bottom = transform.position.y * Screen.height + pixelInset.y;
			return point.x >= left && point.x < left + pixelInset.width
				&& point.y >= bottom && point.y < bottom + pixelInset.height;
		}
	}
	
	// The display, set by the host.
	public static class Screen
	{
		public static int width;
		public static int height;
		public static float dpi;
	}
	
	// The Java bridge, as far as the chain UnityPlayer.currentActivity, getWindowManager,
	// getDefaultDisplay and getMetrics goes. There is no Android device: the metrics come from Screen.
	public class AndroidJavaObject
	{
		Dictionary<string, object> fields = new Dictionary<string, object>();
		
		public AndroidJavaObject(string className, params object[] args)
		{
		}
		
		public T GetStatic<T>(string fieldName)
		{
			return (T)(object)new AndroidJavaObject(fieldName);
		}
		
		public T Call<T>(string methodName, params object[] args)
		{
			return (T)(object)new AndroidJavaObject(methodName);
		}
		
		// getMetrics(DisplayMetrics) fills the metrics handed in.
		public void Call(string methodName, params object[] args)
		{
			Dictionary<string, object> metrics = ((AndroidJavaObject)args[0]).fields;
			metrics["widthPixels"] = Screen.width;
			metrics["heightPixels"] = Screen.height;
			metrics["xdpi"] = Screen.dpi;
			metrics["ydpi"] = Screen.dpi;
			metrics["densityDpi"] = (int)Screen.dpi;
			metrics["density"] = Screen.dpi / 160;
			metrics["scaledDensity"] = Screen.dpi / 160;
		}
		
		public T Get<T>(string fieldName)
		{
			return (T)fields[fieldName];
		}
	}
	
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
	
	public static class Time
	{
		public static float time;
		public static float timeScale = 1;
	}
	
	public static class AudioListener
	{
		public static float volume = 1;
	}
	
	public enum TouchPhase
	{
		Began,
		Ended
	}
	
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}
	
	public enum KeyCode
	{
		Escape,
		Menu
	}
	
	// What the host fed in for the current frame.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static List<KeyCode> keysDown = new List<KeyCode>();
		
		public static int touchCount
		{
			get { return touches.Length; }
		}
		
		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}
	}
	
	// Requests are recorded; the host acts on them at the end of the frame, as the engine does.
	public static class Application
	{
		public static bool quitRequested;
		public static string levelRequested;
		
		public static void Quit()
		{
			quitRequested = true;
		}
		
		public static void LoadLevel(string name)
		{
			levelRequested = name;
		}
	}
	
	public class GUILayoutOption
	{
	}
	
	// There is no immediate-mode GUI here, so no such button is ever clicked.
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}
		
		public static GUILayoutOption MinHeight(float minHeight)
		{
			return new GUILayoutOption();
		}
	}
}
