/*
 * Resolves hits for minion-fired projectiles, with isFriendly choosing the target tags: Enemy
 * minions and the Boss, or Troop minions and the Player. A hit damages one target or, with splash,
 * every target-tagged collider inside a sphere, and then despawns. The amount each minion or the
 * player returns from taking damage is dealt back to the owning minion.
 */
using UnityEngine;

public class MinionProjectileBehaviour : ProjectileBehaviour
{
    [SerializeField]
    private bool isFriendly = false;
    [SerializeField]
    private bool doSplashDamage = false;

    public MinionBehaviour owner { get; set; }

    private void OnTriggerEnter(Collider _collider)
    {
        string targetTeam = isFriendly ? "Enemy" : "Troop";
        string targetBoss = isFriendly ? "Boss" : "Player";

        if (doSplashDamage)
        {
            // Splash only triggers when the touched collider itself carries a target tag; any
            // other contact is ignored and the projectile flies on.
            if ((_collider.CompareTag(targetTeam) || _collider.CompareTag(targetBoss)))
            {
                Collider[] colliderList = Physics.OverlapSphere(transform.position, GetComponent<SphereCollider>().radius * transform.localScale.x * 2f);
                foreach (Collider coll in colliderList)
                {
                    if (coll.CompareTag(targetTeam))
                    {
                        owner.ReceiveDamage((int)coll.GetComponent<MinionBehaviour>().ReceiveDamage(false,damage));
                    }
                    else if (coll.CompareTag(targetBoss))
                    {
                        if (isFriendly)
                        {
                            // The boss takes damage through TakeDamage with no result used, so
                            // nothing is passed back to the owner here.
                            coll.GetComponent<BossBehaviour>().TakeDamage(damage);
                        }
                        else
                        {
                            owner.ReceiveDamage((int)PlayerStat.instance.ReduceHP(false,damage));
                        }
                    }
                }

                DeSpawn();
            }
        }
        else
        {
            if (_collider.CompareTag(targetTeam))
            {
                owner.ReceiveDamage((int)_collider.GetComponent<MinionBehaviour>().ReceiveDamage(false,damage));
                DeSpawn();
            }
            else if (_collider.CompareTag(targetBoss))
            {
                if (isFriendly)
                {
                    _collider.GetComponent<BossBehaviour>().TakeDamage(damage);
                }
                else
                {
                    owner.ReceiveDamage((int)PlayerStat.instance.ReduceHP(false, damage));
                }


                DeSpawn();
            }
        }
     }
   }
