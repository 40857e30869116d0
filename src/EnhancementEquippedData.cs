/*
 * Serializable pair of enhancement IDs, one for each of two slots.
 */
using UnityEngine;

[System.Serializable]
public class EnhancementEquippedData
{
	public int slot1EnhancementId;
	public int slot2EnhancementId;
}
