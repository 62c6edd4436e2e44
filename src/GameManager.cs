/*
 * Runs one round of play: it resets the player, input and music, turns screen taps into bullets
 * fired from the player toward the tap, and handles a hit by freezing time, playing a claw effect,
 * then offering a continue or ending the game. Other scripts reach the single instance through the
 * static field set in Awake. Pausing and resuming switch Time.timeScale, the camera blur, the
 * joystick and the gaming flag together. Tweens started after a hit use unscaled time so they
 * still run while time is frozen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so other scripts should read it only after this object's Awake has run.
    /// </summary>
    public static GameManager get;
    public GameObject BuletPerf;
    public GameObject Claw;
    public GameObject ST;
    public GameObject TIP;
    public GameObject Joy;

    public float CannonSpeed = 2.5f;
    public float BuletSpeed = 8f;

    private bool _isGaming = false;
    private bool _canShoot = false;
    private int _buletCount = 3;
    private int _curFlyBulet = 0;
    private int _buletMax = 5;
    private bool _isDead = false;
    private int _life = 2;
    private Vector2 _visibleSize = Vector2.zero;
    private Rect _visibleRect;
    private int _shootCount = 0;
    /// <summary>
    /// Both _shootTime and _liveTime count frames, not seconds. _shootTime starts at 6 and goes
    /// back to 0 on each shot.
    /// </summary>
    private int _shootTime = 6;
    private float _shootDegree = 0;
    private Vector2 _shootPos = new Vector2();
    private float _liveTime = 0;

    /// <summary>
    /// The Claw's CircleFade effect. Its _Offset is set to -0.2 at start and on continue, set to
    /// -0.1 on a hit, and tweened up to 1 after a zombie hit.
    /// </summary>
    private _2dxFX_CircleFade BoolClaw;

    void Awake() {
        Application.targetFrameRate = 60;
        get = this;
        // Loads saved data before Start calls GameStart, which reads the isFirst and isMusic
        // flags.
        GameDataManager.Instance.loadData();
    }

    void Start() {
        BoolClaw = Claw.GetComponent<_2dxFX_CircleFade>();
        // 0.2 is the blur during play. gamePause raises it to 1 and gameRusme sets it back to 0.2.
        Camera.main.GetComponent<Colorful.GaussianBlur>().Amount = 0.2f;

        UIManager.Instance.pushPanel(UIPanelType.MainPanel);
        GameStart();
    }

    void Update() {
        // Update still runs when timeScale is 0, so this flag is what stops the frame counters
        // while paused.
        if (!GameManager.get.isGaming) return;
        _shootTime = _shootTime + 1;
        _liveTime = _liveTime + 1;
    }

    void OnDestroy() {
        Time.timeScale = 1;
    }

    //===========Prop==============
    public bool isGaming {
        get { return _isGaming; }
        set { _isGaming = value; }
    }

    public bool isDead {
        get { return _isDead; }
    }

    public bool canShoot {
        get { return _canShoot; }
        set { _canShoot = value; }
    }

    public int buletCount {
        get { return _buletCount; }
        set { _buletCount = value; }
    }

    public int shootCount {
        get { return _shootCount; }
    }

    public int buletMax {
        get { return _buletMax; }
    }

    public int LIFE {
        get { return _life; }
        set { _life = value; }
    }

    public int ShootTime {
        get { return _shootTime; }
    }

    public float ShootDegree {
        get { return _shootDegree; }
    }

    public Vector2 ShootPos {
        get { return _shootPos; }
    }

    public float LiveTime {
        get { return _liveTime; }
    }

    public Vector2 visibleSize {
        set {
            _visibleSize = value;
            // Builds a rectangle centred on the origin with half-extents equal to value. For
            // example, (3,5) gives x from -3 to 3 and a height of 10. The walls are then rebuilt
            // from the new size.
            _visibleRect = new Rect(-value.x, -value.y, value.x * 2, value.y * 2);
            Walls.get.initWalls();
        }
        get { return _visibleSize; }
    }

    //===========Function==============
    public void GameStart() {
        _isDead = false;
        _canShoot = false;
        BoolClaw._Offset = -0.2f;
        _buletCount = 3;
        _curFlyBulet = 0;
        _life = 2;
        _liveTime = 0;
        _shootCount = 0;
        // The tip object stays only on a first play, and the first shot removes it.
        if (!GameDataManager.gameParam.isFirst) {
            Destroy(TIP);
            TIP = null;
        }
        Joy.GetComponent<ETCJoystick>().joystickType = ETCJoystick.JoystickType.Dynamic;

        Joy.SetActive(true);

        if (GameDataManager.gameParam.isMusic) {
            AudioController.Instance.SoundPlay("gamestart", 0.85f, 1, 0);
            // Random.Range with ints leaves out the top value, so one of gamebg1 to gamebg3 is
            // picked. With music off the same track still starts, but with 0, 0 arguments.
            AudioController.Instance.BGMPlay("gamebg" + Random.Range(1, 4), 1, 8.5f);
        }
        else
            AudioController.Instance.BGMPlay("gamebg" + Random.Range(1, 4), 0, 0);

        BuletManager.get.initBuletIcon(true);
        PlayerManager.get.InvincibleOff();
        // Set last, so the frame counters only start after every reset above is done.
        GameManager.get.isGaming = true;
    }

    public void beginRun() {
        PlayerManager.get.PlayerRunTo(MapManager.get.NextWayPoint());
    }

    public void shoot(Vector2 _pPos) {
        if (TIP != null) {
            Destroy(TIP);
            TIP = null;
        }
        // Whether a shot is allowed depends on BuletManager's curBulet, not on _buletCount.
        if (BuletManager.get.curBulet > 0) {
            if (GameDataManager.gameParam.isSound) {
                AudioController.Instance.SoundPlay("shoot" + Random.Range(1, 4), Random.Range(0.15f, 0.2f), 1, 0);
            }
            _shootCount = _shootCount + 1;
            // _pPos arrives in screen coordinates and is turned into world coordinates before it
            // is used.
            _pPos = Camera.main.ScreenToWorldPoint(_pPos);
            Instantiate(ST, new Vector3(_pPos.x, _pPos.y, GetShort(_pPos.y) - 0.5f), Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)));
            Vector2 _sp = new Vector2(PlayerManager.get.PlayerPos.x, PlayerManager.get.PlayerPos.y);
            Vector2 _ep = new Vector2(_pPos.x, _pPos.y);
            // The bullet starts at the player's position, aimed at the angle from the player to
            // the tapped point.
            AddBulet(_sp, MUtilsox.Instance.GetDegree2D(_sp, _ep));
        }
        else {
            if (GameDataManager.gameParam.isSound && !AudioController.Instance.isSoundPlaying("nobulet2"))
                AudioController.Instance.SoundPlay("nobulet2", Random.Range(0.85f, 1.1f), 1, 0);
        }
    }

    public void buletRemoved() {
        _curFlyBulet = _curFlyBulet - 1;
        // Clamped so that removals after gameContinue has reset the count to 0 never make it
        // negative.
        if (_curFlyBulet <= 0) {
            _curFlyBulet = 0;
        }
    }

    public float GetShort(float y) {
        // Maps y to a small z depth. y=5 gives 0, y=15 gives 0.01 and y=-5 gives -0.01.
        return (y - 5) / 1000f;
    }

    public bool isBeSeen(Vector2 P, bool isBoss) {
        bool _in = false;
        // Only the rectangle's y follows the camera, and its x range stays fixed.
        _visibleRect.y = Camera.main.transform.position.y - _visibleSize.y;
        if (!isBoss) {
            // For non-boss objects the point is pulled toward the centre, so it counts as seen up
            // to 1.8 units past the top or bottom edge and 0.8 past the sides. For example, with
            // size (3,5) and the camera at y=10, a point at y=16 becomes 14.2 and is inside.
            P.y += P.y >= _visibleRect.center.y ? -1.8f : 1.8f;
            P.x += P.x >= _visibleRect.center.x ? -0.8f : 0.8f;
        }
        _in = _visibleRect.Contains(P);
        if (!_in && !isBoss) {
            // A non-boss point within 1 unit of the camera's y counts as seen at any x.
            if (Mathf.Abs(P.y - Camera.main.transform.position.y) < 1f)
                _in = true;
        }
        return _in;
    }

    //====================
    public void Hited(bool isZombieHit = true) {
        _life = _life - 1;
        PlayerManager.get.InvincibleOn();
        _isDead = true;
        _canShoot = false;
        gamePause();
        float Size = Random.Range(0.47f, 0.52f);
        Claw.transform.localScale = new Vector3(Size, Size);
        Claw.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(50f, 111f));
        BoolClaw._Offset = -0.1f;
        // SetUpdate(true) lets the shake run even though gamePause has just set timeScale to 0.
        Camera.main.DOShakePosition(0.15f, new Vector3(0, 0.35f), 2, 90, true).SetUpdate(true);
        if (isZombieHit) {
            // Starting from 2 lives, the first hit leaves 1 and shows the continue panel, and the
            // second leaves 0 and ends the game.
            DOTween.To(() => BoolClaw._Offset, x => BoolClaw._Offset = x, 1f, 0.26f).SetUpdate(true).OnComplete(() => {
                if (_life > 0)
                    showContinue();
                else
                    gameOver();
            });
        }
        else {
            if (_life > 0)
                showContinue();
            else
                gameOver();
        }
    }

    public void gamePause() {
        Camera.main.GetComponent<Colorful.GaussianBlur>().Amount = 1f;
        Time.timeScale = 0f;
        _isGaming = false;
        Joy.SetActive(false);
    }

    public void gameRusme() {
        Camera.main.GetComponent<Colorful.GaussianBlur>().Amount = 0.2f;
        Time.timeScale = 1f;
        _isGaming = true;
        Joy.SetActive(true);
    }

    public void gameOver() {
        MUtilsox.Instance.KillAllDoBeforeTime();
        HealthbarRoot.get.removeAllBar();
        showOver();
    }

    public void gameRestart() {
        UIManager.Instance.ClearAllPanel();
        // Reloading the active scene rebuilds every object, so the Awake and Start setup runs
        // again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);//重新载入游戏场景  
    }

    public void gameContinue() {
        // _life is not restored here, so the lost life stays lost after continuing.
        _isDead = false;
        _curFlyBulet = 0;
        BoolClaw._Offset = -0.2f;
        gameRusme();
        BuletManager.get.initBuletIcon(false);
        ExplosionManager.get.DoExplosion(ExplosionManager.ExplosionType_PlayerReturn, PlayerManager.get.PlayerPos);
    }

    //==================
    public void showContinue() {
        MUtilsox.Instance.KillAllDoBeforeTime();
        HealthbarRoot.get.removeAllBar();
        UIManager.Instance.pushPanel(UIPanelType.UniversalPanel);
        (UIManager.Instance.getCurPanel() as UniversalPanel).ShowPanel("ContinuePanel", true);
    }

    public void showOver() {
        // If the universal panel is already on top, for example showing ContinuePanel, it switches
        // to OverPanel instead of pushing a second panel.
        if (UIManager.Instance.getCurPanel().type != UIPanelType.UniversalPanel) {
            UIManager.Instance.pushPanel(UIPanelType.UniversalPanel);
            (UIManager.Instance.getCurPanel() as UniversalPanel).ShowPanel("OverPanel", true);
        }
        else {
            (UIManager.Instance.getCurPanel() as UniversalPanel).ShowPanel("OverPanel", false);
        }
    }
    //=====================
    void AddBulet(Vector2 FDir, float Degree) {
        // Records when, where and at what angle the last shot was fired, for the ShootTime,
        // ShootPos and ShootDegree readers. FDir is the start position, not a direction.
        _shootTime = 0;
        _shootDegree = Degree;
        _shootPos = FDir;
        GameObject bulet = Instantiate(BuletPerf, new Vector3(FDir.x, FDir.y, -2), Quaternion.identity);
        Vector2 FVelocity;
        // Degree is turned into a velocity of length BuletSpeed. For example, 90 degrees gives (0,
        // 8).
        FVelocity.x = Mathf.Cos(Mathf.Deg2Rad * Degree) * BuletSpeed;
        FVelocity.y = Mathf.Sin(Mathf.Deg2Rad * Degree) * BuletSpeed;

        bulet.GetComponent<Rigidbody2D>().velocity = FVelocity;
        bulet.GetComponent<Bulet>().setID(BuletManager.get.BuletShoot());
        _curFlyBulet++;
    }
}
