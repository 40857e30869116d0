/*
 * Runs one helper summoner beside the player, taking its side from whether the object's name
 * contains "Left" and its settings from SummonerManager. In defence mode it acts as a turret:
 * enemies entering its trigger are collected, Update drops dead ones, aims at the nearest live one
 * and plays the attack animation, and IEnRefreshAttack reopens canAttack after attackRate seconds.
 * The shot itself comes from StartAttack, which waits animationDelay before Attack spawns a
 * projectile from the pool. In attack mode it instead spawns a weighted random minion toward a
 * boss every SummonRate seconds. Nothing runs until GameStarter reports the game ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubSummonerBehaviour : MonoBehaviour
{
    [SerializeField] private bool leftSummoner;
    [SerializeField] private bool isAttackType;
    [SerializeField] private Transform spawnPos;
    [SerializeField] private float attackRate, SummonRate;
    [SerializeField] private Animator[] summonerAnimator;
    [SerializeField] private List<int> minionSpawnWeight;

    private AudioSource audioSource;

    private Animator currentSummoner;

    [SerializeField] private float animationDelay = 0.5f;

    private string[] minionName;
    private bool[] minionUnlocked;
    private MinionPool[] minionPoolList;

    private ProjectilePool projectilePool;
    private List<GameObject> minionInRange;

    private bool canAttack;
    private bool canSpawn;

    private MinionBehaviour projectileTarget;

    private List<int> indexes;


    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // The serialized leftSummoner value is overwritten here from the object name, so the name
        // decides the side.
        leftSummoner = this.name.Contains("Left");
        Summoner subSummoner = leftSummoner ? SummonerManager.singleton.subSummonerLeft : SummonerManager.singleton.subSummonerRight;
        // With no sub summoner chosen for this side, the object disables itself and none of the
        // later setup runs.
        if(subSummoner == null){
            gameObject.SetActive(false);
            return;
        }
        // The summoner id is used as an index into summonerAnimator, so the array needs an entry
        // for every id in use.
        currentSummoner = summonerAnimator[subSummoner.GetId()];
        currentSummoner.gameObject.SetActive(true);
        isAttackType = leftSummoner ? SummonerManager.singleton.subSummonerLeftInAttackMode : SummonerManager.singleton.subSummonerRightInAttackMode;
        if(!isAttackType)
        {
            // Defence mode only needs a projectile pool, and canAttack starts true so the first
            // shot can go as soon as a target is found.
            projectilePool =  ProjectilePoolManager.singleton.AddPool(subSummoner.projectilePrefab);
            canAttack = true;
        }
        else
        {
            canSpawn = true;
            Minion[] summonerMinions;
            if(leftSummoner)
            summonerMinions = SummonerManager.singleton.subSummonerLeft.minion;
            else
            summonerMinions = SummonerManager.singleton.subSummonerRight.minion;
            // The arrays are sized by the minion count, but only the first three slots are filled
            // below, so the summoner must have at least three minions.
            minionName = new string[summonerMinions.Length];
            minionUnlocked = new bool[summonerMinions.Length];
            minionPoolList = new MinionPool[summonerMinions.Length];
            for(int i = 0; i < 3; i++)
            {
                minionName[i] = summonerMinions[i].name;
                minionUnlocked[i] = summonerMinions[i].unlocked;
                minionPoolList[i] = MinionPoolManager.singleton.AddPool(summonerMinions[i].minionPrefab);
            }

            // indexes holds 0, 1 and 2 and is paired with minionSpawnWeight for the weighted pick
            // in SpawnMinion.
            indexes = new List<int>();

            for(int i = 0; i < 3; i++)
            {
                indexes.Add(i);
            }
        }



        minionInRange = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        if(!GameStarter.singleton.gameIsReady){
            return;
        }

        if(!isAttackType)
        {
            if(minionInRange.Count > 0)
            {
                CheckTargetsAlive();
                // CheckTargetsAlive may have emptied the list, hence the second count check.
                if(minionInRange.Count > 0 && canAttack){
                    // A new target is sought only when there is none or the current one has died,
                    // so the turret keeps its target while it lives.
                    if(projectileTarget == null || (projectileTarget !=null && projectileTarget.alive == false))
                    FindNewTarget();

                    if(projectileTarget != null && projectileTarget.alive)
                    {
                        // canAttack closes here and IEnRefreshAttack reopens it after attackRate
                        // seconds, which paces the shots.
                        canAttack = false;
                        currentSummoner.Play("attack");
                        StartCoroutine(IEnRefreshAttack());
                    }
                }
            }

        }else{
            if(canSpawn){
                // Clearing canSpawn before starting the coroutine keeps only one spawn pending;
                // SpawnMinion sets it back once the minion is out.
                canSpawn = false;
                StartCoroutine(IEnSpawnMinion());
            }
        }
       
    }

    void OnTriggerEnter(Collider collider){
        // Only objects tagged Enemy are tracked, each one once.
        if(collider.CompareTag("Enemy") && !minionInRange.Contains(collider.gameObject)){
            minionInRange.Add(collider.gameObject);
        }
    }

    public void RemoveMinionInRange(GameObject _gameObject){
        if(minionInRange.Contains(_gameObject)){
            minionInRange.Remove(_gameObject);
        }
    }

    public void StartAttack(){
        StartCoroutine(IEnAttack());
    }

    void CheckTargetsAlive(){
        //make a copy of the list so when using for each for some reason couldnt find the counter and crashes
        List<GameObject> minionInRangeCopy = new List<GameObject>(minionInRange);
        foreach(GameObject _go in minionInRangeCopy){
            // Every tracked object must carry a MinionBehaviour, since its alive flag is read
            // directly here.
            if(!_go.GetComponent<MinionBehaviour>().alive){
                RemoveMinionInRange(_go);
            }
        }
    }

    void FindNewTarget(){
        List<GameObject> minionInRangeCopy = new List<GameObject>(minionInRange);
        // 1000 acts as a sentinel: if no live enemy is closer, it stays 1000 and the target is
        // cleared. Example: live enemies at 4 and 2.5 units leave selectedIndex on the 2.5 one.
        float shortestDistance = 1000;
        int selectedIndex = 0;
        if(minionInRangeCopy.Count > 0){
             for(int i = 0; i < minionInRangeCopy.Count; i++)
            {
                if(minionInRangeCopy[i].GetComponent<MinionBehaviour>().alive)
                {
                    float distance = Vector3.Distance(transform.position, minionInRangeCopy[i].transform.position);
                    if(distance < shortestDistance){
                        selectedIndex = i;
                        shortestDistance = distance;
                       
                    }


                }
                else
                {
                    // Dead entries leave the real list while the copy keeps indexes steady for
                    // selectedIndex.
                    RemoveMinionInRange( minionInRangeCopy[i]);
                }
            }
        }

  
        if(shortestDistance == 1000)
        {
             projectileTarget = null;
            
        }
        else
        {
            projectileTarget = minionInRangeCopy[selectedIndex].GetComponent<MinionBehaviour>();
        }
       
    }

    void Attack(){
        if(projectileTarget != null && projectileTarget.alive){
            // The pool gets the target's position at fire time, and the returned projectile is
            // told which minion it is aimed at.
            PlayerProjectileBehaviour tmp = projectilePool.SpawnAndReturnObject(spawnPos.position, spawnPos.rotation, projectileTarget.transform.position,999,0) as PlayerProjectileBehaviour;
            tmp.targetBehaviour = projectileTarget.GetComponent<MinionBehaviour>();
        }
    }

    void SpawnMinion(){
        // A locked pick steps down one index, checked twice, so a locked 2 with 1 also locked
        // becomes 0.
        int minionIndex = UsefulFunction.RandomInt(indexes, minionSpawnWeight);
        
        if(!minionUnlocked[minionIndex])
            minionIndex--;
        if(!minionUnlocked[minionIndex])
            minionIndex--;

        BossBehaviour target;
        // Each side takes its boss from its own MinionSpawner call, and the minion spawns heading
        // to it with it set as target.
        if(leftSummoner)
            target = MinionSpawner.singleton.GetNewBoss();
        else
            target = MinionSpawner.singleton.GetNewBossRight();
        minionPoolList[minionIndex].SpawnAndReturnMinion(spawnPos.position, spawnPos.rotation, target.transform.position).SetTarget(target);
        canSpawn = true;
    }

    IEnumerator IEnAttack(){
        // The projectile appears animationDelay seconds after StartAttack is called.
        yield return new WaitForSeconds(animationDelay);
        Attack();
    }

    IEnumerator IEnRefreshAttack()
    {
        yield return new WaitForSeconds(attackRate);
        canAttack = true;

    }

    IEnumerator IEnSpawnMinion()
    {
        yield return new WaitForSeconds(SummonRate);
        SpawnMinion();
    }

}
