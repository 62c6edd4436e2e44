/*
 * Streams map chunks upward. Each time the player uses up the last queued waypoint, a new chunk is
 * built above the previous top waypoint. Its tagged children become waypoints and zombie spawns,
 * and the oldest chunk is destroyed so at most two stay alive. Chunk choice depends on shared
 * counters: _curMapCount counts chunks, _ranLevels marks the next level-up, _ranBosses marks the
 * next boss chunk, and _curLevel shifts odds from Maps_1 toward Maps_2. Start seeds the counters
 * and builds the first chunk; NextWayPoint advances everything afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapManager : MonoBehaviour {
	public static MapManager get;
	public GameObject[] Maps_0;
	public GameObject[] Maps_1;
	public GameObject[] Maps_2;
	public GameObject[] Maps_3;
	public GameObject[] Maps_Boss;
	private List<GameObject> _curMaps = new List<GameObject>();
	private List<Vector3> _wayPoints = new List<Vector3>();
	private int _curWayPointIndex;
	private int _curMapCount ;
	private int _curLevel;
	private int _ranLevels;
	private int _ranBosses;
	void Awake() {
        get = this;
    }
    // Use this for initialization
    void Start () {
		_curWayPointIndex = 0;
		_curMapCount = 0;
		_curLevel = 0;
		_curMaps.Clear();
		_ranLevels = 5;
		// Integer Range excludes the upper bound, so the first boss chunk is the third or fourth.
		_ranBosses = Random.Range(3, 5);
		_isFristBoss = true;
		judgmentMap();
	}

	private bool _isFristBoss = true;
	private void judgmentMap() {
		// Before any chunk exists, Count is 0, so 0 >= -1 holds and Start always builds one.
		if (_curWayPointIndex >= _wayPoints.Count - 1) {
			_curMapCount ++;
			if (_curMapCount >= _ranLevels) {
				_curLevel ++;
				// Example at level 1: Range(4, RoundToInt(1.5)+5 = 7) yields 4 to 6, moving
				// _ranLevels from 5 to 9 through 11.
				_ranLevels += Random.Range(_curLevel + 3, Mathf.RoundToInt(_curLevel * 1.5f) + 5);
			}
			float tempY = 0;
			if (_wayPoints.Count > 0)
				tempY = _wayPoints[_wayPoints.Count - 1].y;

			GameObject TempPref = null;
			// The index is 0 only on the call from Start, because NextWayPoint increments before
			// calling here, so Maps_0 supplies only the opening chunk.
			if (_curWayPointIndex == 0) {
				TempPref = Maps_0[Random.Range(0, Maps_0.Length)];
			} else {
				bool isBoss = false;
				if (_curMapCount >= _ranBosses) {
					isBoss = true;
					// The next boss comes _curLevel+3 or _curLevel+4 chunks later.
					_ranBosses += Random.Range(_curLevel + 3, _curLevel + 5);
				}
				if (isBoss) {
					// The first boss draws only from indices 0 and 1; later bosses draw from the
					// whole array.
					TempPref = Maps_Boss[_isFristBoss ? Random.Range(0, 2) : Random.Range(0, Maps_Boss.Length)];
					_isFristBoss = false;
				} else {
					// The first element is the percent chance of a Maps_1 chunk. For example, at
					// level 3 a roll below 55 picks Maps_1, otherwise Maps_2; level 0 always picks
					// Maps_1.
					int[] tempScaleBar;
					if (_curLevel == 0) {
						tempScaleBar = new int[]{100, 0};
					} else if (_curLevel == 1) {
						tempScaleBar = new int[]{80, 100};
					} else if (_curLevel == 2) {
						tempScaleBar = new int[]{70, 100};
					} else if (_curLevel == 3) {
						tempScaleBar = new int[]{55, 100};
					} else if (_curLevel == 4) {
						tempScaleBar = new int[]{40, 100};
					} else if (_curLevel == 5) {
						tempScaleBar = new int[]{35, 100};
					} else {
						tempScaleBar = new int[]{30, 100};
					}
					int tempRan = Random.Range(0, 100);
					if (tempRan < tempScaleBar[0]) {
						TempPref = Maps_1[Random.Range(0, Maps_1.Length)];
					} else {
						TempPref = Maps_2[Random.Range(0, Maps_2.Length)];
					}
				}
			}
			// The chunk sits one unit above the highest waypoint and needs a "Map/Obstacles"
			// object in the scene.
			GameObject tempMap = Instantiate(TempPref, new Vector3(0, tempY + 1, 0), Quaternion.identity, GameObject.Find("Map/Obstacles").transform);
			addWayFromMap(tempMap);
			_curMaps.Add(tempMap);
			if (_curMaps.Count >= 3) {
				removeWayFromMap();
			}
		}
	}
	/// <summary>
	/// Returns the current waypoint before advancing, so a new chunk is only appended once the last
	/// queued waypoint has been handed out.
	/// </summary>
	public Vector3 NextWayPoint() {
		Vector3 tempPos = _wayPoints[_curWayPointIndex];
		_curWayPointIndex ++;
		judgmentMap();
		return tempPos;
	}
	public int CurLevel{
		get {
			return _curLevel;
		}
	}
	private void addWayFromMap(GameObject tempMap) {
		int tempLen = tempMap.transform.childCount;
		Vector3 tempPos;
		for (int i = 0; i < tempLen; i++) {
			switch (tempMap.transform.GetChild(i).tag) {
				case "WayPoint":
					tempPos = tempMap.transform.GetChild(i).transform.position;
					// Waypoints store world positions with z recomputed from GetShort of their y,
					// so they remain usable after their chunk is destroyed.
					tempPos.z = GameManager.get.GetShort(tempPos.y) - 1;
					_wayPoints.Add(tempPos);
					Destroy(tempMap.transform.GetChild(i).gameObject);
					break;
				case "ZombiePoint":
					// Inactive spawn markers are skipped and stay in the chunk.
					if (!tempMap.transform.GetChild(i).gameObject.activeInHierarchy) {
						break;
					}
					ZombieManager.get.AddZombieWithPoint(tempMap.transform.GetChild(i).transform.position, -1);
					Destroy(tempMap.transform.GetChild(i).gameObject);
					break;
				case "Zombie":
					ZombieManager.get.AddZombieWithPoint(tempMap.transform.GetChild(i).transform.position, tempMap.transform.GetChild(i).gameObject.GetComponent<Zombie>().type);
					// Reparenting lets the zombie outlive its chunk. It also removes the zombie
					// from this child list, so i and tempLen step back to revisit the same index.
					tempMap.transform.GetChild(i).SetParent(GameObject.Find("Zombies").transform);
					tempLen--;
					i--;
					break;
				case "Shellcrater":
					tempPos = tempMap.transform.GetChild(i).transform.position;
					tempPos.z = GameManager.get.GetShort(tempPos.y) + tempPos.z;
					tempMap.transform.GetChild(i).transform.position = tempPos;
					break;
				case "Desk":
					tempPos = tempMap.transform.GetChild(i).transform.position;
					tempPos.z = GameManager.get.GetShort(tempPos.y) + tempPos.z;
					tempMap.transform.GetChild(i).transform.position = tempPos;
					break;
				case "Junk":
					tempPos = tempMap.transform.GetChild(i).transform.position;
					tempPos.z = GameManager.get.GetShort(tempPos.y) + tempPos.z;
					tempMap.transform.GetChild(i).transform.position = tempPos;
					break;
				default:
					tempPos = tempMap.transform.GetChild(i).transform.position;
					tempPos.z = GameManager.get.GetShort(tempPos.y) - 1;
					tempMap.transform.GetChild(i).transform.position = tempPos;
					break;
			}
		}
		// Sorting by ascending y keeps index order matching upward travel. The comparer never
		// returns 0, so equal heights keep no defined order.
		_wayPoints.Sort(delegate (Vector3 a,Vector3 b) {
            if (a.y < b.y) return -1;
            else return 1;
        });
	}
	private void removeWayFromMap() {
		Destroy(_curMaps[0].gameObject);
		_curMaps.RemoveAt(0);
	}
}
