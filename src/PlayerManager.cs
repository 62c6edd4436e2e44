/*
 * Moves the runner each frame. It records the highest y reached, sets z from GetShort, and asks
 * MapManager for the next waypoint once the player reaches the current one. Motion combines input
 * with a constant upward drift, clamped per frame and scaled by _moveBase and the stamina factor
 * from BPJudge. Animator triggers follow the movement angle, or ShootDegree while ShootTime is at
 * most 12. InvincibleOn freezes Update until PlayerRunTo or InvincibleOff clears isGod.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {
	public static PlayerManager get;
	public GameObject MainPlayer;
	public float moveSpeed = 8;
	public Vector2 move = new Vector2(0, 0);
	public bool isMove;

	public Animator PlayerRoot;
	public Animator PlayerHead;
	public Animator PlayerBody;
	public Animator PlayerFoot;
	[SerializeField] private float _PlayerDistance;


	public float MaxBP = 100;
	private float curBP = 100;

	private bool _isRun = true;
	private Rigidbody2D rigidBody;
	private Vector3 lastPoint;

	void Awake() {
		get = this;
	}
	private float _moveBase = 1.1f;
	// Use this for initialization
	void Start () {
		_PlayerDistance = 0;
		curBP = 100;
		_isRun = true;
		isMove = false;
		_moveBase = 1.1f;
		BPUP = 1;
		isGod = false;
		rigidBody = MainPlayer.GetComponent<Rigidbody2D>();
		lastPoint = Vector3.zero;
	}
	private float BPSpeed = 0.1f;
	private float BPUP = 1;
	private bool isTired;
	private bool isGod;
	// Update is called once per frame
	void Update () {
		if (!_isRun) {
			return;
		}
		if (!GameManager.get.isGaming) {
			return;
		}
		if (isGod) {
			return;
		}

		Vector3 tempPos = MainPlayer.transform.position;
		if (_PlayerDistance < tempPos.y) {
			_PlayerDistance = tempPos.y;
		}
		tempPos.z = GameManager.get.GetShort(tempPos.y) - 1;
		MainPlayer.transform.position = tempPos;
		// lastPoint starts at zero, so the first frame at y >= 0 fetches the first waypoint.
		if (tempPos.y >= lastPoint.y) {
			PlayerRunTo(MapManager.get.NextWayPoint());
		}

		// Stamina steps once a frame: BPJudge updates it on every call.
		float bpFactor = BPJudge(move);
		if (!isMove) {
			PlayerRoot.speed = 0.5f * _moveBase * bpFactor;
		} else {
			PlayerRoot.speed = (move.y > 0.1f ? _moveBase * 0.9f : _moveBase * 0.7f);
		}
		PlayerFoot.speed = bpFactor <= 0.05f ? 0 : PlayerRoot.speed;
		// Sideways step is clamped to ±0.02*_moveBase per frame. For example, move.x=1, speed 8,
		// dt 0.016 gives 0.1408, clamped to 0.022.
		tempPos.x += Mathf.Max(Mathf.Min(move.x * moveSpeed * Time.deltaTime * _moveBase, 0.02f * _moveBase), -0.02f * _moveBase) * bpFactor; 
		// Upward drift applies even without input. For example, move.y=0, dt 0.016 gives 0.0088,
		// and only 0.00044 while tired.
		tempPos.y += Mathf.Min((move.y * moveSpeed * Time.deltaTime + 0.5f * Time.deltaTime) * _moveBase, 0.02f * _moveBase) * bpFactor;
		rigidBody.MovePosition(tempPos);

		float moveDegree = MUtilsox.Instance.GetDegree2D(MainPlayer.transform.position, tempPos);
		float absDegree = Mathf.Abs(moveDegree);
		string moveSide = "Center";
		// Beyond 120° counts as Left, under 60° as Right, otherwise Center.
		if (absDegree > 120) {
			moveSide = "Left";
		} else if (absDegree < 60) {
			moveSide = "Right";
		}
		footControl(moveSide);
		if (GameManager.get.ShootTime <= 12) {
			absDegree = Mathf.Abs(GameManager.get.ShootDegree);
			if (absDegree > 120) {
				headControl("Left");
				bodyControl("Left");
			} else if (absDegree < 60) {
				headControl("Right");
				bodyControl("Right");
			} else {
				headControl("Center");
				bodyControl("Center");
			}
			rootControl("Shoot");
		} else {
			headControl(moveSide);

			bodyControl(moveSide);
		}
	}

	void rootControl(string type) {
		PlayerRoot.SetTrigger(type);
	}
	void headControl(string type) {
		PlayerHead.SetTrigger(type);
	}

	void bodyControl(string type) {
		PlayerBody.SetTrigger(type);
	}

	void footControl(string type) {
		PlayerFoot.SetTrigger(type);
	}
	public Vector3 PlayerPos {
		get {
			return MainPlayer.transform.position;
		}
	}
	public float PlayerDistance {
		get {
			// Scaled by 5.4 for display; stays 0 until the player has risen above y 0.
			return _PlayerDistance > 0 ? _PlayerDistance * 5.4f : 0;
		}
	}
	public bool isRun {
		get {
			return _isRun;
		}
	}

	public void PlayerRunTo(Vector3 targetPos) {
		InvincibleOff();
		_isRun = true;
		lastPoint = targetPos;
	}
	public void InvincibleOn() {
		isGod = true;
		MainPlayer.GetComponent<CapsuleCollider2D>().enabled = false;
	}
	public void InvincibleOff() {
		isGod = false;
		MainPlayer.GetComponent<CapsuleCollider2D>().enabled = true;
	}
	public void SpeedUp() {
		// Compounds 15% per call: 1.1, then 1.265, then about 1.455.
		_moveBase *= 1.15f;
	}
	public void BPUp() {
		// Scales stamina drain per frame; one call turns 0.1 into 0.07.
		BPUP *= 0.7f;
		
	}
	/// <summary>
	/// Runs once per frame: it regains, clamps, reports to the panel, then updates tiredness.
	/// Returns 0.05 while tired, otherwise 1. Drain happens after the clamp, so curBP can dip below
	/// 0 until the next call.
	/// </summary>
	public float BPJudge(Vector2 m) {
		if (!isMove || isTired) {
			// Regains 0.1 per frame while idle or tired, so recovering from 0 to 25 takes 250
			// frames.
			curBP += BPSpeed;
		}
		if (curBP > MaxBP)
			curBP = MaxBP;
		if (curBP < 0)
			curBP = 0;
		if (MainPanel.get != null)
			MainPanel.get.BPUpdate(curBP / MaxBP);
		if (curBP <= 0 && !isTired) {
			isTired = true;
			rootControl("Tried");
			if (GameDataManager.gameParam.isSound) {
				AudioController.Instance.SoundPlay("NoBP", 0.8f, Random.Range(0.9f, 1.2f), 0);
			}
		} else if (curBP >= 25) {
			isTired = false;
		}
		if (isTired) {
			return 0.05f;
		}
		if (isMove) {
			rootControl("Run");
			if (m.y >= 0.05f) {
				curBP -= BPSpeed * BPUP;
			} else {
				// Moving sideways or backward slowly regains 0.02 per frame.
				curBP += BPSpeed / 5;
			}
		} else {
			rootControl("Walk");
		}
		
		
		return 1;
	}
}
