using UnityEngine;

/// <summary>
/// The pause menu's confirmation: it asks the retry or the quit question that ButtonsController set in
/// Confirm before showing it.
/// </summary>
public class PauseConfirmController : MonoBehaviour {

	public enum ConfirmType {
		Retry,
		Quit
	}

	public ConfirmType Confirm { get; set; }

	public ButtonsController buttonsController;
	public GameObject retryQuestion;
	public GameObject quitQuestion;

	void OnEnable() {
		retryQuestion.SetActive(Confirm == ConfirmType.Retry);
		quitQuestion.SetActive(Confirm == ConfirmType.Quit);
	}

	public void YES() {
		if (Confirm == ConfirmType.Retry) {
			buttonsController.GoToRetry();
		} else {
			buttonsController.QuitGame();
		}
	}

	public void NO() {
		buttonsController.ReturnToPauseMenu();
	}
}
