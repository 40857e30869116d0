/*
 * Spawn moves the pooled object to a pose and activates it, and Despawn deactivates it. With a
 * positive lifeTime, each enable starts a timer that deactivates the object after lifeTime
 * seconds. Disabling stops that timer, so a reused object counts down its full lifeTime again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    [SerializeField]
    private float lifeTime;

    private Coroutine selfDespawnRoutine;

    private void OnEnable()
    {
        if (lifeTime > 0f)
        {
            selfDespawnRoutine = StartCoroutine(IEnWaitAndDisableSelf());
        }
    }

    private void OnDisable()
    {
        if (selfDespawnRoutine != null)
        {
            StopCoroutine(selfDespawnRoutine);
        }
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        transform.position = _position;
        transform.rotation = _rotation;
        gameObject.SetActive(true);
    }

    public void Despawn()
    {
        gameObject.SetActive(false);
    }

    IEnumerator IEnWaitAndDisableSelf()
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }
}
