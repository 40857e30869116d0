/*
 * Flies a boss-fired projectile using the base ProjectileBehaviour movement. It despawns once its
 * target minion dies or once it is maxRange from startingPos, which the onSpawn handler records.
 * On touching the target's collider it damages that minion, or every Troop in a splash sphere, and
 * each amount the minions return goes to the owning boss's TakeDamage.
 */
using UnityEngine;

public class BossProjectileBehaviour : ProjectileBehaviour
{
    [SerializeField]
    private bool doSplashDamage = false;

	[SerializeField]
	private float maxRange = 12;
	private Vector3 startingPos = Vector3.zero;

    public BossBehaviour owner { get; set; }
    public MinionBehaviour targetBehaviour { get; set; }
    private void Awake()
	{
        onSpawn += OnProjectileSpawn;
	}

    private void Update()
    {
        base.Update();
        if(!targetBehaviour.alive)
        {
            DeSpawn();
        }
		if (Vector3.Distance(transform.position, startingPos) >= maxRange)
		{
			DeSpawn();
		}
	}

    private void OnTriggerEnter(Collider collider)
    {
        if (collider == targetBehaviour.GetComponent<Collider>())
        {
            if (doSplashDamage)
            {
                // Splash radius is the sphere collider radius times the x scale times two, e.g.
                // radius 0.5 at scale 2 gives 2 units.
                Collider[] colliderList = Physics.OverlapSphere(transform.position, GetComponent<SphereCollider>().radius * transform.localScale.x * 2f);
                foreach (Collider coll in colliderList)
                {
                    if (coll.CompareTag("Troop"))
                    {
                        owner.TakeDamage((int)coll.GetComponent<MinionBehaviour>().ReceiveDamage(false,damage));
                    }
                }
            }
            else
            {
                owner.TakeDamage(((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(false,damage)));
            }
            DeSpawn();
        }
    }

	private void OnProjectileSpawn()
	{
		startingPos = transform.position;
	}
}
