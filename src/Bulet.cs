/*
 * Drives two kinds of projectile, chosen by type. Type 1 is a player bullet whose trail colour
 * follows the current damage; it hurts each zombie once per bounce and is handed back to
 * BuletManager when its bounces run out. Type 2 is a cannonball aimed at the player; it flashes on
 * a fuse and explodes when the fuse ends, when its bounces run out or when it touches the player.
 * BuletLife counts bounces, and OnCollisionExit2D decrements it, restores speed to _speedLimit and
 * clears _hitedID. Each frame z is recomputed from y through GetShort.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Bulet : MonoBehaviour
{
    public int type = 1;
    public GameObject SP;
    public GameObject FIRE;
    public ParticleSystem Blood_Green;
    public bool autoShoot;
    /// <summary>
    /// Bounces left; at 1 the bullet's hit flare is drawn at 1.5 scale, and at 0 the projectile
    /// ends.
    /// </summary>
    public int BuletLife = 7;
    public TrailRenderer TR;
    /// <summary>
    /// Trail gradients: index 1 for damage 125, index 2 for damage 150, and index 0 for any other
    /// value.
    /// </summary>
    public Gradient[] CG;

    Vector3 EulerAngler=Vector3.zero;
    float _speedLimit;
    Vector3 _zin = Vector3.zero;
    /// <summary>
    /// IDs of zombies already damaged since the last counted bounce, so one zombie takes at most
    /// one hit per leg of the flight.
    /// </summary>
    List<int> _hitedID = new List<int>();
    /// <summary>
    /// Handle given by setID and passed back to BuletManager on each bounce and on return; it stays
    /// -1 until set.
    /// </summary>
    int _id = -1;
    /// <summary>
    /// The current fuse tween; it is replaced when the slow colour rise hands over to the blink
    /// loop, so OnDestroy kills whichever stage is running.
    /// </summary>
    Tween _fuse;
    // Start is called before the first frame update
    void Start()
    {
        if (type == 1)
        {
            _speedLimit = GameManager.get.BuletSpeed;
            if (BuletManager.get.BuletDamag == 125)
            {
                TR.colorGradient = CG[1];
            }
            else if (BuletManager.get.BuletDamag == 150)
            {
                TR.colorGradient = CG[2];
            }
            else
            {
                TR.colorGradient = CG[0];
            }
        }
        if (type == 2)
        {
            _speedLimit = GameManager.get.CannonSpeed;
            // The fuse raises the red channel to 0.8 over 7 s, then yoyos it toward 0.25 for 7
            // loops of 0.25 s, about 1.75 s, before Boom runs.
            _fuse = DOTween.To(() => SP.GetComponent<_2dxFX_ColorRGB>()._ColorR, x => SP.GetComponent<_2dxFX_ColorRGB>()._ColorR = x, 0.8f, 7).SetEase(Ease.InExpo).
            OnComplete(delegate{
                _fuse = DOTween.To(() => SP.GetComponent<_2dxFX_ColorRGB>()._ColorR, x => SP.GetComponent<_2dxFX_ColorRGB>()._ColorR = x, 0.25f, 0.25f).SetEase(Ease.InSine).
                SetLoops(7,LoopType.Yoyo).OnComplete(Boom);
            });
            // Aims at the player's position at launch; for example, a 90 degree angle gives a
            // velocity of roughly (0, CannonSpeed).
            float _degree = MUtilsox.Instance.GetDegree2D(this.transform.position, PlayerManager.get.PlayerPos);
            gameObject.GetComponent<Rigidbody2D>().velocity
                = new Vector2(Mathf.Cos(Mathf.Deg2Rad*_degree) * GameManager.get.CannonSpeed, Mathf.Sin(Mathf.Deg2Rad * _degree) * GameManager.get.CannonSpeed);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Once the game reports death, each projectile removes itself on its next frame.
        if (GameManager.get.isDead)
        {
            Destroy(gameObject); return;
        }
        _zin = gameObject.transform.position;
        // Depth is derived from height: z becomes GetShort(y) minus 1.01.
        _zin.z = GameManager.get.GetShort(_zin.y) - 1.01f;
        gameObject.transform.position = _zin;
        if (type == 1)
        {
            // The sprite turns to follow the velocity; a bullet moving right, at 0 degrees, gets a
            // z rotation of -90.
            EulerAngler.z = MUtilsox.Instance.GetDegree2D(Vector2.zero, GetComponent<Rigidbody2D>().velocity) - 90;
            SP.transform.localEulerAngles = EulerAngler;
        }
    }
    private void FixedUpdate()
    {

    }
    // A cannonball gone before its fuse ends takes its fuse tween with it.
    void OnDestroy()
    {
        if (_fuse != null) _fuse.Kill();
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (type == 1)
        {
            if (coll.gameObject.tag == "ZombieTrigger")
            {
                // The Zombie script sits two levels above the trigger collider.
                Zombie _z = coll.transform.parent.parent.gameObject.GetComponent<Zombie>();
                // List.Find returns 0 when no element matches, so this branch runs for a zombie
                // whose ID is not yet in _hitedID.
                if (_hitedID.Find(x => x.Equals(_z.ID)) == 0)
                {
                    _hitedID.Add(_z.ID);
                    _z.Hited(BuletManager.get.BuletDamag);
                    GameObject _buletFire = Instantiate(FIRE, new Vector3(transform.position.x, transform.position.y,
                        coll.transform.parent.parent.transform.position.z - 0.5f), Quaternion.Euler(0, 0, Random.Range(0f, 360f)));
                    _buletFire.GetComponent<Animator>().SetTrigger("Fire1");
                    MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.15f, (_count, _max) =>
                    {
                        Destroy(_buletFire);
                    });
                    // Sets the blood spray side: if the sprite's z angle plus 180, taken mod 360,
                    // exceeds 180, the spray is turned -145 degrees, plus up to 25 degrees either
                    // way. For example, an angle of 10 gives 190, which selects -145.
                    float _zr = (Mathf.Abs(SP.transform.rotation.eulerAngles.z + 180) % 360 > 180 ? -145f : 0f) + UnityEngine.Random.Range(-25f, 25f);
                    Instantiate(Blood_Green, new Vector3(transform.position.x, transform.position.y, coll.transform.parent.parent.transform.position.z - 1.5f), Quaternion.Euler(-45f, 0, _zr));
                }
            }
        }
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        // The impact sound plays on every collision, even one that costs no bounce.
        if (GameDataManager.gameParam.isSound)
        {
            if (type == 1) Singleton_Normal<AudioController>.Instance.SoundPlay("rej", Random.Range(0.15f, 0.25f), Random.Range(0.5f, 1.5f));
            if (type == 2) Singleton_Normal<AudioController>.Instance.SoundPlay("cannonrej", Random.Range(0.25f,0.35f), Random.Range(0.5f, 1.5f));
        }
        if (coll.gameObject.tag == "Wall" || coll.gameObject.tag == "Obstacle" || coll.gameObject.tag == "Boom"
            || coll.gameObject.tag == "Zombie" || coll.gameObject.tag == "Bulet_Zombie" || coll.gameObject.tag == "Player")
        {
            // A projectile with no bounces left makes no flare or splash and detonates no Boom
            // object.
            if (BuletLife > 0)
            {
                if (coll.contacts.Length > 0)
                {
                    if (type == 1)
                    {
                        // Places the flare at the first contact point, with z 5 below the GetShort
                        // depth for that y, and removes it after 0.5 s.
                        GameObject _buletFire = Instantiate(FIRE, new Vector3(coll.contacts[0].point.x, coll.contacts[0].point.y, GameManager.get.GetShort(coll.contacts[0].point.y) - 5f), Quaternion.Euler(0, 0, Random.Range(0f, 360f)));
                        if (BuletLife == 1)
                        {
                            _buletFire.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                        }
                        _buletFire.GetComponent<Animator>().SetTrigger("Fire1");
                        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.5f, (_count, _max) =>
                        {
                            Destroy(_buletFire);
                        });
                    }
                    if (type == 2)
                    {
                        // A cannonball leaves a splash at the contact point and explodes outright
                        // on touching the player.
                        Instantiate(Blood_Green, new Vector3(coll.contacts[0].point.x, coll.contacts[0].point.y, GameManager.get.GetShort(coll.contacts[0].point.y) - 5f), Quaternion.identity);
                        if (coll.gameObject.tag == "Player")
                        {
                            Boom();
                        }
                    }
                }
                if (coll.gameObject.tag == "Boom")
                {
                    ExplosionManager.get.DoExplosion(ExplosionManager.ExplosionType_Boom, coll.gameObject.transform.position);
                    Destroy(coll.gameObject);
                }
            }
        }
    }
    void OnCollisionExit2D(Collision2D coll)
    {
        // On leaving any collider, the speed is reset to _speedLimit and the direction is kept.
        SpeedLimit();
        // Only walls, obstacles, zombie bullets and Boom objects cost a bounce; leaving a zombie
        // or the player does not.
        if (coll.gameObject.tag == "Wall" || coll.gameObject.tag == "Obstacle" || coll.gameObject.tag == "Bulet_Zombie" || coll.gameObject.tag == "Boom")
        {
            if (BuletLife > 0)
            {
                BuletLife--;
                _hitedID.Clear();
                if (type == 1)
                {
                    // On its last bounce a bullet is returned through DestroyObject; otherwise
                    // BuletManager is told which bullet bounced.
                    if (BuletLife <= 0) DestroyObject();
                    else BuletManager.get.BuletHit(_id);
                }
                    
                if (type == 2)
                    if (BuletLife <= 0)
                        Boom();
            }
        }
        else if (coll.gameObject.tag == "Bulet")
        {
            // This bullet turns to smoke when it parts from another bullet.
            Smoke();
        }
    }
    private void Boom()
    {
        ExplosionManager.get.DoExplosion(ExplosionManager.ExplosionType_CannonBall, transform.position);
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Destroy(gameObject);
    }
    /// <summary>
    /// Rebuilds the velocity at _speedLimit along its current angle; for example, (3, 4) with a
    /// limit of 10 becomes about (6, 8).
    /// </summary>
    private void SpeedLimit()
    {
        Vector2 v = GetComponent<Rigidbody2D>().velocity;
        float degree = MUtilsox.Instance.GetDegree2D(Vector2.zero, v);
        v.x = Mathf.Cos(Mathf.Deg2Rad * degree) * _speedLimit;
        v.y = Mathf.Sin(Mathf.Deg2Rad * degree) * _speedLimit;
        GetComponent<Rigidbody2D>().velocity = v;
    }
    /// <summary>
    /// Only player bullets are returned to BuletManager and reported to GameManager; a cannonball
    /// simply disappears.
    /// </summary>
    private void DestroyObject()
    {
        if (type == 1)
        {
            _hitedID.Clear();
            BuletManager.get.BuletBack(_id);
            GameManager.get.buletRemoved();
        }
        Destroy(gameObject);
    }
    public void Smoke()//bulet 交會
    {
        ExplosionManager.get.DoExplosion(ExplosionManager.ExplosionType_Smoke, transform.position);
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Destroy(gameObject);
    }
    /// <summary>
    /// Stores the handle used in BuletHit and BuletBack.
    /// </summary>
    public void setID(int id)
    {
        _id = id;
    }

}
