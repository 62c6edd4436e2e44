/*
 * Spawns explosion effects by type id. DoExplosion instantiates the matching prefab at the given
 * position as a child of this object, and plays its sound when sound is enabled. Awake publishes
 * the instance through the static get field, which other scripts call.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    /// <summary>
    /// Type ids for DoExplosion.
    /// </summary>
    public const int ExplosionType_Smoke = 1,
        ExplosionType_CannonBall = 2,
        ExplosionType_Boom = 3,
        ExplosionType_PlayerReturn = 4;
    /// <summary>
    /// Set by the most recent Awake; it is null until an instance has woken.
    /// </summary>
    public static ExplosionManager get;

    public GameObject EX_Smoke;
    public GameObject EX_CannonBall;
    public GameObject EX_Boom;
    public GameObject EX_PlayerReturn;
    void Awake()
    {
        get = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A type id outside 1 to 4 reaches default and spawns nothing.
    /// </summary>
    public void DoExplosion(int type, Vector3 pos)
    {
        switch (type)
        {
            case ExplosionType_Smoke:
                // Because each effect is a child of this manager, it is destroyed along with the
                // manager.
                Instantiate(EX_Smoke, pos, Quaternion.identity, this.transform);
                if (GameDataManager.gameParam.isSound)
                    Singleton_Normal<AudioController>.Instance.SoundPlay("smoke", 0.5f);
                break;
            case ExplosionType_CannonBall:
                Instantiate(EX_CannonBall, pos, Quaternion.identity, this.transform);
                if (GameDataManager.gameParam.isSound)
                    Singleton_Normal<AudioController>.Instance.SoundPlay("cannonboom", 0.5f);
                break;
            case ExplosionType_Boom:
                Instantiate(EX_Boom, pos, Quaternion.identity, this.transform);
                if (GameDataManager.gameParam.isSound)
                    Singleton_Normal<AudioController>.Instance.SoundPlay("FireBoom", 0.5f);
                break;
            case ExplosionType_PlayerReturn:
                // This effect's sound plays slightly quieter, at 0.45 against 0.5 for the others.
                Instantiate(EX_PlayerReturn, pos, Quaternion.identity, this.transform);
                if (GameDataManager.gameParam.isSound)
                    Singleton_Normal<AudioController>.Instance.SoundPlay("continueeffect", 0.45f);
                break;
            default:
                break;
        }
    }
}
