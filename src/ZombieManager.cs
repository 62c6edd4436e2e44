/*
 * Global singleton that tracks live zombies, kills, boss kills and active bosses for a round.
 * Spawners report each new zombie through AddZombieWithPoint or AddZombieWithNavie and each death
 * through ZombieKilled, which keeps the live count balanced. While any boss is recorded, hasBoss
 * returns true, and the last boss death fades out the boss track.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZombieManager : MonoBehaviour {
    public static ZombieManager get;

    public GameObject[] Zombies_Level_1;
    public GameObject[] Zombies_Level_2;
    public GameObject[] Zombies_Level_3;

    private int _killCount = 0;
    private int _killBoss = 0;
    private int _zombieCount = 0;
    private int _zombieID = 0;
    // 回收池
    private int _greenPool = 0;
    // 处于的Boss数组
    private List<Vector3> _bossArr = new List<Vector3>();
    // boss掉落随机池
    private List<int> _bossGoodsParam = null;

    void Awake() {
        get = this;
    }

    // Start is called before the first frame update
    void Start() {
        _killCount = 0;
        _killBoss = 0;
        _zombieCount = 0;
        _zombieID = 0;
        _greenPool = 0;

        _bossGoodsParam = MUtilsox.Instance.getRandomIntList(1, 9, 9, false);
    }

    // Update is called once per frame
    void Update() {

    }

    #region 对外可调用方法
    /// <summary>
    /// 按位置创建僵尸
    /// </summary>
    /// <param name="P">位置信息</param>
    public void AddZombieWithPoint(Vector3 P, int type = -1) {
        _zombieCount++;
        if (type < 0) {
            // Index 4 is picked only when Random.Range(0, 40) returns 0 or 1, a 2-in-40 chance;
            // otherwise one of indices 0 to 3 is used.
            var level1Index = Random.Range(0, 40) > 1 ? Random.Range(0, 4) : 4;
            // Level 2 prefabs replace level 1 with a chance of CurLevel in 200, so at CurLevel 20
            // the chance is 10 percent.
            var prefab = Random.Range(0, 200) < MapManager.get.CurLevel ? Zombies_Level_2[Random.Range(0, 3)] : Zombies_Level_1[level1Index];
            Instantiate(prefab, P, Quaternion.identity, GameObject.Find("Zombies").transform);
        } else if (type >= 20) {
            if (GameDataManager.gameParam.isSound)
                AudioController.Instance.SoundPlay("boss" + Random.Range(1, 4), Random.Range(0.4f, 0.5f), Random.Range(0.8f, 1.2f), 0);
            _bossArr.Add(P);
        }
    }

    /// <summary>
    /// 根据创建出来得对象增加僵尸得数量
    /// </summary>
    /// <param name="zombie">创建出来得实例</param>
    public void AddZombieWithNavie(GameObject zombie = null) {
        _zombieCount++;
        if (zombie == null) {
            return;
        }
        var type = zombie.GetComponent<Zombie>().type;
        if (type >= 20) {
            _bossArr.Add(zombie.transform.position);
        }
    }

    /// <summary>
    /// 僵尸被杀死时的回调
    /// </summary>
    /// <param name="type">被杀具体僵尸类型</param>
    /// <param name="isOut">是否超出边界</param>
    public void ZombieKilled(int type, bool isOut = false) {
        if (type >= 20) {
            // Bosses are removed oldest first, not by matching position.
            if (_bossArr.Count > 0)
                _bossArr.RemoveAt(0);

            if (_bossArr.Count <= 0) {
                AudioController.Instance.SoundStop("BOSSbg", 4f);
                if (GameDataManager.gameParam.isMusic)
                    AudioController.Instance.BGMSetVolume(1, 4);
            }
            if (!isOut)
                _killBoss++;
        }

        // Out-of-bounds deaths still lower the live count but add nothing to the kill totals.
        _zombieCount--;

        if (!isOut)
            _killCount++;
    }

    public int zombieCount {
        get { return _zombieCount; }
        set { _zombieCount = value; }
    }

    public int zombieKill {
        get { return _killCount; }
    }

    public int bossKill {
        get {
            return _killBoss;
        }
    }

    public int greenPool {
        get { return _greenPool; }
        set { _greenPool = value; }
    }

    public int zombieID {
        get {
            // Each read advances the counter, so the first read returns 1 and every read returns a
            // new value until Start resets it.
            _zombieID++;
            return _zombieID;
        }
    }

    /// <summary>
    /// 获取boss掉落物品
    /// </summary>
    /// <returns></returns>
    public int getBossGoods() {
        // Hands out the prepared drops front to back and returns 0 once the list is empty.
        if (_bossGoodsParam.Count > 0) {
            var temp = _bossGoodsParam[0];
            _bossGoodsParam.RemoveAt(0);
            return temp;
        }
        return 0;
    }

    /// <summary>
    /// 是否处于Boss模式
    /// </summary>
    /// <returns></returns>
    public bool hasBoss() {
        return _bossArr.Count > 0;
    }
    #endregion
}
