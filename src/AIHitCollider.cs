/*
 * Trigger collider that hands out damage between minion and enemy hitboxes. The Enemy flag picks
 * which controller field Awake fills from the parent MinionBehaviour, and the other field stays
 * unset. On contact with a collider tagged for the opposite side, the other hitbox's controller
 * takes damage equal to this side's currentHP, rounded to an int. For example, 12.6 HP deals 13.
 */
using UnityEngine;

public class AIHitCollider : MonoBehaviour
{
    public bool Enemy;

    [HideInInspector]
    public MinionBehaviour AIAgentController;

    [HideInInspector]
    public MinionBehaviour AIEnemyController;

    void Awake()
    {
        if (Enemy)
        {
            AIEnemyController = GetComponentInParent<MinionBehaviour>();
        }
        else
        {
            AIAgentController = GetComponentInParent<MinionBehaviour>();
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (Enemy)
        {
            if (other.tag == "MinnionHit")
            {
                // Reads the other hitbox's AIAgentController, which is only filled when that
                // object's Enemy flag is false.
                other.GetComponent<AIHitCollider>().AIAgentController.ReceiveDamage(Mathf.RoundToInt(AIEnemyController.currentHP));
            }
        }
        else
        {
            if (other.tag == "EnemyHit")
            {
                other.GetComponent<AIHitCollider>().AIEnemyController.ReceiveDamage(Mathf.RoundToInt(AIAgentController.currentHP));
            }
        }

    }

}
