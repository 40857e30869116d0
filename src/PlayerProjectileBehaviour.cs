/*
 * Steers a player-fired projectile toward a target minion, or toward a fixed point when there is
 * none, speeding up every frame. If the minion dies in flight, the projectile heads for a random
 * boss position from MinionSpawner instead. A hit on the minion reduces player health by that
 * minion's touch damage, while a hit on the boss only shows its block effect. The onSpawn and
 * onDeSpawn handlers reset the speed and clear the target, so a reused projectile starts fresh.
 */
using UnityEngine;

public class PlayerProjectileBehaviour : ProjectileBehaviour
{
    [SerializeField]
    private float acceleration = 0.1f;
    [SerializeField] 
    private float turningTorge = 60f;

    private float actualSpeed;

    public MinionBehaviour targetBehaviour { get; set; }
    private void Start()
    {
        actualSpeed = speed;
        onSpawn += OnProjectileSpawn;
        onDeSpawn += OnProjectileDespawn;
    }

    void Update()
    {
        if (!startMove)
        {
            return;
        }
        Vector3 targetDir = Vector3.zero;
        if (targetBehaviour != null)
        {
            targetDir = (targetBehaviour.transform.position - transform.position).normalized;
        }
        else
        {
            targetDir = (target - transform.position).normalized;
        }

        Quaternion newRot = Quaternion.LookRotation(targetDir);
        // With turningTorge 60 the Slerp factor is 60 × deltaTime: at 60 fps it is 1 and the
        // heading snaps fully, while at 120 fps it is 0.5 and turns halfway.
        transform.rotation = Quaternion.Slerp(transform.rotation, newRot, turningTorge * Time.deltaTime);

        Vector3 targetPos = targetBehaviour == null ? target : targetBehaviour.transform.position;

        if (Vector3.Distance(targetPos,transform.position) <= 3f)
        {
            transform.rotation = Quaternion.LookRotation(targetDir);
        }
        transform.position += transform.forward * actualSpeed * Time.deltaTime;
        actualSpeed += acceleration * Time.deltaTime;

        if (targetBehaviour != null && !targetBehaviour.alive)
        {
            target = MinionSpawner.singleton.GetRandomBossPos();
            targetBehaviour = null;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if(targetBehaviour != null)
        {
            if (collider == targetBehaviour.GetComponent<Collider>())
            {
                PlayerStat.instance.ReduceHP((int)collider.GetComponent<MinionBehaviour>().ReceiveTouchDamage());
                DeSpawn();
            }
        }
        else if (collider.CompareTag("Boss"))
        {
            collider.GetComponent<BossBehaviour>().ShowBlock();
            DeSpawn();
        }
    }

    private void OnProjectileSpawn()
    {
        actualSpeed = speed;
    }

    private void OnProjectileDespawn()
    {
        targetBehaviour = null;
    }
}
