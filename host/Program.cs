// The start: plays the Unity player's part. It registers the scenes, loads the first one, runs frames and
// reads typed commands from standard input, one a line (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		public static void Main()
		{
			Scenes.Register();
			SceneManager.LoadNow("Preloader");
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				string rest = words.Length > 1 ? words[1] : "";
				try
				{
					Run(words[0], rest);
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException)
				{
					Console.WriteLine("? " + e.Message);
				}
			}
		}

		static void Run(string command, string rest)
		{
			switch (command)
			{
				case "frames":
					Engine.Frames(int.Parse(rest));
					break;
				case "press":
					Press(rest);
					break;
				case "tilt":
					Input.SetAcceleration(new Vector3(float.Parse(rest, CultureInfo.InvariantCulture), 0f, -1f));
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
					Engine.Frame();
					break;
				case "set":
					Set(rest);
					break;
				case "screen":
					foreach (string text in Screen())
					{
						Console.WriteLine(text);
					}
					break;
				default:
					throw new ArgumentException("unknown command " + command);
			}
		}

		// What a button, a touch or an animation event does: calls the method on the active component of that type.
		public static void Press(string what)
		{
			string[] parts = what.Split(' ');
			int dot = parts[0].LastIndexOf('.');
			Type type = typeof(MainMenu).Assembly.GetType(parts[0].Substring(0, dot));
			if (type == null) throw new ArgumentException("no type " + parts[0]);
			MethodInfo method = type.GetMethod(parts[0].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) throw new ArgumentException("no method " + parts[0]);
			Component target = null;
			foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
			{
				if (type.IsInstanceOfType(c)) { target = c; break; }
			}
			if (target == null) throw new InvalidOperationException("no active " + type.Name);
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = new object[parameters.Length];
			if (parameters.Length == 1)
			{
				Type parameter = parameters[0].ParameterType;
				args[0] = parameter == typeof(PointerEventData) ? new PointerEventData() : parameter == typeof(string) ? parts[1] : (object)int.Parse(parts[1]);
			}
			method.Invoke(target, args);
		}

		// What a player's touch does to a toggle, a slider or an input field named so: sets it and sends its event.
		public static void Set(string what)
		{
			int space = what.LastIndexOf(' ');
			string name = what.Substring(0, space), value = what.Substring(space + 1);
			foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>())
			{
				if (s.name != name) continue;
				if (s is Toggle) ((Toggle)s).isOn = bool.Parse(value);
				else if (s is Slider) ((Slider)s).value = float.Parse(value, CultureInfo.InvariantCulture);
				else if (s is InputField)
				{
					((InputField)s).text = value;
					((InputField)s).onEndEdit.Invoke(value);
				}
				return;
			}
			throw new InvalidOperationException("no active widget " + name);
		}

		// The stand-in's screen: the scene's name and the text of every active Text.
		public static System.Collections.Generic.List<string> Screen()
		{
			System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
			lines.Add("[" + SceneManager.GetActiveScene().name + "]");
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (t.enabled && t.text.Length > 0) lines.Add(t.text);
			}
			return lines;
		}
	}
}
