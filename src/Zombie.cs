/*
 * Runs one enemy from spawn to removal. Start scales its speed and health by MapManager's current
 * level according to the type number. Update steers it each frame through the Rigidbody2D once it
 * has been revealed, alternating a fast phase and a slower gap phase counted in frames by
 * _curTime, while some types change their heading on their own. Hited lowers health and either
 * stuns the enemy or calls killed. killed plays a type-specific death effect, rewards the player
 * for bosses through BOSSGoods, and defers Destroy and ZombieManager.ZombieKilled through
 * MUtilsox.DoBeforeTime.
 */
using DG.Tweening;
using UnityEngine;

public class Zombie : MonoBehaviour {

    /// <summary>
    /// Selects the behavior in Start, Update, killed and OnTriggerEnter2D; numbers with no case of
    /// their own fall through to the default branches. Values of 20 and above count as bosses: no
    /// hit stun, a 2.5-second removal delay and a reward.
    /// </summary>
    public int type = 1;
    /// <summary>
    /// MoveSpeed is used for the first MoveTime frames of each cycle and GapSpeed for the rest;
    /// MoveTime and MoveGap are given in seconds and converted to frames in Start.
    /// </summary>
    public float MoveSpeed = 0.3f,
        GapSpeed = 0.1f,
        MoveTime = 0.3f,
        MoveGap = 0.2f;
    /// <summary>
    /// Reaching zero or below marks the enemy dead: Update stops running its logic and Hited
    /// ignores further hits.
    /// </summary>
    public int Health = 1;
    public Animator An;
    public SpriteRenderer Shade;
    public GameObject Trigger;
    /// <summary>
    /// Scratch position reused each frame to rewrite z before it is assigned back to
    /// transform.position.
    /// </summary>
    private Vector3 _zin = Vector3.zero;
    public GameObject BloodPool;
    /// <summary>
    /// Frame counter for the move/gap cycle; it resets to 0 once it passes MoveTime + MoveGap.
    /// </summary>
    private int _curTime = 0;
    public GameObject SpObj;
    /// <summary>
    /// _ranDeg is a heading offset or, for type 21, the absolute heading; _ranRo is how much it
    /// changes per frame.
    /// </summary>
    private float _ranDeg, _ranRo;
    private _2dxFX_BloodGreen BloodParticle;
    /// <summary>
    /// Per-type scratch values. For type 11, B holds the remaining dodge frames and C the last seen
    /// shootCount. For type 12, B is the reveal radius. For type 21, A is the firing interval in
    /// frames and B the frame count toward it.
    /// </summary>
    float _spParamA = 0, _spParamB = 0, _spParamC = 0, _spParamD = 0;
    Color _c;

    private int _id;

    /// <summary>
    /// Latches true once the enemy is revealed; until then Update leaves it standing still.
    /// </summary>
    bool isShowed = false;
    /// <summary>
    /// Remaining hit stun, set to the damage taken and reduced by 5 each frame.
    /// </summary>
    int _beHitHp = 0;

    public Zombie()
    {
       
    }

	// Use this for initialization
	void Start () {
        // The ID is read from ZombieManager here, so ID returns 0 until Start has run.
        _id = ZombieManager.get.zombieID;
		
		if(An != null)
        {
            // A random cycle offset keeps the animators of enemies spawned together out of step,
            // and the Type trigger picks the clip set for this type. BloodParticle stays null when
            // An is unassigned, and the death effects that use it depend on it.
            An.SetFloat("CycleOffset", Random.Range(0f, 0.99f));
            An.SetTrigger("Type" + type);
            BloodParticle = An.GetComponent<_2dxFX_BloodGreen>();
        }

        // Converts seconds to a count of Update frames at 60 per second, matching _curTime's
        // increment of one per frame: the defaults 0.3 and 0.2 become 18 and 12, a 30-frame cycle.
        MoveTime *= 60f;
        MoveGap *= 60f;

        // A random start point within the cycle keeps neighbours from surging in unison; the int
        // overload excludes its upper bound, so the defaults give 0 to 29.
        _curTime = Random.Range(0, (int)(MoveTime + MoveGap));

        switch (type)
        {
            case 1://正常怪物
                // Example at level 5 with the default 0.3: speed becomes 0.3 + 0.5 = 0.8 and
                // GapSpeed 0.16. Both health bonuses stack, so at level 8 health is 1 + 24 + 40 =
                // 65.
                MoveSpeed += MapManager.get.CurLevel * 0.1f;
                if(MoveSpeed > 2.7f)
                {
                    MoveSpeed = 2.7f;
                }
                GapSpeed = MoveSpeed / 5f;
                if(MapManager.get.CurLevel >= 4)
                {
                    Health += MapManager.get.CurLevel * 3;
                }
                if (MapManager.get.CurLevel >= 8)
                {
                    Health += MapManager.get.CurLevel * 5;
                }
                break;
            case 2:     //会快速奔跑玩家
                // GapSpeed keeps its inspector value for this type.
                MoveSpeed += MapManager.get.CurLevel * 0.055f;
                if (MoveSpeed > 90f)
                {
                    MoveSpeed = 90f;
                }
                if (MapManager.get.CurLevel >= 3)
                {
                    Health += MapManager.get.CurLevel * 2;
                }
                if (MapManager.get.CurLevel >= 6)
                {
                    Health += MapManager.get.CurLevel * 3;
                }
                break;
            case 3:
                // Starts with a random heading offset that Update keeps turning by _ranRo each
                // frame, so the path curves instead of running straight in.
                _ranDeg = Random.Range(-120f, 120f);
                _ranRo = Random.Range(-0.19f, 0.2f);
                MoveSpeed += MapManager.get.CurLevel * 0.06f;
                if (MoveSpeed > 2.2f)
                {
                    MoveSpeed = 2.2f;
                }
                GapSpeed = MoveSpeed / 4.5f;
                if (MapManager.get.CurLevel >= 5)
                {
                    Health += MapManager.get.CurLevel * 4;
                }
                
                break;
            case 4:     //高血量
                MoveSpeed += MapManager.get.CurLevel * 0.05f;
                if (MoveSpeed > 1.7f)
                {
                    MoveSpeed = 1.7f;
                }
                if (MapManager.get.CurLevel >= 5)
                {
                    Health += MapManager.get.CurLevel * 5;
                }
                if (MapManager.get.CurLevel >= 10)
                {
                    Health += MapManager.get.CurLevel * 5;
                }
                break;
            case 5:     //肥胖怪物
                MoveSpeed += MapManager.get.CurLevel * 0.07f;
                if (MoveSpeed > 2.5f)
                {
                    MoveSpeed = 2.5f;
                }
                GapSpeed = MoveSpeed / 2f;
                if (MapManager.get.CurLevel >= 5)
                {
                    Health += MapManager.get.CurLevel * 2;
                }
                break;
            case 6:     //蝙蝠
                MoveSpeed += MapManager.get.CurLevel * 0.05f;
                if (MoveSpeed > 3.5f)
                {
                    MoveSpeed = 3.5f;
                }
                break;
            case 9:     //骷髅
                // Starting at 0 puts this type at the beginning of the fast phase instead of a
                // random point in the cycle.
                _curTime = 0;
                MoveSpeed += MapManager.get.CurLevel * 0.05f;
                if (MoveSpeed > 4f)
                {
                    MoveSpeed = 4f;
                }
                if (MapManager.get.CurLevel >= 5)
                {
                    Health += MapManager.get.CurLevel * 4;
                }
                break;
            case 10:    //高血量
                // No speed change for this type; only health grows, by 20 per level.
                Health += MapManager.get.CurLevel * 20;
                break;
            case 11:
                // The dodge offset lies between 90 and 180 degrees to either side of the heading
                // to the player, with the side chosen by a coin flip, so a dodge moves sideways
                // and away.
                _spParamB = 0;
                _spParamC = 0;
                _ranDeg = Random.Range(0f, 2f) >= 1f ? Random.Range(-180f, -90f) : Random.Range(90f, 180f);
                _ranRo = Random.Range(-0.19f, 0.2f);
                MoveSpeed += MapManager.get.CurLevel * 0.04f;
                if (MoveSpeed > 1.6f)
                {
                    MoveSpeed = 1.6f;
                }
                Health += MapManager.get.CurLevel * 7;
                break;
            case 12:
                // Distance from the player at which this type reveals itself, used in place of the
                // visibility check that other types use.
                _spParamB = Random.Range(0.8f, 1.5f);
                break;
            case 20:    //BOSS 大
                MoveSpeed += MapManager.get.CurLevel * 0.15f;
                if (MoveSpeed > 2.2f)
                {
                    MoveSpeed = 2.2f;
                }
                Health += MapManager.get.CurLevel * 200;
                // Size grows with level: at level 15 the scale is 1.5 on x and y.
                transform.localScale = new Vector3(1f + MapManager.get.CurLevel / 30f, 1f + MapManager.get.CurLevel / 30f, 1f);
                break;
            case 22:    //BOSS 绿巨人
                MoveSpeed += MapManager.get.CurLevel * 0.16f;
                if (MoveSpeed > 2.7f)
                {
                    MoveSpeed = 2.7f;
                }
                Health += MapManager.get.CurLevel * 80;
                // Grows half as fast as type 20: at level 30 the scale is 1.5.
                transform.localScale = new Vector3(1f + MapManager.get.CurLevel / 60f, 1f + MapManager.get.CurLevel / 60f, 1f);
                break;
            case 21:    //大炮BOSS
                MoveSpeed += MapManager.get.CurLevel * 0.14f;
                if (MoveSpeed > 2.7f)
                {
                    MoveSpeed = 2.7f;
                }
                // The sweep starts at 90 degrees turning in the positive direction; Update then
                // uses this sweep in place of the heading to the player.
                _ranRo = 1f;
                _ranDeg = 90f;
                transform.Translate(new Vector3(3f, 0f, 0f));

                // Frames between cannon shots: 5 fewer per level with a floor of 25. Level 6 gives
                // 50, and level 11 and later give 25.
                _spParamA = 80 - MapManager.get.CurLevel * 5;
                if (_spParamA < 25f)
                {
                    _spParamA = 25f;
                }
                _spParamB = 0;
                _spParamC = 2.5f;
                Health += MapManager.get.CurLevel * 50;
                break;
            default:
                break;
        }
	}

    // Update is called once per frame
    void Update() {
        // Nothing moves while the game is not running, and a dead enemy is left to its death
        // tweens.
        if (!GameManager.get.isGaming) {
            return;
        }

        if (Health <= 0) {
            return;
        }
        // Hit stun holds velocity at zero until the counter falls to 0, so 100 damage stops the
        // enemy for 20 frames. Type 12 keeps its animator running because Hited never stopped it.
        if(_beHitHp > 0)
        {
            _beHitHp -= 5;
            if(_beHitHp <= 0 && type != 12)
            {
                An.speed = 1f;
            }
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            return;
        }
        // The reveal check runs every frame until it succeeds once; the one-time setup below runs
        // only on that frame.
        if (!isShowed)
        {
            if(type == 12)
            {
                isShowed = Vector2.Distance(transform.position, PlayerManager.get.PlayerPos) < _spParamB;
            } else
            {

                isShowed = GameManager.get.isBeSeen(transform.position, false);
            }
           
            if (isShowed)
            {
                if(type == 11)
                {
                    // Sets a baseline so shots fired before the reveal do not trigger a dodge.
                    _spParamC = GameManager.get.shootCount;
                }
                if(type == 12)
                {
                    An.SetTrigger("Type12A");
                }
                // Plays one spawn cry per enemy. Bosses also start the boss track, but only when
                // it is not already playing and music is enabled, so several bosses share one
                // track.
                if (GameDataManager.gameParam.isSound)
                {
                    switch (type)
                    {
                        case 2:
                            AudioController.Instance.SoundPlay("zombieSong_g", 
                                Random.Range(0.2f, 0.3f), Random.Range(0.9f, 1.4f));
                            break;
                        case 5:
                            AudioController.Instance.SoundPlay("zombieSong_c", 
                                Random.Range(0.45f, 0.65f), Random.Range(1.0f, 1.4f));
                            break;
                        case 6:
                            AudioController.Instance.SoundPlay("bat" + Random.Range(1, 3), 
                                Random.Range(0.45f, 0.65f), Random.Range(0.9f, 1.1f));
                            break;
                        case 9:
                            AudioController.Instance.SoundPlay("zombieSong_evil", 
                                Random.Range(0.45f, 0.65f), Random.Range(0.9f, 1.1f));
                            break;
                        case 10:
                            AudioController.Instance.SoundPlay("zombieSong3", 
                                Random.Range(0.45f, 0.65f), Random.Range(0.9f, 1.1f));
                            break;
                        case 11:
                            AudioController.Instance.SoundPlay("zombieSong_h", 
                                Random.Range(0.45f, 0.65f), Random.Range(0.9f, 1.1f));
                            break;
                        case 12:
                            AudioController.Instance.SoundPlay("rockout", 
                                Random.Range(0.8f, 1.1f), Random.Range(0.9f, 1.1f));
                            AudioController.Instance.SoundPlay("zombieSong2", 
                                Random.Range(0.45f, 0.65f), Random.Range(0.9f, 1.1f));
                            break;
                        case 20:
                            AudioController.Instance.SoundPlay("boss" + Random.Range(1, 4), 
                                Random.Range(0.9f, 1.18f), Random.Range(0.8f, 1.2f));
                            if (!AudioController.Instance.isSoundPlaying("BOSSbg") && 
                                GameDataManager.gameParam.isMusic)
                            {
                                AudioController.Instance.SoundPlay("BOSSbg", 0.5f, 1f, 1.5f);
                                AudioController.Instance.BGMSetVolume(0f, 1f);
                            }
                            break;
                        case 21:
                            AudioController.Instance.SoundPlay("boss" + Random.Range(1, 4), 
                                Random.Range(0.9f, 1.18f), Random.Range(0.8f, 1.2f));
                            if (!AudioController.Instance.isSoundPlaying("BOSSbg") && GameDataManager.gameParam.isMusic)
                            {
                                AudioController.Instance.SoundPlay("BOSSbg", 0.5f, 1f, 1.5f);
                                AudioController.Instance.BGMSetVolume(0f, 1f);
                            }
                            break;
                        case 22:
                            AudioController.Instance.SoundPlay("boss" + Random.Range(1, 4), 
                                Random.Range(0.9f, 1.18f), Random.Range(0.8f, 1.2f));
                            if (!AudioController.Instance.isSoundPlaying("BOSSbg") && GameDataManager.gameParam.isMusic)
                            {
                                AudioController.Instance.SoundPlay("BOSSbg", 0.5f, 1f, 1.5f);
                                AudioController.Instance.BGMSetVolume(0f, 1f);
                            }
                            break;
                        default:
                            AudioController.Instance.SoundPlay("zombieSong" + Random.Range(1, 5), 
                                Random.Range(0.45f, 0.65f), Random.Range(0.8f, 1.2f));
                            break;
                    }
                }
            }
        }
        if (!isShowed)
        {
            return;
        }
        // Depth follows vertical position through GameManager.GetShort; bats sit 5 lower in z than
        // other types at the same y.
        _curTime ++;
        _zin = transform.position;
        _zin.z = GameManager.get.GetShort(_zin.y) - 1 - (type == 6 ? 5 : 0);
        transform.position = _zin;

        // Uses the fast phase while _curTime is at most MoveTime, then GapSpeed. With 18 and 12
        // frames, counts 1–18 use MoveSpeed and 19–31 use GapSpeed, after which the reset below
        // starts the cycle again at 1.
        float speed = MoveSpeed;
        if(_curTime > MoveTime)
        {
            speed = GapSpeed;
        }
        // Base heading in degrees from GetDegree2D between the enemy and the player's position;
        // the cases below offset it or replace it.
        float degree = MUtilsox.Instance.GetDegree2D(transform.position, PlayerManager.get.PlayerPos);
        switch (type)
        {
            case 3:
                // The offset keeps accumulating with no bound, so the enemy spirals relative to
                // the heading to the player.
                _ranDeg += _ranRo;
                degree += _ranDeg;
                break;
            case 11:
                // Each new shot is examined once. If its direction is within 15 degrees of the
                // angle from the shot origin to this enemy, the enemy dodges for 60 frames at 2.5
                // times its speed, with its heading offset by _ranDeg.
                if (GameManager.get.shootCount > _spParamC)
                {
                    _spParamC = GameManager.get.shootCount;
                    if (Mathf.Abs(GameManager.get.ShootDegree - MUtilsox.Instance.GetDegree2D(GameManager.get.ShootPos, transform.position)) < 15f)
                    {
                        _spParamB = 60f;
                    }
                }
                if(_spParamB > 0)
                {
                    _spParamB --;
                    degree += _ranDeg;
                    speed *= 2.5f;
                }
                break;
            case 21:
                // Sweeps the heading by 0.5 degree per frame. Going from 90 up to 270 takes 360
                // frames, then the heading snaps back to 90 and sweeps down to -90, and so on. The
                // player's position is ignored.
                if (_ranDeg <= -90f)
                {
                    _ranDeg = 90f;
                    _ranRo = 1f;
                }
                if(_ranDeg >= 270f)
                {
                    _ranDeg = 90f;
                    _ranRo = -1f;
                }
                _ranDeg += 0.5f * _ranRo;
                degree = _ranDeg;
                _spParamB ++;
                // Fires every _spParamA frames, but only when isBeSeen with true accepts the
                // position. The counter resets either way, so a skipped shot waits a full
                // interval.
                if(_spParamB >= _spParamA)
                {
                    _spParamB = 0;
                    if (GameManager.get.isBeSeen(transform.position, true))
                    {
                        Vector3 sppos = transform.position;
                        sppos.x -= 0.5f;
                        sppos.y -= 0.1f;
                        Instantiate(SpObj, sppos, Quaternion.identity);
                        if (GameDataManager.gameParam.isSound)
                        {
                            AudioController.Instance.SoundPlay("shootcannon", 
                                Random.Range(0.75f, 0.95f), Random.Range(0.8f, 1.2f));
                        }
                        
                    }
                }
                break;
            default:
                break;
        }
        Vector2 velocity = Vector2.zero;
        // Converts the heading to a velocity: at 90 degrees and speed 0.8 the velocity is (0,
        // 0.8).
        velocity.x = Mathf.Cos(Mathf.Deg2Rad * degree) * speed;
        velocity.y = Mathf.Sin(Mathf.Deg2Rad * degree) * speed;
        GetComponent<Rigidbody2D>().velocity = velocity;

        if (_curTime > MoveTime + MoveGap) {
            _curTime = 0;
        }
        // An enemy more than 3 units below the player is removed without a death effect. Setting
        // Health to 0 first stops later Updates and hits, and ZombieKilled receives true here
        // instead of the false that killed passes.
        if (_zin.y - PlayerManager.get.PlayerPos.y < -3f)
        {
            Health = 0;
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.15f, delegate (int count, int max)
            {
                Destroy(gameObject);
            });
            ZombieManager.get.ZombieKilled(type, true);
            return;
        }
    }

    void killed()
    {
        // Stops the body and disables the collider so the corpse neither moves nor triggers
        // OnTriggerEnter2D; the children of An are hidden from last to first.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        GetComponent<CircleCollider2D>().enabled = false;
        for(int i = An.transform.childCount; i > 0; i --)
        {
            An.transform.GetChild(i - 1).gameObject.SetActive(false);
        }
        
        // Freezes the animation on its current frame beneath the death effect.
        An.speed = 0;
        switch (type)
        {
            case 6:
                if (Shade != null)
                {
                    Shade.DOFade(0f, 0.1f);
                }
                An.GetComponent<_2dxFX_DesintegrationFX>().Seed = Random.Range(0.01f, 1f);
                DOTween.To(delegate () {
                    return An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration;
                }, delegate (float x) {
                    An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration = x;
                }, 1f, 0.5f).SetEase(Ease.InSine);
                break;
            case 7:
                if (Shade != null)
                {
                    Shade.DOFade(0f, 0.1f);
                }
                An.GetComponent<_2dxFX_DesintegrationFX>().Seed = Random.Range(0.01f, 1f);
                DOTween.To(delegate () {
                    return An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration;
                }, delegate (float x) {
                    An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration = x;
                }, 1f, 0.35f).SetEase(Ease.InSine);
                break;
            case 8:
                // Overkill below -500 breaks the enemy at once. Otherwise it shakes, then
                // disintegrates and leaves a blood pool, and later spawns an enemy or SpObj in its
                // place.
                if(Health < -500)
                {
                    if (GameDataManager.gameParam.isSound)
                    {
                        AudioController.Instance.SoundPlay("eggbreak", Random.Range(0.8f, 0.9f), 1f);
                    }
                    DOTween.To(delegate () {
                        return An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration;
                    }, delegate (float x) {
                        An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration = x;
                    }, 1f, 0.25f).SetEase(Ease.InSine);
                } else
                {
                    transform.DOShakeScale(0.4f, 0.2f, 10, 90f).OnComplete(delegate () {
                        if (GameDataManager.gameParam.isSound)
                        {
                            AudioController.Instance.SoundPlay("eggsmoke", 0.5f, 0.8f);
                        }
                        An.GetComponent<_2dxFX_DesintegrationFX>().Seed = Random.Range(0.01f, 1f);
                        DOTween.To(delegate () {
                            return An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration;
                        }, delegate (float x) {
                            An.GetComponent<_2dxFX_DesintegrationFX>().Desintegration = x;
                        }, 1f, 0.25f).SetEase(Ease.InSine).OnComplete(delegate () {
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("eggbreak", Random.Range(0.8f, 0.9f), 1f);
                            }
                        });
                        
                        Instantiate(BloodPool, new Vector3(transform.position.x, transform.position.y, transform.position.z - 5f), Quaternion.identity, transform.parent);
                    });
                }
                
                break;
            case 9:
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("zombiedead", Random.Range(0.6f, 0.7f), 1f);
                }
                DOTween.To(delegate () {
                    return BloodParticle.TurnToLiquid;
                }, delegate (float x) {
                    BloodParticle.TurnToLiquid = x;
                }, 1f, 0.5f);
                DOTween.To(delegate () {
                    return BloodParticle.Heat;
                }, delegate (float x) {
                    BloodParticle.Heat = x;
                }, 0.2f, 0.1f);
                // greenPool counts blood pools across all enemies. Each new pool is shifted 0.005
                // in z per count, so the tenth pool sits 0.05 away from where the first would,
                // which keeps overlapping pools at distinct depths.
                ZombieManager.get.greenPool ++;
                Instantiate(BloodPool, new Vector3(transform.position.x - 0.1f, transform.position.y - 0.6f, transform.position.z + 2f - ZombieManager.get.greenPool * 0.005f), Quaternion.identity, transform.parent);
                break;
            case 12:
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("zombiedead", Random.Range(0.6f, 0.7f), 1f);
                }
                DOTween.To(delegate () {
                    return BloodParticle.TurnToLiquid;
                }, delegate (float x) {
                    BloodParticle.TurnToLiquid = x;
                }, 1f, 0.5f);
                DOTween.To(delegate () {
                    return BloodParticle.Heat;
                }, delegate (float x) {
                    BloodParticle.Heat = x;
                }, 0.2f, 0.1f);
                ZombieManager.get.greenPool ++;
                Instantiate(BloodPool, new Vector3(transform.position.x - 0.1f, transform.position.y, transform.position.z + 2f - ZombieManager.get.greenPool * 0.005f), Quaternion.identity, transform.parent);
                break;
            case 20:    //bigboss
                if (Shade !=null)
                {
                    Shade.DOFade(0f, 0.5f);
                }
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("BossDead", 
                        Random.Range(0.95f, 1.15f), Random.Range(0.9f, 1f));
                }
                // The boss dissolve runs 2.5 seconds, matching the delay before the boss is
                // destroyed below.
                An.GetComponent<_2dxFX_DestroyedFX>().Seed = Random.Range(0.01f, 1f);
                DOTween.To(delegate () {
                    return An.GetComponent<_2dxFX_DestroyedFX>().Destroyed;
                }, delegate (float x) {
                    An.GetComponent<_2dxFX_DestroyedFX>().Destroyed = x;
                }, 1f, 2.5f).SetEase(Ease.Linear);
                Instantiate(BloodPool, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity, transform.parent);
                // The player's reward is granted at the moment of death, at the boss's position.
                BOSSGoods(transform.position);
                break;
            case 21:    //bigboss
                if (Shade != null)
                {
                    Shade.DOFade(0f, 0.5f);
                }
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("BossDead", 
                        Random.Range(0.95f, 1.15f), Random.Range(1f, 1.1f));
                }
                An.GetComponent<_2dxFX_DestroyedFX>().Seed = Random.Range(0.01f, 1f);
                DOTween.To(delegate () {
                    return An.GetComponent<_2dxFX_DestroyedFX>().Destroyed;
                }, delegate (float x) {
                    An.GetComponent<_2dxFX_DestroyedFX>().Destroyed = x;
                }, 1f, 2.5f).SetEase(Ease.Linear);
                Instantiate(BloodPool, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity, transform.parent);
                BOSSGoods(transform.position);
                break;
            case 22:    //greenBoss
                if (Shade != null)
                {
                    Shade.DOFade(0f, 0.5f);
                }
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("BossDead", 
                        Random.Range(0.95f, 1.15f), Random.Range(0.9f, 1f));
                }
                An.GetComponent<_2dxFX_DestroyedFX>().Seed = Random.Range(0.01f, 1f);
                DOTween.To(delegate () {
                    return An.GetComponent<_2dxFX_DestroyedFX>().Destroyed;
                }, delegate (float x) {
                    An.GetComponent<_2dxFX_DestroyedFX>().Destroyed = x;
                }, 1f, 2.5f).SetEase(Ease.Linear);
                Instantiate(BloodPool, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity, transform.parent);
                BOSSGoods(transform.position);
                break;
            default:
                if(Shade != null)
                {
                    Shade.DOFade(0f, 0.1f);
                }
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("zombiedead", Random.Range(0.45f, 0.65f), 1f);
                }
                DOTween.To(delegate () {
                    return BloodParticle.TurnToLiquid;
                }, delegate (float x) {
                    BloodParticle.TurnToLiquid = x;
                }, 1f, 0.5f);
                DOTween.To(delegate () {
                    return BloodParticle.Heat;
                }, delegate (float x) {
                    BloodParticle.Heat = x;
                }, 0.2f, 0.1f);
                ZombieManager.get.greenPool ++;
                // This branch reads Shade's transform, so types that reach it need Shade assigned,
                // even though the fade above checks for null.
                Instantiate(BloodPool, new Vector3(Shade.transform.position.x, Shade.transform.position.y, Shade.transform.position.z - ZombieManager.get.greenPool * 0.005f), Quaternion.identity, transform.parent);
                break;
        }
        // A health of exactly -500 takes the shake branch above but skips this spawn. After the
        // delay, a coin flip either adds an enemy at this position or spawns SpObj plus a separate
        // enemy, and then this one is removed.
        if(type == 8 && Health > -500)
        {
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 1f, delegate (int count, int max) {
                if (Random.Range(0f, 2f) < 1f)
                {
                    ZombieManager.get.AddZombieWithPoint(transform.localPosition, -1);
                } else
                {
                    Instantiate(SpObj, transform.localPosition, Quaternion.identity, transform.parent);
                    ZombieManager.get.AddZombieWithNavie(null);
                }
                
                Destroy(gameObject);
                ZombieManager.get.ZombieKilled(type, false);
            });
            return;
        }

        // Removal delays are 2.5 for bosses, matching their dissolve, and 0.55 for all others,
        // just past the 0.5 blood tween.
        if (type >= 20)
        {
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 2.5f, delegate (int count, int max) {
                Destroy(gameObject);
                ZombieManager.get.ZombieKilled(type, false);
            });
        } else
        {
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.55f, delegate (int count, int max) {
                ZombieManager.get.ZombieKilled(type, false);
                Destroy(gameObject);
            });
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Only colliders tagged Player count. The sound depends on the type, and the damage call
        // to GameManager.Hited is made whether or not sound is enabled.
        if(coll.gameObject.tag == "Player")
        {
            if (GameDataManager.gameParam.isSound)
            {
                if (type == 6)
                {
                    AudioController.Instance.SoundPlay("zombieattack0", 
                        Random.Range(0.8f, 0.99f), Random.Range(0.9f, 1.2f));
                }
                else if(type >= 20)
                {
                    AudioController.Instance.SoundPlay("bossattack", 
                        Random.Range(0.8f, 0.99f), Random.Range(0.9f, 1.1f));
                } else
                {
                    AudioController.Instance.SoundPlay("zombieattack" + Random.Range(1, 4), 
                        Random.Range(0.8f, 0.99f), Random.Range(0.8f, 1.2f));
                }
            }
            GameManager.get.Hited(true);
        }
    }

    void BOSSGoods(Vector2 pos)
    {
        // getBossGoods picks the reward: 1–4 and 6–9 give the same four upgrades, 5 gives an extra
        // life, and any other value gives nothing. Labels are Chinese when the language is CN and
        // English otherwise.
        switch(ZombieManager.get.getBossGoods())
        {
            case 1:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN"?"子彈增加":"MORE\nBULET", pos);
                BuletManager.get.plusBulet();
                break;
            case 2:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN" ? "彈藥增強" : "POWER\nUP", pos);
                BuletManager.get.PowerUP();
                break;
            case 3:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN" ? "加速移動" : "MOVE\nFASTER", pos);
                PlayerManager.get.SpeedUp();
                break;
            case 4:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN" ? "體能上升" : "STAMINA\nUP", pos);
                PlayerManager.get.BPUp();
                break;
            case 5:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN" ? "額外復活" : "EXTRA\nLIFE", pos);
                GameManager.get.LIFE ++;
                break;
            case 6:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN"?"子彈增加":"MORE\nBULET", pos);
                BuletManager.get.plusBulet();
                break;
            case 7:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN" ? "彈藥增強" : "POWER\nUP", pos);
                BuletManager.get.PowerUP();
                break;
            case 8:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN" ? "加速移動" : "MOVE\nFASTER", pos);
                PlayerManager.get.SpeedUp();
                break;
            case 9:
                MainPanel.get.showBossLab(GameDataManager.gameParam.language == "CN" ? "體能上升" : "STAMINA\nUP", pos);
                PlayerManager.get.BPUp();
                break;
        }
    }

    public void Hited(int damage = 100)
    {
        // A dead enemy ignores hits, so killed runs only once.
        if (Health <= 0)
        {
            return;
        }
        Health -= damage;
        if(Health > 0)
        {
            // Surviving non-boss enemies are stunned for damage/5 frames, and every survivor plays
            // the hit sound.
            if(type < 20)
            {
                _beHitHp = damage;
                if(type != 12)
                {
                    An.speed = 0;
                    transform.DOShakePosition(0.4f, 0.05f, 10, 90f, false, true);
                }
                
            }
            
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("zombiehited", Random.Range(0.35f, 0.45f), 1f);
            }
        } else
        {
            killed();
        }
    }

    /// <summary>
    /// Returns the value set from ZombieManager in Start.
    /// </summary>
    public int ID
    {
        get
        {
            return _id;
        }
    }
}
