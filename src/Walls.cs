using UnityEngine;

public class Walls : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach this instance from their own Start onward.
    /// </summary>
    public static Walls get;
    void Awake()
    {
        get = this;
    }

	Vector3 wallPos;

    void Start()
    {
        // Only y is overwritten in Update, so x and z keep these starting values.
        wallPos = gameObject.transform.localPosition;
    }

    void Update()
    {
        if (!GameManager.get.isGaming)
        {
            return;
        }
        // While gaming, the walls follow the camera vertically; otherwise they stay where they
        // are.
        wallPos.y = Camera.main.transform.localPosition.y;
        gameObject.transform.localPosition = wallPos;
    }


    public void initWalls()
    {
        GameObject.Find("Wall_Bottom").transform.localPosition = new Vector3(0, -GameManager.get.visibleSize.y, 0);
        GameObject.Find("Wall_Top").transform.localPosition = new Vector3(0, GameManager.get.visibleSize.y, 0);
        // Caps the side walls at 5.2 units, e.g. visibleSize.x 6 gives -5.2 and 4 gives -4.
        GameObject.Find("Wall_Left").transform.localPosition = new Vector3(-(GameManager.get.visibleSize.x > 5.2f ? 5.2f : GameManager.get.visibleSize.x), 0, 0);
        GameObject.Find("Wall_Right").transform.localPosition = new Vector3(GameManager.get.visibleSize.x > 5.2f ? 5.2f : GameManager.get.visibleSize.x, 0, 0);
    }
}
