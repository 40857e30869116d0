/*
 * Manages pools of ProjectileBehaviour copies, keyed by prefab name. A ProjectilePool builds its
 * inactive instances once and hands out the first inactive one on each spawn, appending a new
 * instance when all are busy; it can also despawn every active one at once. ProjectilePoolManager
 * is the singleton that finds a serialized pool by prefab name or adds a new one at runtime. With
 * dontDestroyOnLoad set, the first manager survives scene loads and later ones destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProjectilePool
{
    public ProjectileBehaviour prefab;
    public int startingPoolSize;

    private List<ProjectileBehaviour> pool;
    private string poolName = string.Empty;

    public ProjectilePool(ProjectileBehaviour _prefab)
    {
        // A pool made at runtime holds 5 instances from the start.
        prefab = _prefab;
        startingPoolSize = 5;
        InitializePool();
    }

    public void InitializePool()
    {
        // Made once; a later call keeps the instances already made.
        if (pool != null)
            return;
        pool = new List<ProjectileBehaviour>();
        for (int i = 0; i < startingPoolSize; i++)
        {
            ProjectileBehaviour obj = GameObject.Instantiate(prefab);
            obj.gameObject.SetActive(false);
            pool.Add(obj);
        }
    }

    /// <summary>
    /// Compares exactly against prefab.name, so callers must pass a prefab's name; Unity names
    /// instantiated copies with a "(Clone)" suffix that would not match.
    /// </summary>
    public bool CompareName(string _poolName)
    {
        poolName = prefab.name;
        return string.Equals(poolName, _poolName);
    }

    public void SpawnObject(Vector3 _position, Quaternion _rotation)
    {
        foreach (ProjectileBehaviour obj in pool)
        {
            if (!obj.isActive)
            {
                obj.Spawn(_position, _rotation);
                return;
            }
        }

        // Overflow objects join the list, so they are reused and despawned like the rest.
        ProjectileBehaviour newObject = Object.Instantiate(prefab, _position, _rotation) as ProjectileBehaviour;
        pool.Add(newObject);
        newObject.Spawn();
    }

    public void SpawnObject(Vector3 _position, Quaternion _rotation, Vector3 _target, float _maxDistance, int _damage)
    {
        foreach (ProjectileBehaviour obj in pool)
        {
            if (!obj.isActive)
            {
                obj.Spawn(_position, _rotation, _target, _maxDistance,_damage);
                return;
            }
        }

        // The new copy is placed at a fixed position on creation; Spawn then moves it to _position
        // and records that as its start.
        ProjectileBehaviour newObject = Object.Instantiate(prefab, new Vector3(-999,-999,-999), _rotation) as ProjectileBehaviour;
        pool.Add(newObject);
        newObject.Spawn(_position, _rotation, _target,_maxDistance,_damage);
    }

    public ProjectileBehaviour SpawnAndReturnObject(Vector3 _position, Quaternion _rotation)
    {
        foreach (ProjectileBehaviour obj in pool)
        {
            if (!obj.isActive)
            {
                obj.Spawn(_position, _rotation);
                return obj;
            }
        }

        ProjectileBehaviour newObject = Object.Instantiate(prefab, _position, _rotation) as ProjectileBehaviour;
        pool.Add(newObject);
        newObject.Spawn();
        return newObject;
    }

    public ProjectileBehaviour SpawnAndReturnObject(Vector3 _position, Quaternion _rotation, Vector3 _target, float _maxDistance, int _damage)
    {
        foreach (ProjectileBehaviour obj in pool)
        {
            if (!obj.isActive)
            {
                obj.Spawn(_position, _rotation,_target, _maxDistance,_damage);
                return obj;
            }
        }

        ProjectileBehaviour newObject = Object.Instantiate(prefab, new Vector3(-999, -999, -999), _rotation) as ProjectileBehaviour;
        pool.Add(newObject);
        newObject.Spawn(_position, _rotation, _target,_maxDistance,_damage);
        return newObject;
    }

    /// <summary>
    /// Each active projectile goes through DeSpawn, so each also shows its hit effect.
    /// </summary>
    public void DespawnAllObjectInPool()
    {
        foreach (ProjectileBehaviour obj in pool)
        {
            if (obj.isActive)
            {
                obj.DeSpawn();
            }
        }
    }
}
public class ProjectilePoolManager : MonoBehaviour
{
    [SerializeField]
    private bool dontDestroyOnLoad;

    [SerializeField]
    private List<ProjectilePool> poolList;

    public static ProjectilePoolManager singleton;

    private void Awake()
    {
        if (dontDestroyOnLoad)
        {
            // Returning after Destroy keeps the earlier manager as singleton; without
            // dontDestroyOnLoad, the most recent Awake simply takes over.
            if(singleton != null)
            {
                Destroy(this.gameObject);
                return;
            }
            DontDestroyOnLoad(this.gameObject);
        }
        singleton = this;
    }

    /// <summary>
    /// Matches by prefab name; the pool's instances are made on the first call only.
    /// </summary>
    public ProjectilePool GetPool(ProjectileBehaviour _prefab)
    {
        foreach(ProjectilePool pool in poolList)
        {
            if (pool.CompareName(_prefab.name))
            {
                pool.InitializePool();
                return pool;
            }
        }

        // An unknown prefab logs an error with this manager as context and returns null to the
        // caller.
        Debug.LogError($"[Pool Manager] Pool \"{_prefab.name}\" dose not exist, returning null...", this);
        return null;
    }

    public ProjectilePool AddPool(ProjectileBehaviour _prefab)
    {
        // No duplicate check is made; if the name already exists, GetPool keeps returning the
        // earlier pool since it stops at the first match.
        ProjectilePool newPool = new ProjectilePool(_prefab);
        poolList.Add(newPool);

        return newPool;
    }
}
