/*
 * Base for pooled projectiles. Spawn activates the object, creates its hit effect once, runs the
 * onSpawn handlers and, when lifeTime is positive, starts a countdown that despawns it. Only the
 * five-argument Spawn sets target, maxDistance and damage and sets startMove, which lets Update
 * move the projectile toward target until it has travelled maxDistance. DeSpawn stops movement and
 * the countdown, runs onDeSpawn, plays the hit effect at the current pose and deactivates the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileBehaviour : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Insert 0 for object that won't auto destroy")]
    private float lifeTime;
    [SerializeField]
    protected float speed;
    [SerializeField]
    private SelfDisabler hitEffectPrefabs;

    protected bool startMove;
    protected SelfDisabler hitEffect;

    private Coroutine deSpawnRoutine;
    private float deSpawnTimer;
    private Vector3 startPosition;
    public bool isActive { get { return gameObject.activeInHierarchy; } }

    public Vector3 target { get; set; }
    public float maxDistance { get; set; }
    public int damage { get; set; }

    protected delegate void OnSpawn();
    protected delegate void OnDeSpawn();

    /// <summary>
    /// Starting with an empty delegate lets onSpawn and onDeSpawn be invoked without subscribers.
    /// </summary>
    protected OnSpawn onSpawn = delegate { };
    protected OnDeSpawn onDeSpawn = delegate { };
    protected void Update()
    {
        if(!startMove)
        {
            return;
        }
        if (Vector3.Distance(transform.position, startPosition) >= maxDistance)
        {
            DeSpawn();
            return;
        }
        // MoveTowards stops at target without despawning; e.g. speed 10 at 60 fps advances about
        // 0.17 units per frame.
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }

    /// <summary>
    /// Unity calls this when no camera renders the object any more, so leaving the view despawns
    /// it.
    /// </summary>
    public void OnBecameInvisible()
    {
        if(gameObject.activeInHierarchy)
        {
            DeSpawn();
        }
    }

    public void Spawn()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        if (hitEffect == null)
        {
            hitEffect = Instantiate(hitEffectPrefabs).GetComponent<SelfDisabler>();

            hitEffect.gameObject.SetActive(false);
        }
        onSpawn();
        if (lifeTime > 0)
        {
            deSpawnTimer = lifeTime;
            deSpawnRoutine = StartCoroutine(IEnStartSelfDestroy());
        }
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        if (hitEffect == null)
        {
            hitEffect = Instantiate(hitEffectPrefabs).GetComponent<SelfDisabler>();

            hitEffect.gameObject.SetActive(false);
        }
        // Here onSpawn runs before the transform is moved, so handlers reading transform.position
        // see the previous pose; the five-argument overload moves first.
        onSpawn();
        startPosition = _position;
        transform.position = _position;
        transform.rotation = _rotation;
        if(lifeTime > 0)
        {
            deSpawnTimer = lifeTime;
            deSpawnRoutine = StartCoroutine(IEnStartSelfDestroy());
        }
    }

    public void Spawn(Vector3 _position, Quaternion _rotation, Vector3 _target,float _maxDistance,int _damage)
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        target = _target;
        startPosition = _position;
        maxDistance = _maxDistance;
        damage = _damage;

        if (hitEffect == null)
        {
            hitEffect = Instantiate(hitEffectPrefabs).GetComponent<SelfDisabler>();

            hitEffect.gameObject.SetActive(false);
        }
        transform.position = _position;
        transform.rotation = _rotation;
        onSpawn();
        if (lifeTime > 0)
        {
            deSpawnTimer = lifeTime;
            deSpawnRoutine = StartCoroutine(IEnStartSelfDestroy());
        }
        startMove = true;
    }

    public void DeSpawn()
    {
        startMove = false;
        onDeSpawn();
        if (deSpawnRoutine != null)
        {
            StopCoroutine(deSpawnRoutine);
            deSpawnRoutine = null;
        }

        // hitEffect is created by Spawn, so DeSpawn expects a Spawn call beforehand.
        hitEffect.transform.position = this.transform.position;
        hitEffect.transform.rotation = this.transform.rotation;
        hitEffect.gameObject.SetActive(true);
        hitEffect.StartDisable();
        gameObject.SetActive(false);
    }

    public void RefreshLifeTime()
    {
        deSpawnTimer = lifeTime;
    }

    /// <summary>
    /// The countdown reads deSpawnTimer each frame, so with lifeTime 3 and 1 second gone,
    /// ExtendLifeTime(2) leaves 4 seconds.
    /// </summary>
    public void ExtendLifeTime(float _extendedTime)
    {
        deSpawnTimer += _extendedTime;
    }

    private IEnumerator IEnStartSelfDestroy()
    {
        while(deSpawnTimer > 0f)
        {
            // Counts in scaled time, so a time scale of zero halts the countdown.
            deSpawnTimer -= Time.deltaTime;
            yield return null;
        }
        DeSpawn();
    }
}
