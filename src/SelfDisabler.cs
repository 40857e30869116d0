/*
 * Deactivates its game object lifeTime seconds after StartDisable is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SelfDisabler : MonoBehaviour {

    private Coroutine selfDisableRoutine;

    [SerializeField]
    private float lifeTime = 0.6f;

    void OnDisable()
    {
        // Cancels any pending wait when the object is deactivated, so an old countdown cannot hide
        // it after it is re-enabled.
        StopAllCoroutines();
    }

    public void StartDisable()
    {
        selfDisableRoutine = StartCoroutine(IEnWaitAndDisableSelf());
    }

    IEnumerator IEnWaitAndDisableSelf()
    {
        yield return new WaitForSeconds(lifeTime);

        gameObject.SetActive(false);
    }
}
