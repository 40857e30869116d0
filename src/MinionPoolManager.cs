/*
 * Keeps a scene-wide registry of minion pools and of the minions alive on each side, and calls the
 * main boss's heal method when a friendly minion leaves its alive list. Each MinionPool creates
 * five inactive instances of its prefab up front. It reuses any instance whose GameObject is
 * inactive and instantiates a new one only when all are active. The pool list and both alive lists
 * are created in Awake, so AddPool and AddAliveMinion work only after that. The main boss is
 * looked up in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinionPoolManager : MonoBehaviour {

    public static MinionPoolManager singleton;

    public MinionInfoIndicator minioninfo;
    public MinionInfoIndicator minioninfo_e;
    public RectTransform minioninfoCanvas;

    public float minioninfoYOffset = 10;
    public Vector2 refResolution = new Vector2(720, 1280);

    /// <summary>
    /// Holds a reference to every pool created through AddPool.
    /// </summary>
    private List<MinionPool> poolList;

    public List<MinionBehaviour> aliveFriendlyMinion { get; set; }
    public List<MinionBehaviour> aliveUnFriendlyMinion { get; set; }

    private BossBehaviour mainBoss;

    // Use this for initialization
    void Awake() {
        singleton = this;
        poolList = new List<MinionPool>();
        aliveFriendlyMinion = new List<MinionBehaviour>();
        aliveUnFriendlyMinion = new List<MinionBehaviour>();
    }

    private void Start()
    {
        // Find boss
        BossBehaviour[] bossList = FindObjectsOfType<BossBehaviour>();
        // Takes the first BossBehaviour that reports itself as the main boss, in FindObjectsOfType
        // order; any later match is ignored.
        for(int loop=0; loop<bossList.Length; ++loop)
        {
            if(bossList[loop].GetIsMainBoss() == true)
            {
                mainBoss = bossList[loop];
                break;
            }
        }
        // A missing boss is only logged, and RemoveAliveMinion checks for null, so minion tracking
        // still works without a boss.
        if(mainBoss == null)
        {
            Debug.Log("Warning : mainBoss in MinionPoolManager.cs is null.");
        }
    }

    public MinionPool AddPool(MinionBehaviour _prefab)
    {
        // The constructor fills the pool at once, so each call instantiates the prefab five times.
        MinionPool newPool = new MinionPool(_prefab);
        poolList.Add(newPool);
        return newPool;
    }

    public void AddAliveMinion(MinionBehaviour _minion, bool _friendly)
    {
        // There is no duplicate check: adding a minion twice stores it twice, and one
        // RemoveAliveMinion call removes only one entry.
        if(_friendly == true)
        {
            aliveFriendlyMinion.Add(_minion);
        }
        else
        {
            aliveUnFriendlyMinion.Add(_minion);
        }
    }

    public void RemoveAliveMinion(MinionBehaviour _minion, bool _friendly)
    {
        if(_friendly == true)
        {
            // Because of this guard, removing a minion that is not listed does nothing, and the
            // boss heal runs only when an entry was actually removed.
            if (aliveFriendlyMinion.Contains(_minion) == true)
            {
                aliveFriendlyMinion.Remove(_minion);
                if (mainBoss != null)
                {
                    mainBoss.HealWhenEnemyMinionDead();
                }
            }
        }
        else
        {
            if(aliveUnFriendlyMinion.Contains(_minion) == true)
            {
                aliveUnFriendlyMinion.Remove(_minion);
            }
        }
    }
}

/// <summary>
/// Pool of reusable instances of one minion prefab. An instance counts as free while its GameObject
/// is inactive, so deactivating a minion returns it to the pool.
/// </summary>
[System.Serializable]
public class MinionPool
{
    public string name;
    public MinionBehaviour prefab;
    /// <summary>
    /// Number of instances Initialize creates; the constructor sets it to 5 before calling
    /// Initialize.
    /// </summary>
    public int startingPoolSize;

    private List<MinionBehaviour> pool;

    public MinionPool(MinionBehaviour _prefab)
    {
        prefab = _prefab;
        startingPoolSize = 5;
        Initialize();
    }

    public void Initialize()
    {
        // This replaces the list, so calling Initialize again drops the references to earlier
        // instances, while those objects stay in the scene.
        pool = new List<MinionBehaviour>();
        for (int loop = 0; loop < startingPoolSize; ++loop)
        {
            MinionBehaviour newObj = GameObject.Instantiate(prefab);
            // Each instance is initialized once at creation and then deactivated, which marks it
            // as free for the spawn methods.
            newObj.Initialize();
            newObj.gameObject.SetActive(false);
            pool.Add(newObj);
        }

    }

    public void SpawnMinion(Vector3 _position, Quaternion _rotation)
    {
        // A linear scan picks the first inactive instance: with five instances and the first two
        // active, index 2 is reused.
        for(int loop=0; loop<pool.Count; ++loop)
        {
            if(pool[loop].gameObject.activeInHierarchy == false)
            {
                pool[loop].Spawn(_position, _rotation);
                return;
            }
        }

        // If every Minion in the pool is active, create new
        MinionBehaviour newObj = GameObject.Instantiate(prefab);
        // When the pool grows, the new instance is spawned at once, not deactivated first, and it
        // stays in the list, so the pool only grows.
        newObj.Initialize();
        newObj.Spawn(_position, _rotation);
        pool.Add(newObj);

    }

    /// <summary>
    /// Same reuse-or-grow logic as the first overload, with the HP and attack multipliers passed on
    /// to Spawn.
    /// </summary>
    public void SpawnMinion(Vector3 _position, Quaternion _rotation, float _hpMultiplier, float _attackMultiplier)
    {
        for (int loop = 0; loop < pool.Count; ++loop)
        {
            if (pool[loop].gameObject.activeInHierarchy == false)
            {
                pool[loop].Spawn(_position, _rotation, _hpMultiplier, _attackMultiplier);
                return;
            }
        }

        // If every Minion in the pool is active, create new
        MinionBehaviour newObj = GameObject.Instantiate(prefab);
        newObj.Initialize();
        newObj.Spawn(_position, _rotation, _hpMultiplier, _attackMultiplier);
        pool.Add(newObj);
    }

    public void SpawnMinion(Vector3 _position, Quaternion _rotation, Vector3 _targetPosition)
    {
        for (int loop = 0; loop < pool.Count; ++loop)
        {
            if (pool[loop].gameObject.activeInHierarchy == false)
            {
                pool[loop].Spawn(_position, _rotation, _targetPosition);
                return;
            }
        }

        // If every Minion in the pool is active, create new
        MinionBehaviour newObj = GameObject.Instantiate(prefab);
        // The new object is moved to the spawn point before Initialize runs, whereas the first two
        // overloads leave it at the prefab's position until Spawn.
        newObj.transform.position = _position;
        newObj.Initialize();
        newObj.Spawn(_position, _rotation, _targetPosition);
        pool.Add(newObj);
    }

    /// <summary>
    /// Same as the first overload, but returns the instance used, whether reused or new, so the
    /// caller can keep a reference to it.
    /// </summary>
    public MinionBehaviour SpawnAndReturnMinion(Vector3 _position, Quaternion _rotation)
    {
        for (int loop = 0; loop < pool.Count; ++loop)
        {
            if (pool[loop].gameObject.activeInHierarchy == false)
            {
                pool[loop].Spawn(_position, _rotation);
                return pool[loop];
            }
        }

        // If every Minion in the pool is active, create new
        MinionBehaviour newObj = GameObject.Instantiate(prefab);
        newObj.Initialize();
        newObj.Spawn(_position, _rotation);
        pool.Add(newObj);
        return newObj;
    }

    public MinionBehaviour SpawnAndReturnMinion(Vector3 _position, Quaternion _rotation, Vector3 _targetPosition)
    {
        for (int loop = 0; loop < pool.Count; ++loop)
        {
            if (pool[loop].gameObject.activeInHierarchy == false)
            {
                pool[loop].Spawn(_position, _rotation, _targetPosition);
                return pool[loop];
            }
        }

        // If every Minion in the pool is active, create new
        MinionBehaviour newObj = GameObject.Instantiate(prefab, _position, _rotation) as MinionBehaviour;
        // The Instantiate call above already places and rotates the object at the spawn point
        // before Initialize runs.
        newObj.Initialize();
        newObj.Spawn(_position, _rotation, _targetPosition);
        pool.Add(newObj);
        return newObj;
    }
}
