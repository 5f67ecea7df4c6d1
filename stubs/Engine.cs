// A stand-in for Unity's engine types: the scene, camera, input, screen and time the camera scripts call.
// Its state is static, as Unity's is; the host (here the example) sets it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	public class GameObject
	{
		readonly List<Component> components = new List<Component>();

		public Transform transform;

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

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T found)
					return found;
			}
			return null;
		}
	}

	public class Component
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class MonoBehaviour : Component
	{
	}

	// Looks along +z, without rotation.
	public class Camera : Component
	{
		public bool orthographic;
		public float orthographicSize;
		public float fieldOfView;

		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Vector3 p = transform.position;
			float halfHeight = orthographic
				? orthographicSize
				: viewport.z * (float) Math.Tan(fieldOfView * Math.PI / 360.0);
			float aspect = (float) Screen.width / Screen.height;
			return new Vector3(
				p.x + (2f * viewport.x - 1f) * halfHeight * aspect,
				p.y + (2f * viewport.y - 1f) * halfHeight,
				p.z + viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
		}
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only these six keys exist here; Unity's KeyCode has many more, with other numeric
		/// values.
		/// </summary>
		RightArrow,
		LeftArrow,
		UpArrow,
		DownArrow,
		Z,
		X
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown
	}

	public static class Input
	{
		public static readonly HashSet<int> mouseButtons = new HashSet<int>();
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation;

		public static int touchCount
		{
			get { return touches.Count; }
		}

		public static bool GetMouseButton(int button)
		{
			return mouseButtons.Contains(button);
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static float GetAxis(string axisName)
		{
			// An axis that was never set gives 0 here, whereas Unity throws an ArgumentException
			// for an axis not set up in its Input Manager.
			return axes.GetValueOrDefault(axisName);
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here; in Unity both are read-only.
		/// </summary>
		public static int width, height;
	}

	public static class Time
	{
		public static float smoothDeltaTime, realtimeSinceStartup;
	}
}
