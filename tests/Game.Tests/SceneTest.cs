// Base of the tests: a fresh engine, an empty save folder and the host's scenes, run one test at a time.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class SceneTest : IDisposable
	{
		protected SceneTest()
		{
			Host.Scenes.Register();
			// No server answers here unless a test starts one.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Engine.Reset();
			UnityEngine.Random.InitState(1);
			// A new launch: the game's static links to a store or a scene object start empty.
			foreach (Type type in typeof(MainMenu).Assembly.GetTypes())
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType.IsInterface || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
				}
			}
		}

		// Runs frames until the condition holds, at most the given count; true when it held.
		protected static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Engine.Frame();
			}
			return condition();
		}

		public void Dispose()
		{
			Engine.Reset();
			if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
		}
	}
}
