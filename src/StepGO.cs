/*
 * Both methods play the "stepLeft1" clip at 0.4 with a random 0.8–1.2 argument, and only when
 * sound is enabled.
 */
using UnityEngine;

public class StepGO : MonoBehaviour {

	public void StepLeft() {
		if (GameDataManager.gameParam.isSound) {
			AudioController.Instance.SoundPlay("stepLeft1", 0.4f, Random.Range(0.8f, 1.2f), 0);
		}
	}
	public void StepRight() {
		if (GameDataManager.gameParam.isSound) {
			AudioController.Instance.SoundPlay("stepLeft1", 0.4f, Random.Range(0.8f, 1.2f), 0);
		}
	}
}
