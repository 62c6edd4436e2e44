using UnityEngine;

/// <summary>
/// Recycles the ground tiles by leapfrogging them above the player and reordering their depth.
/// </summary>
public class RoundFlow : MonoBehaviour {
	public GameObject[] Rounds;
	private int _baseIndex;
	private int _roundsLen;
	public float _offsetY = 5.12f;
	private Vector3 _tempPos = Vector3.zero;
	// Use this for initialization
	void Start () {
		_roundsLen = Rounds.Length;
	}
	
	// Update is called once per frame
	void Update () {
		if (!GameManager.get.isGaming) {
			return;
		}
		// Fires when the player passes the next tile; the current tile is moved three slots ahead
		// by one offset.
		if (PlayerManager.get.PlayerPos.y > Rounds[(_baseIndex + 1) % _roundsLen].transform.localPosition.y) {
			// 把 0 号摆放到 3 号的 上面
			_tempPos = Rounds[_baseIndex % _roundsLen].transform.localPosition;
			_tempPos.z = GameManager.get.GetShort(_tempPos.y) + 0.01f;
			Rounds[_baseIndex % _roundsLen].transform.localPosition = _tempPos;
			// 把 3 号节点放到 下次执行的 0号位置
			_tempPos.y += _offsetY;
			_tempPos.z = GameManager.get.GetShort(_tempPos.y) + 0.02f;
			Rounds[(_baseIndex + 3) % _roundsLen].transform.localPosition = _tempPos;

			// 把 1 号节点 也搞一哈 X/Z 轴位置
			_tempPos = Rounds[(_baseIndex + 1) % _roundsLen].transform.localPosition;
			_tempPos.z = GameManager.get.GetShort(_tempPos.y);
			Rounds[(_baseIndex + 1) % _roundsLen].transform.localPosition = _tempPos;
			// 把 2 号节点 摆放到 1 号前面去
			_tempPos = Rounds[(_baseIndex + 2) % _roundsLen].transform.localPosition;
			_tempPos.z = GameManager.get.GetShort(_tempPos.y) - 0.01f;
			Rounds[(_baseIndex + 2) % _roundsLen].transform.localPosition = _tempPos;

			// Steps the base index by three, so this assumes the ring holds four tiles.
			_baseIndex = (_baseIndex + 3) % _roundsLen;
		}
	}
}
