/*
 * Holds no logic beyond Despawn, which hands its own transform back to PoolBoss.
 */
using UnityEngine;

public class BlackCurseDebuff : MonoBehaviour {
    private void Start() {
        
    }

    private void Update() {
        
    }

    public void Despawn() {
        PoolBoss.Despawn(this.gameObject.transform);
    }
}
