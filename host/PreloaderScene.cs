// The Preloader scene (build index 0): the overlay that fades and the loading group.
using UnityEngine;

namespace Host
{
	public static class PreloaderScene
	{
		public static void Build()
		{
			RectTransform canvas = Make.Ui("Canvas", null);
			Preloader preloader = Make.Add<Preloader>("Preloader");
			preloader.overlay = Make.Ui<CanvasGroup>("Overlay", canvas);
			preloader.loadingGroup = Make.Ui<CanvasGroup>("Loading Group", canvas);
			Make.Text("Loading Text", preloader.loadingGroup.transform, "LOADING");
			Make.Inactive(preloader.loadingGroup.gameObject);
		}
	}

	public static class PreGameLoaderScene
	{
		public static void Build()
		{
			Make.Add<PreGameLoader>("PreGameLoader");
		}
	}
}
