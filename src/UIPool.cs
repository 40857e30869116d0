using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The interface twin of Pool: objects are created under the manager's canvas and spawned at a
/// canvas position. yPosOffset is read by callers that convert world positions (UIElementSpawner).
/// </summary>
[System.Serializable]
public class UIPool
{
    public string name;
    public UIPoolObject prefab;
    public int startingPoolSize;
    public float yPosOffset;

    private List<UIPoolObject> pool;
    private Transform parent;
    private AudioSource audioSource;

    public void Initialize(Transform _parent, AudioSource _audioSource)
    {
        parent = _parent;
        audioSource = _audioSource;

        pool = new List<UIPoolObject>();
        for (int i = 0; i < startingPoolSize; i++)
        {
            UIPoolObject obj = Object.Instantiate(prefab, parent);
            obj.Despawn();
            pool.Add(obj);
        }
    }

    /// <summary>
    /// Reuses the first inactive object, or adds a new one when all are in use.
    /// </summary>
    public UIPoolObject SpawnUIObjectAndReturn(Vector2 _anchoredPos)
    {
        foreach (UIPoolObject obj in pool)
        {
            // activeSelf rather than activeInHierarchy, so an object in use under a hidden canvas
            // is not taken again.
            if (!obj.gameObject.activeSelf)
            {
                obj.Spawn(_anchoredPos);
                return obj;
            }
        }

        UIPoolObject newObject = Object.Instantiate(prefab, parent);
        newObject.Spawn(_anchoredPos);
        pool.Add(newObject);
        return newObject;
    }

    public UIPoolObject SpawnUIObjectWithSoundAndReturn(Vector2 _anchoredPos, AudioClip _sound)
    {
        audioSource.PlayOneShot(_sound);
        return SpawnUIObjectAndReturn(_anchoredPos);
    }
}
