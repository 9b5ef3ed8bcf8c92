// The prefabs that MainMenu, GameController and PlayerControllerTutorial instantiate when the scene lacks them:
// SaveManager with its Purchaser, AudioController and AdsController.
using UnityEngine;

namespace Host
{
	public static class Prefabs
	{
		// The server settings come from the environment (protocol: README.md).
		public static GameObject SaveManager()
		{
			GameObject root = Make.Obj("SaveManager");
			global::SaveManager save = root.AddComponent<global::SaveManager>();
			save.purchaser = root.AddComponent<Purchaser>();
			string url = Make.Setting("GAME_SERVER_URL", "http://127.0.0.1:8765");
			save.getCurrentTimeUrl = url + "/current_time";
			save.getOnlineRankingUrl = url + "/online_ranking";
			save.createUserIdUrl = url + "/create_user";
			save.changeUserNameUrl = url + "/change_user_name";
			save.addToOnlineRankingUrl = url + "/add_score";
			save.secretKey = Make.Setting("GAME_SECRET_KEY", "local-secret");
			return Engine.Prefab(root);
		}

		// Clips by the sound ids the scripts pass: 29 sounds, 14 weapon shots, 7 music tracks.
		public static GameObject AudioController()
		{
			GameObject root = Make.Obj("AudioController");
			global::AudioController audio = root.AddComponent<global::AudioController>();
			audio.soundSource = root.AddComponent<AudioSource>();
			audio.musicSource = root.AddComponent<AudioSource>();
			audio.musicSource.loop = true;
			audio.soundClips = Make.Clips("Sound", 29);
			audio.weaponSoundClips = Make.Clips("Weapon Sound", 14);
			audio.musicClips = Make.Clips("Music", 7);
			return Engine.Prefab(root);
		}

		public static GameObject AdsController()
		{
			GameObject root = Make.Obj("AdsController");
			root.AddComponent<global::AdsController>();
			return Engine.Prefab(root);
		}

		// The panel that thanks for a purchase or a watched video, in the menu and in the game (inactive).
		public static ProductRewardPanel RewardPanel(Transform canvas)
		{
			ProductRewardPanel reward = Make.Ui<ProductRewardPanel>("Product Reward Panel", canvas);
			reward.productRewardPanel = reward.gameObject.AddComponent<CanvasGroup>();
			reward.productRewardPanel.alpha = 0f;
			reward.productRewardImage = Make.Ui<UnityEngine.UI.Image>("Image", reward.transform);
			reward.productRewardText = Make.Text("Text", reward.transform);
			reward.productThankYouText = Make.Text("Thank You", reward.transform, "THANK YOU!").gameObject;
			reward.productImages = Make.Sprites("Product", 9);
			Make.Inactive(reward.gameObject);
			return reward;
		}
	}
}
