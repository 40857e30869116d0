/*
 * Exposes one static instance that spawns pooled particle objects at a given position and
 * rotation, using a pool looked up by its serialized name.
 */
using UnityEngine;

public class MinionDieParticleSpawner : MonoBehaviour {

    [SerializeField] private string poolName;
    private Pool particlePool;

    public static MinionDieParticleSpawner singleton;

    // Use this for initialization
    void Awake() {
        singleton = this;
    }

    private void Start() {
        // The pool is fetched in Start, not Awake, so the pool manager's own Awake has run;
        // calling Spawn before Start would find no pool.
        particlePool = PoolManager.singleton.GetPool(poolName);
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        particlePool.SpawnObject(_position, _rotation);
    }
}
