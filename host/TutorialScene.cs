// The Tutorial scene.
using UnityEngine;

namespace Host
{
	public static class TutorialScene
	{
		public static void Build()
		{
		}
	}
}
