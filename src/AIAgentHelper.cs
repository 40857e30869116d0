/*
 * Forwards a Damage call to the linked minion's InflictDamage, but skips it when no minion is
 * linked or that minion is attacking an enemy.
 */
using UnityEngine;

public class AIAgentHelper : MonoBehaviour
{
    [SerializeField] private MinionBehaviour behaviour;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Damage()
    {
        if(behaviour == null)
        {
            return;
        }
        if(behaviour.attackingEnemy)
        {
            return;
        }
        behaviour.InflictDamage();
    }
}
