// The MainMenu scene.
using UnityEngine;

namespace Host
{
	public static class MainMenuScene
	{
		public static void Build()
		{
		}
	}
}
