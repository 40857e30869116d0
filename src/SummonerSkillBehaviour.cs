/*
 * Drives one pooled skill effect object: Spawn places and activates it, optionally with a lifetime
 * after which it despawns itself, and Update moves it forward at moveSpeed while isMoving is set.
 * Despawn either hides it at once or, told whether a boss was hit, plays the matching despawn
 * particles, stops the projectile ones and hides it a second later. OnDisable stops a pending
 * self-destroy, fires the remove event and unparents the object, so every deactivation removes the
 * skill effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SummonerSkillBehaviour : MonoBehaviour
{
    public SummonerSkill skill {get;set;}
    public GameObject targetObject;
    public Vector3 targetPosition{get;set;}
    public bool skillCasted {get;set;}
    public bool isMoving {get;set;}
    public float moveSpeed;
    public ParticleSystem[] projectileParticles;
    public ParticleSystem[] hitMinionDespawnParticles;
    public ParticleSystem[] hitBossDespawnParticles;
    public ParticleSystem[] allDespawnParticles;
    [SerializeField] private UnityEvent SkillEffectApply;
    [SerializeField] private UnityEvent SkillEffectRemove;

    Coroutine selfDestroyRoutine;

    void OnDisable()
    {
        if(selfDestroyRoutine != null)
            StopCoroutine(selfDestroyRoutine);
        RemoveSkillEffect();
        this.transform.parent = null;
    }

    void Update()
    {
        if(isMoving)
        this.transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }

    public void Spawn(Vector3 _position, Quaternion _rotation){
        this.transform.position = _position;
        this.transform.rotation = _rotation;
        this.gameObject.SetActive(true);
    }

    public void Spawn(Vector3 _position, Quaternion _rotation, float _lifeTime){
        this.transform.position = _position;
        this.transform.rotation = _rotation;
        this.gameObject.SetActive(true);
        selfDestroyRoutine = StartCoroutine(IEnSelfDestroy(_lifeTime));
    }

    public void LookAtTargetPosition(){
        // The target's height is replaced by the object's own, so it only turns around the
        // vertical axis.
        this.transform.LookAt(new Vector3(targetPosition.x, this.transform.position.y, targetPosition.z));

    }

    public void Despawn(){
        this.transform.parent = null;
        targetObject = null;
        this.gameObject.SetActive(false);
        
    }

    public void Despawn(bool _skillHitBoss){
        this.transform.parent = null;
       targetObject = null;
       for(int i = 0; i < allDespawnParticles.Length; i++){
        allDespawnParticles[i].Play();
       }

       for(int i = 0; i < projectileParticles.Length ; i++){
        projectileParticles[i].Stop();
       }


       
        if(_skillHitBoss){
            for(int i = 0; i < hitBossDespawnParticles.Length; i++){
                hitBossDespawnParticles[i].Play();
            }
        }
        else{
            for(int i = 0; i < hitMinionDespawnParticles.Length; i++)
            {
                 hitMinionDespawnParticles[i].Play();
            }
        }

       // The one-second delay leaves the hit particles time to play before the object hides.
       StartCoroutine(IEnDelayDeactivate(1));
    }

    public void StartSelfDestroy(float _time)
    {
        selfDestroyRoutine = StartCoroutine(IEnSelfDestroy(_time));
    }

    public void StartSelfDestroyWhenParticleFinish()
    {
      // The lifetime is this object's own ParticleSystem duration, so that component must be
      // present.
      selfDestroyRoutine = StartCoroutine(IEnSelfDestroy(GetComponent<ParticleSystem>().duration));
    }

    public void ApplySkillEffect(){
        SkillEffectApply.Invoke();
    }
    public void RemoveSkillEffect(){
        SkillEffectRemove.Invoke();
    }



    IEnumerator IEnDelayDeactivate(float _delay){
        yield return new WaitForSeconds(_delay);
        this.gameObject.SetActive(false);
        
    }

    IEnumerator IEnSelfDestroy(float _time){
        yield return new WaitForSeconds(_time);
        Despawn();
    }
}
