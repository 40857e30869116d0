/*
 * Keeps named pools of PoolObject instances for the scene. A Pool pre-creates startingPoolSize
 * inactive copies of its prefab and hands out the first inactive one on each spawn, creating and
 * keeping a new copy when all are in use. PoolManager finds a pool by name and initializes it
 * before returning it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pool
{
    public string name;
    public PoolObject prefab;
    public int startingPoolSize;

    private List<PoolObject> pool;

    public void Initialize()
    {
        pool = new List<PoolObject>();
        for(int i = 0; i < startingPoolSize; i++)
        {
            PoolObject obj = GameObject.Instantiate(prefab);
            obj.Despawn();
            pool.Add(obj);
        }
    }

    public void SpawnObject(Vector3 _position,Quaternion _rotation)
    {
        // Reuse follows list order, so the earliest inactive instance is taken; an overflow copy
        // is instantiated straight at the requested pose.
        foreach(PoolObject obj in pool)
        {
            if(!obj.gameObject.activeInHierarchy)
            {
                obj.Spawn(_position, _rotation);
                return;
            }
        }

        PoolObject newObject = Object.Instantiate(prefab, _position, _rotation) as PoolObject;
        pool.Add(newObject);
    }

    public PoolObject SpawnObjectAndReturn(Vector3 _position, Quaternion _rotation)
    {
        foreach (PoolObject obj in pool)
        {
            if (!obj.gameObject.activeInHierarchy)
            {
                obj.Spawn(_position, _rotation);
                return obj;
            }
        }

        PoolObject newObject = Object.Instantiate(prefab, _position, _rotation) as PoolObject;
        pool.Add(newObject);
        return newObject;
    }
}
public class PoolManager : MonoBehaviour
{
    [SerializeField]
    private List<Pool> poolList;

    public static PoolManager singleton;

    private void Awake()
    {
        singleton = this;
    }

    public Pool GetPool(string _poolName)
    {
        foreach(Pool p in poolList)
        {
            if (p.name == _poolName)
            {
                // Each successful lookup runs Initialize, which starts a new list of
                // startingPoolSize instances. An unknown name logs an error and returns null.
                p.Initialize();
                return p;
            }
        }

        Debug.LogError($"[UIPoolObject] Pool with name \"{_poolName}\" not found, returning null...");
        return null;
    }
}
