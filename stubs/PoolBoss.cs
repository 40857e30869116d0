// Stand-in for PoolBoss of the Core GameKit pooling asset, which is not here. Nothing in the game
// spawns through it, so DespawnAllPrefabs has nothing to take back; Despawn switches the object off.
using UnityEngine;

public static class PoolBoss
{
    public static void Despawn(Transform transToDespawn)
    {
        transToDespawn.gameObject.SetActive(false);
    }

    public static void DespawnAllPrefabs()
    {
        Debug.Log("[PoolBoss] DespawnAllPrefabs");
    }
}
