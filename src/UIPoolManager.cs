using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scene's interface pools by name. Every pool is filled once in Awake under uiParent,
/// the canvas whose centre is the origin of the positions callers pass, so GetPool can be called
/// as often as needed.
/// </summary>
public class UIPoolManager : MonoBehaviour
{
    [SerializeField]
    private List<UIPool> poolList;

    [SerializeField]
    private RectTransform uiParent;

    [SerializeField]
    private AudioSource audioSource;

    public static UIPoolManager singleton;

    private void Awake()
    {
        singleton = this;

        foreach (UIPool p in poolList)
        {
            p.Initialize(uiParent, audioSource);
        }
    }

    public UIPool GetPool(string _poolName)
    {
        foreach (UIPool p in poolList)
        {
            if (p.name == _poolName)
            {
                return p;
            }
        }

        Debug.LogError($"[UIPoolObject] Pool with name \"{_poolName}\" not found, returning null...");
        return null;
    }
}
