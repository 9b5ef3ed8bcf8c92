/*
 * Binds the settings screen controls to the saved state. Start copies saved values into the
 * toggles, slider and name field, hides the purchase panel outside iPhone and macOS players, and
 * disables the component. Each UI handler writes its change into SaveManager.Instance.state,
 * updates live audio where relevant, and sets mainMenu.saveSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

	public MainMenu mainMenu;
	public ScrollRect settingsContainerScroll;
	public Toggle sounds;
	public Toggle music;
	public Text sensitivityValue;
	public Slider sensitivitySlider;
	public InputField playerNameInput;
	public GameObject inAppPurchases;
	
	private void Start () {
		sounds.isOn = SaveManager.Instance.state.sounds;
		music.isOn = SaveManager.Instance.state.music;
		sensitivityValue.text = SaveManager.Instance.state.accelerometerSettings.sensitivity.ToString ();
		sensitivitySlider.value = SaveManager.Instance.state.accelerometerSettings.sensitivity;

		playerNameInput.text = SaveManager.Instance.state.userName;

		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer) {
			inAppPurchases.SetActive (false);
		}

		this.enabled = false;
	}

	public void Sounds () {
		AudioController.instance.sounds = sounds.isOn;
		SaveManager.Instance.state.sounds = sounds.isOn;
		mainMenu.saveSettings = true;
	}

	public void Music () {
		AudioController.instance.music = music.isOn;
		AudioController.instance.EnableMusic (music.isOn);
		SaveManager.Instance.state.music = music.isOn;
		mainMenu.saveSettings = true;
	}

	public void Sensitivity () {
		sensitivityValue.text = sensitivitySlider.value.ToString ();
		// The cast truncates, so a slider at 3.7 saves 3 while the label shows the slider's own
		// value.
		SaveManager.Instance.state.accelerometerSettings.sensitivity = (int)sensitivitySlider.value;
		mainMenu.saveSettings = true;
	}

	public void Calibrate () {
		Vector3 accel = Input.acceleration;
		// FromToRotation turns (0,0,-1) onto the current acceleration. The stored inverse turns
		// readings taken in this pose back toward (0,0,-1).
		Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0f, 0f, -1f), accel);

		Matrix4x4 matrix = Matrix4x4.TRS (Vector3.zero, rotateQuaternion, new Vector3 (1f, 1f, 1f));
		SaveManager.Instance.state.accelerometerSettings.calibrationMatrix = matrix.inverse;
		SaveManager.Instance.state.accelerometerSettings.calibration = true;

		mainMenu.saveSettings = true;

		mainMenu.ShowNotification ("ACCELEROMETER WAS CALIBRATED");
	}

	public void ResetCalibration () {
		// Only the flag is cleared; the stored matrix stays until the next calibration.
		SaveManager.Instance.state.accelerometerSettings.calibration = false;
		mainMenu.saveSettings = true;

		mainMenu.ShowNotification ("CALIBRATION WAS RESET");
	}

	public void SelectPlayerNameInput () {
		settingsContainerScroll.StopMovement ();
		// StopMovement drops scroll inertia, and a normalized vertical position of 1 is the top of
		// the content, reached before the field takes focus.
		settingsContainerScroll.verticalNormalizedPosition = 1f;
		playerNameInput.Select ();
		playerNameInput.ActivateInputField ();
	}

	public void ChangePlayerName () {
		// An empty name is rejected by restoring the saved one, and nothing is flagged for saving.
		if (playerNameInput.text.Length == 0) {
			playerNameInput.text = SaveManager.Instance.state.userName;
			return;
		}
		SaveManager.Instance.state.userName = playerNameInput.text;
		SaveManager.Instance.state.changeUserName = true;
		mainMenu.saveSettings = true;
	}

	public void RestorePurchases () {
		SaveManager.Instance.purchaser.RestorePurchases();
	}
}
