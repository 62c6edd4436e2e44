/*
 * Applies a trigger area's effect according to its type. Types 1 and 4 damage zombies, blow up
 * Boom objects and turn zombie bullets to smoke, and type 2 reports a hit to GameManager when the
 * player enters.
 */
using UnityEngine;

public class BoomTrigger : MonoBehaviour
{
    public int type = 1;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (type == 1 || type == 4)
        {
            if (coll.gameObject.tag == "Zombie")
            {
                // Type 4 deals 9999 damage and type 1 deals 300.
                coll.gameObject.GetComponent<Zombie>().Hited(type == 4 ? 9999 : 300);
            }
            if (coll.gameObject.tag == "Boom")
            {
                ExplosionManager.get.DoExplosion(ExplosionManager.ExplosionType_Boom, coll.gameObject.transform.position);
                // The explosion is spawned at the Boom object's position before that object is
                // removed.
                Destroy(coll.gameObject);
            }
            if (coll.gameObject.tag == "Bulet_Zombie")
            {
                coll.gameObject.GetComponent<Bulet>().Smoke();
            }
        }
        if (type == 2)
        {
            if (coll.gameObject.tag == "Player")
            {
                GameManager.get.Hited(false);
            }
        }
    }

    public void KillTrigger()
    {
        // Destroys the whole GameObject, not just this component.
        Destroy(gameObject);
    }

    public void SendMessage_InvincibleOff()
    {
        // Lets this object pass the call on to the player's manager.
        PlayerManager.get.InvincibleOff();
    }
}
