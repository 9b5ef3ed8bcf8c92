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
				catch (Exception e)
				{
					// A command the host can't take, or a script's exception in a handler: Unity logs it and plays on.
					Console.WriteLine("? " + (e is TargetInvocationException ? e.InnerException : e).Message);
				}
			}
			// The app is closed.
			Engine.Broadcast("OnApplicationFocus", false);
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
				case "click":
					Click(rest);
					break;
				case "focus":
					Engine.Broadcast("OnApplicationFocus", bool.Parse(rest));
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

		// A touch on the button of that name that the player sees, where it takes touches: its onClick runs.
		public static void Click(string name)
		{
			foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
			{
				if (!Named(b.transform, name)) continue;
				if (!b.enabled || !b.interactable) throw new InvalidOperationException("button " + name + " does not take touches");
				b.onClick.Invoke();
				return;
			}
			throw new InvalidOperationException("no active button " + name);
		}

		// A name may carry its parents' names before it, where several share it: "Weapon 3/Double Shoot".
		static bool Named(Transform t, string path)
		{
			string[] names = path.Split('/');
			for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
			{
				if (t == null || t.name != names[i]) return false;
			}
			return true;
		}

		// A touch area or an animation event: calls the method on the active component of that type.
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
		// An input field named by the whole argument is emptied.
		public static void Set(string what)
		{
			bool empty = Array.Exists(UnityEngine.Object.FindObjectsOfType<InputField>(), field => field.name == what);
			int space = empty ? what.Length : what.LastIndexOf(' ');
			string name = what.Substring(0, space), value = empty ? "" : what.Substring(space + 1);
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

		// The stand-in's screen: the scene's name and the text of every active Text and input field.
		public static System.Collections.Generic.List<string> Screen()
		{
			System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
			lines.Add("[" + SceneManager.GetActiveScene().name + "]");
			foreach (Behaviour b in UnityEngine.Object.FindObjectsOfType<Behaviour>())
			{
				string text = b is Text ? ((Text)b).text : b is InputField ? ((InputField)b).text : "";
				if (b.enabled && text.Length > 0) lines.Add(text);
			}
			return lines;
		}
	}
}
