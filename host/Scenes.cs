// The scenes in build order, each made by its builder, and the settings the prefabs carry.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Scenes
	{
		// The grounds' layer, and that of the players' ground sensors: in Unity's collision matrix it meets only the grounds.
		public const int GroundLayer = 8, GroundCheckLayer = 9;

		public static void Register()
		{
			for (int layer = 0; layer < 32; layer++) if (layer != GroundLayer) Physics2D.IgnoreLayerCollision(GroundCheckLayer, layer);
			Application.persistentDataPath = Make.Setting("GAME_DATA_DIR",
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ninja-runner"));
			// The platform the player is built for.
			Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Make.Setting("GAME_PLATFORM", "LinuxPlayer"));
			SceneManager.RegisterScene("Preloader", PreloaderScene.Build);
			SceneManager.RegisterScene("MainMenu", MainMenuScene.Build);
			SceneManager.RegisterScene("PreGameLoader", PreGameLoaderScene.Build);
			SceneManager.RegisterScene("Tutorial", TutorialScene.Build);
			SceneManager.RegisterScene("Game", GameScene.Build);
		}
	}
}
