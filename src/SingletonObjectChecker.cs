/*
 * Keeps the first copy of this object alive across scene loads and destroys any later copy, such
 * as one created when a scene is reloaded.
 */
using UnityEngine;

public class SingletonObjectChecker : MonoBehaviour {
    private static SingletonObjectChecker instance;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }
}
