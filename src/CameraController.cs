/*
 * Fits the orthographic camera to the screen's aspect ratio once in Awake. It publishes the
 * visible size to GameManager and pins the bullet panel to the top-left corner. While a game runs,
 * it follows the player upward and never scrolls back down.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    public GameObject fog;
    public GameObject buletPanel;

    public float devWidth_4_3 = 1280;
    public float devHeight_4_3 = 960;
    public float devWidth_16_9 = 1280;
    public float devHeight_16_9 = 720;
    public float devWidth_18_9 = 1280;
    public float devHeight_18_9 = 640;

    private float orthographicSize;
    private float devWidth = 9.6f;
    private float devHeight = 6.4f;
    private Vector3 cameraPos;

    void Awake() {
        cameraPos = gameObject.transform.localPosition;
        orthographicSize = GetComponent<Camera>().orthographicSize;
        var visibleRatio = ((float)Screen.width / Screen.height);
        var visibleRatio_Int = visibleRatio > 0 ? visibleRatio : 1f / visibleRatio;

        // Only landscape screens pick a preset, and portrait keeps the 9.6 by 6.4 defaults. A
        // ratio of 1.9 or more takes the 18:9 values and shows the fog.
        if (visibleRatio_Int > 1) {
            if (visibleRatio_Int >= 1.9) {
                devHeight = devHeight_18_9 / 100;
                devWidth = devWidth_18_9 / 100;
                if (fog != null)
                    fog.SetActive(true);
            } else if (visibleRatio_Int > 1.5f) {
                devHeight = devHeight_16_9 / 100;
                devWidth = devWidth_16_9 / 100;
                if (fog != null)
                    fog.SetActive(false);
            } else {
                devHeight = devHeight_4_3 / 100;
                devWidth = devWidth_4_3 / 100;
                if (fog != null)
                    fog.SetActive(false);
            }
        }

        var tempWidth = orthographicSize * 2 * visibleRatio;
        if (tempWidth != devWidth) {
            // Solves for the half-height that makes the visible width equal devWidth, so a
            // 1920x1080 screen with the 16:9 preset gives 12.8 / (2 * 1.778) = 3.6.
            orthographicSize = devWidth / (2 * visibleRatio);
            GetComponent<Camera>().orthographicSize = orthographicSize;
        }
        GameManager.get.visibleSize = new Vector2(orthographicSize * (devWidth / devHeight), orthographicSize);
        buletPanel.transform.localPosition = new Vector3(-orthographicSize * ((float)Screen.width / Screen.height), orthographicSize, 0.5f);
    }

    // Start is called before the first frame update
    void Start() {

    }

    void FixedUpdate() {
        if (!GameManager.get.isGaming)
            return;
        // Max keeps the target from dropping below the current y, and Lerp by fixedDeltaTime eases
        // toward it.
        cameraPos.y = Mathf.Lerp(cameraPos.y, Mathf.Max(cameraPos.y, PlayerManager.get.PlayerPos.y + (devHeight / 2 - 1)), Time.fixedDeltaTime);
        cameraPos.z = GameManager.get.GetShort(cameraPos.y) - 20;
        gameObject.transform.localPosition = cameraPos;
    }
}
