// The engine's part: builds the scene, puts a camera script on a camera, calls its Start once
// and its Update each frame, feeding the input from typed frames (one line a frame of 1/60 s).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	/// <summary>
	/// Returns 2 for a wrong argument, else Run's status: 0 when input ends, 1 at a line it cannot
	/// read.
	/// </summary>
	public static int Main(string[] args)
	{
		if (args.Length != 1 || (args[0] != "ortho" && args[0] != "perspective"))
		{
			Console.Error.WriteLine("usage: example ortho|perspective < frames");
			return 2;
		}
		return Run(args[0] == "ortho", Console.In, Console.Out, Console.Error);
	}

	/// <summary>
	/// Resets all the static engine state first, since it outlives a call; each frame then prints
	/// x, y and the orthographic size or field of view, to two decimals with a dot.
	/// </summary>
	public static int Run(bool ortho, TextReader input, TextWriter output, TextWriter error)
	{
		Screen.width = 1280;
		Screen.height = 720;
		Time.smoothDeltaTime = 0f;
		Time.realtimeSinceStartup = 0f;
		EventSystem.current = null;
		Input.deviceOrientation = DeviceOrientation.Unknown;
		Input.mousePosition = Vector3.zero;
		Release();

		GameObject gameObject = new GameObject();
		Camera camera = gameObject.AddComponent<Camera>();
		MonoBehaviour script;
		if (ortho)
		{
			camera.orthographic = true;
			camera.orthographicSize = 4f;
			gameObject.transform.position = new Vector3(0f, 0f, -10f);
			script = gameObject.AddComponent<CameraControlOrtho>();
		}
		else
		{
			camera.fieldOfView = 90f;
			gameObject.transform.position = new Vector3(0f, 0f, -3f);
			script = gameObject.AddComponent<CameraControlPerspective>();
		}
		Call(script, "Start");

		string line;
		for (int frame = 1; (line = input.ReadLine()) != null; frame++)
		{
			Release();
			try
			{
				Read(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), script);
			}
			catch (FormatException e)
			{
				// Update is not called for the bad line, and lines already printed stay.
				error.WriteLine(e.Message);
				return 1;
			}
			Time.smoothDeltaTime = 1f / 60f;
			Time.realtimeSinceStartup = frame / 60f;
			Call(script, "Update");

			Vector3 p = gameObject.transform.position;
			float zoom = ortho ? camera.orthographicSize : camera.fieldOfView;
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:F2} {1:F2} {2:F2}", p.x, p.y, zoom));
		}
		return 0;
	}

	// What a line does not name is released; the pointer stays where it was put.
	static void Release()
	{
		Input.mouseButtons.Clear();
		Input.touches.Clear();
		Input.axes.Clear();
		Input.keys.Clear();
	}

	// Unity finds Start and Update by name.
	static void Call(MonoBehaviour script, string method)
	{
		// The lookup binds only non-public instance methods, so the scripts' Start and Update must
		// be declared that way.
		script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(script, null);
	}

	/// <summary>
	/// Each case moves i past the values it reads, so one line can hold several commands, such as
	/// 'set keyboardPanStep 0.5 key RightArrow'.
	/// </summary>
	static void Read(string[] words, MonoBehaviour script)
	{
		for (int i = 0; i < words.Length; i++)
		{
			switch (words[i])
			{
				case "pointer":
					Input.mousePosition = new Vector3(Number(words, ++i), Number(words, ++i), 0f);
					break;
				case "mouse":
					Input.mousePosition = new Vector3(Number(words, ++i), Number(words, ++i), 0f);
					Input.mouseButtons.Add(0);
					break;
				case "touch":
					Touch one = new Touch { position = new Vector2(Number(words, ++i), Number(words, ++i)) };
					Touch two = new Touch { position = new Vector2(Number(words, ++i), Number(words, ++i)) };
					Input.touches.Add(one);
					Input.touches.Add(two);
					// The first finger also sets the pointer and holds button 0.
					Input.mousePosition = one.position;
					Input.mouseButtons.Add(0);
					break;
				case "wheel":
					Input.axes["Mouse ScrollWheel"] = Number(words, ++i);
					break;
				case "key":
					Input.keys.Add(Name<KeyCode>(words, ++i));
					break;
				case "screen":
					// The screen size is never released, so it holds for the rest of the run; the
					// cast drops any fraction.
					Screen.width = (int) Number(words, ++i);
					Screen.height = (int) Number(words, ++i);
					break;
				case "orient":
					Input.deviceOrientation = Name<DeviceOrientation>(words, ++i);
					break;
				case "ui":
					// The event system is made by the first 'ui' word and keeps every rectangle
					// added after it: x, y, width and height in pixels.
					EventSystem.current = EventSystem.current ?? new EventSystem();
					EventSystem.current.elements.Add((new GameObject(), Number(words, ++i), Number(words, ++i), Number(words, ++i), Number(words, ++i)));
					break;
				case "set":
					// The loop's i++ then steps past the last word Set used.
					i = Set(words, i + 1, script);
					break;
				default:
					throw new FormatException("unknown word '" + words[i] + "'");
			}
		}
	}

	// The Inspector's part: sets a public field of the script; returns the index of its last word.
	static int Set(string[] words, int i, MonoBehaviour script)
	{
		string name = i < words.Length ? words[i] : "";
		FieldInfo field = script.GetType().GetField(name);
		if (field == null)
			throw new FormatException("unknown field '" + name + "'");
		// The field's type decides what follows the name: two numbers for a Vector2, true or false
		// in any letter case for a bool, else one number as a float.
		if (field.FieldType == typeof(Vector2))
			field.SetValue(script, new Vector2(Number(words, ++i), Number(words, ++i)));
		else if (field.FieldType == typeof(bool))
		{
			bool value;
			if (++i >= words.Length || !bool.TryParse(words[i], out value))
				throw new FormatException("cannot read a bool after '" + name + "'");
			field.SetValue(script, value);
		}
		else
			field.SetValue(script, Number(words, ++i));
		return i;
	}

	/// <summary>
	/// Numbers use the invariant culture, so '0.5' reads the same on any machine; a missing or bad
	/// value names the word before it, so 'mouse 1' reports '1'.
	/// </summary>
	static float Number(string[] words, int i)
	{
		float value;
		if (i >= words.Length || !float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			throw new FormatException("cannot read a number after '" + words[i - 1] + "'");
		return value;
	}

	/// <summary>
	/// Members are matched by name, so 'key Y' fails because KeyCode has no Y, and the message
	/// names 'key'.
	/// </summary>
	static T Name<T>(string[] words, int i) where T : struct, Enum
	{
		T value;
		if (i >= words.Length || !Enum.TryParse(words[i], out value))
			throw new FormatException("cannot read a " + typeof(T).Name + " after '" + words[i - 1] + "'");
		return value;
	}
}
