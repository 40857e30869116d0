/*
 * Casts a skill that spawns one pooled minion near a given transform and scales its mana cost by
 * level in the same way the projectile skill does. Awake or ResetLevel copies the base cost and
 * cooldown, and LevelUp adds to the cost.
 */
using UnityEngine;

public class SkillSpawnMinion : MonoBehaviour 
{
	public int manaCost;
	public int manaCostIncrement;
	public float manaCostMultiplier;
	public int currentManaCost;
	public float cooldown;
	public float currentCooldown;

	/// <summary>
	/// Indexed by level - 1, so level 1 uses element 0 and the array needs an entry for each level
	/// that casts.
	/// </summary>
	public GameObject[] minionPrefab;
	[Header("Camera Shake")]
	public float castShakeAmount;
	public float castShakeDuration;

	//reference
	private SkillNEW skillProperties;
	private MinionPool minionPool;

	//boss variable
	public bool instantiatedInBattle { get; set; }
	public bool isBossSkill { get; set; }

	void Awake()
	{
		skillProperties = GetComponent<SkillNEW>();

		if(instantiatedInBattle)
		{
			return;
		}
		else
		{
			currentManaCost = manaCost;
			currentCooldown = cooldown;
		}
	}

	public void CastShakeCamera()
	{
		PlayerStat.instance.ShakeCamera(castShakeDuration, castShakeAmount);
	}
	#region Skill management
	public void ResetLevel()
	{
		currentManaCost = manaCost;
		currentCooldown = cooldown;
	}

	public void LevelUp()
	{
		currentManaCost += (int)((skillProperties.level - 1) * manaCostIncrement * manaCostMultiplier);
	}

	public void SpawnMinion(Transform _playerTransform)
	{
		if(!isBossSkill)
		{
			// The pool is built only once, from the prefab for the level at first cast. Later
			// level changes keep using it, since minionPool is no longer null.
			if(minionPool == null)
			{
				minionPool = MinionPoolManager.singleton.AddPool(minionPrefab[skillProperties.level - 1].GetComponent<MinionBehaviour>());
			}
			Vector3 _playerPos = _playerTransform.position;
			// The spawn point is within 5 units of x on either side, 2 units ahead in z, and at
			// the same height: a position of (0, 0, -10) gives x in [-5, 5] and z -8.
			Vector3 _targetPos = new Vector3(_playerPos.x + UnityEngine.Random.Range(-5f, 5f), _playerPos.y, _playerPos.z + 2f);
			minionPool.SpawnAndReturnMinion(_targetPos, Quaternion.identity, MinionSpawner.singleton.GetNewBossPos()).SetTarget(MinionSpawner.singleton.GetNewBoss());
		}
		else
		{
			if(minionPool == null)
			{
				minionPool = MinionPoolManager.singleton.AddPool(minionPrefab[skillProperties.level - 1].GetComponent<MinionBehaviour>());
			}
			Vector3 _playerPos = _playerTransform.position;
			Vector3 _targetPos = new Vector3(_playerPos.x + UnityEngine.Random.Range(-5f, 5f), _playerPos.y, _playerPos.z + 2f);
			// On the boss side the minion is turned 180 degrees about y and given no target.
			minionPool.SpawnMinion(_targetPos, Quaternion.Euler(0, 180, 0));		
		}
	}
	#endregion

	#region HUD information
	/// <summary>
	/// This matches the next LevelUp, which adds (level + 1 - 1) * increment * multiplier.
	/// </summary>
	public int GetNextManacostIncre()
	{
		return (int)(skillProperties.level * manaCostMultiplier * manaCostIncrement);
	}
	#endregion
}
