using UnityEngine;

/// <summary>
/// Parent of the zombies' health bars.
/// </summary>
public class HealthbarRoot : MonoBehaviour {
	public static HealthbarRoot get;

	void Awake() {
		get = this;
	}

	// Removes every bar (all child objects).
	public void removeAllBar() {
		for (int i = transform.childCount - 1; i >= 0; i--) {
			Destroy(transform.GetChild(i).gameObject);
		}
	}
}
