/*
 * Drives a pooled skill effect in one of three modes picked by flags: a moving projectile that
 * flies forward until it hits something, a series of randomly placed blasts around a target point,
 * or a static or wall area that arms its collider after a delay and expires after a duration.
 * Spawn or SpawnForBoss places it and starts its timers, Update advances movement or timers,
 * OnTriggerEnter applies damage and slows, and DelayDeactivation sends it back to startPos and
 * deactivates it. The current* fields hold level-scaled values: Awake or ResetLevel copies the
 * base values into them, LevelUp adds to them, and the HUD getters preview the next level's gain.
 */
using UnityEngine;
using System.Collections;

public class SkillProjectileNEW : MonoBehaviour
{
	#region Public variables
	public int manaCost;
	public int manaCostIncrement;
	public float manaCostMultiplier;
	public int currentManaCost;
	public float cooldown;
	public float currentCooldown;

	[Header("Damage Type")]
	public float damage;
	public int damageIncrement;
	public float damageMultiplier;
	public float currentDamage;

	[Header("Debuff Type")]
	public float debuffDuration;
	public float debuffDurationIncrement;
	public float debuffDurationMultiplier;
	public float currentDebuffDuration;
	public float minionSlowMs;
	public float minionSlowMsIncrement;
	public float minionSlowMsMultiplier;
	public float currentMinionSlowMs;

	[Header("Different Projectiles")]
	[Header("Moving Projectiles")]
	public bool isMoving;
	public float travelSpeed;
	public float currentTravelSpeed;
	public ParticleSystem[] hitMinionDespawnParticles;
	public ParticleSystem[] hitBossDespawnParticles;
	public ParticleSystem[] allDespawnParticles;
	public ParticleSystem[] projectileParticles;
	[SerializeField]
	private Vector3 startPos;
	/// <summary>
	/// Set on the first hit so Update stops moving the projectile while its despawn particles play;
	/// Spawn and SpawnForBoss clear it.
	/// </summary>
	private bool stopMoving;

	[Header("Aoe Blasts")]
	public bool isStatic;
	public bool isWall;
	public float duration;
	public int durationIncrement;
	public float durationMultiplier;
	public float currentDuration;
	public float damageDelay;
	public float currentDamageDelay;
	public float damageTick;
	public float currentDamageTick;
	[Header("Random Blasts")]
	public bool isRandom;
	public float xRandom;
	public float zRandom;
	public float lifetimePerBlast;
	public int numberOfBlast;
	public int blastIncrementEveryXLevel;
	public int currentNumberOfBlast;

	[Header("Camera Shake")]
	public float castShakeAmount;
	public float castShakeDuration;
	public float impactShakeAmount;
	public float impactShakeDuration;
	#endregion

	#region Private variables
	//reference
	private SkillNEW skillProperties;
	public Collider myCollider;
	private Vector3 currentBlastCenter;

	private float lifetimePerBlastTimer;
	private float damageDelayTimer;
	private float durationTimer;
	private int currentBlastedNumber;
	#endregion	

	#region Boss and battle variables
	/// <summary>
	/// When already true at Awake, the current* values are left as they are instead of being copied
	/// from the base values.
	/// </summary>
	public bool instantiatedInBattle { get; set; }
	public bool isBossSkill { get; set; }
	public BossBehaviour ownerOfSkill { get; set; }
	#endregion

	#region Startup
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
			currentDamage = damage;
			currentTravelSpeed = travelSpeed;
			currentDuration = duration;
			currentDamageDelay = damageDelay;
			currentDamageTick = damageTick;
			currentNumberOfBlast = numberOfBlast;
			currentMinionSlowMs = minionSlowMs;
			currentDebuffDuration = debuffDuration;
		}
	}
	#endregion

	#region Spawning
	void Update()
	{
		if(isMoving)
		{
			if(!stopMoving)
			{
				transform.position += transform.forward * currentTravelSpeed * Time.deltaTime;
			}
		}
		else
		{
			if(isRandom)
			{
				// The timer only counts while positive, so the check below fires once per blast.
				// With currentNumberOfBlast 3, Spawn counts blast 1, two expiries call
				// SpawnNewBlast for blasts 2 and 3, and the fourth expiry resets the count and
				// deactivates, giving three blasts in all.
				if(lifetimePerBlastTimer > 0)
				{
					lifetimePerBlastTimer -= Time.deltaTime;
					if(lifetimePerBlastTimer <= 0)
					{
						if(currentBlastedNumber != currentNumberOfBlast)
						{
							StartCoroutine(SpawnNewBlast());
						}
						else
						{
							currentBlastedNumber = 0;
							StartCoroutine(DelayDeactivation(1f));
						}
					}
				}
			}
			else
			{
				// Both timers only count while positive, so each of these triggers fires at most
				// once per Spawn.
				if(damageDelayTimer > 0)
				{
					damageDelayTimer -= Time.deltaTime;
					if(damageDelayTimer <= 0)
					{
						// The collider turns on only after damageDelay so the area hits later than
						// it appears.
						myCollider.enabled = true;
					}
				}
				if(durationTimer > 0)
				{
					durationTimer -= Time.deltaTime;
					if(durationTimer <= 0)
					{
						StartCoroutine(DelayDeactivation(1f));
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the blast to a new random point: the collider and particles are shut off and cleared
	/// first, and the end-of-frame wait keeps that cleared state apart from the move. Turning the
	/// collider back on at the new spot lets OnTriggerEnter hit targets there again.
	/// </summary>
	private IEnumerator SpawnNewBlast()
	{
		currentBlastedNumber ++;
		lifetimePerBlastTimer = lifetimePerBlast;
		myCollider.enabled = false;
		for (int i = 0; i < projectileParticles.Length; i ++)
		{
			projectileParticles[i].Stop();
			projectileParticles[i].Clear();
		}
		yield return new WaitForEndOfFrame();
		// Random.Range with floats includes both ends: centre (4, _, 10), xRandom 2 and zRandom 1
		// give x in [2, 6] and z in [9, 11], always on the ground plane.
		transform.position = new Vector3(currentBlastCenter.x + Random.Range(-xRandom, xRandom), 0, currentBlastCenter.z + Random.Range(-zRandom, zRandom));
		myCollider.enabled = true;
		for (int i = 0; i < projectileParticles.Length; i ++)
		{
			projectileParticles[i].Play();
		}
	}

	/// <summary>
	/// Player-side placement. A moving projectile starts at startPos and faces the target at its
	/// own height, so it travels flat. A random blast counts its first blast here. A static area
	/// sits on the target at ground level, and a wall keeps x at 0.
	/// </summary>
	public void Spawn(Vector3 _targetPos)
	{
		myCollider.enabled = true;
		if(isMoving)
		{
			transform.position = startPos;

			transform.LookAt(new Vector3(_targetPos.x, startPos.y, _targetPos.z));
			stopMoving = false;
		}
		else
		{
			if(isRandom)
			{
				currentBlastCenter = _targetPos;
				currentBlastedNumber ++;
				lifetimePerBlastTimer = lifetimePerBlast;
				transform.position = new Vector3(_targetPos.x + Random.Range(-xRandom, xRandom), 0, _targetPos.z + Random.Range(-zRandom, zRandom));		
			}
			else
			{
				durationTimer = currentDuration;
				damageDelayTimer = currentDamageDelay;
				// The collider is on at once only when there is no delay; otherwise Update turns
				// it on when damageDelayTimer runs out.
				myCollider.enabled = currentDamageDelay <= 0;
				if(isStatic)
				{
					transform.position = new Vector3(_targetPos.x, 0, _targetPos.z);
				}
				else if(isWall)
				{
					// Wall z is capped at 8: a target z of 12 becomes 8, while 5 stays 5.
					transform.position = new Vector3(0, 0, _targetPos.z > 8 ? 8 : _targetPos.z);		
				}
			}
		}
	}

	/// <summary>
	/// Boss-side placement. A moving projectile starts at the boss's x and z (startPos height) and
	/// aims at startPos rather than at _targetPos, so ownerOfSkill must be set.
	/// </summary>
	public void SpawnForBoss(Vector3 _targetPos)
	{
		myCollider.enabled = true;
		if(isMoving)
		{
			Vector3 _bossPos = ownerOfSkill.transform.position;
			transform.position = new Vector3(_bossPos.x, startPos.y, _bossPos.z);

			transform.LookAt(new Vector3(startPos.x, startPos.y, startPos.z));
			stopMoving = false;
		}
		else
		{
			if(isRandom)
			{
				currentBlastCenter = _targetPos;
				currentBlastedNumber ++;
				lifetimePerBlastTimer = lifetimePerBlast;
				transform.position = new Vector3(_targetPos.x + Random.Range(-xRandom, xRandom), 0, _targetPos.z + Random.Range(-zRandom, zRandom));
			}
			else
			{
				durationTimer = currentDuration;
				damageDelayTimer = currentDamageDelay;
				myCollider.enabled = currentDamageDelay <= 0;
				if(isStatic)
				{
					transform.position = new Vector3(_targetPos.x, 0, _targetPos.z);
				}
				else if(isWall)
				{
					// This side floors wall z at 8 instead: a target z of 5 becomes 8, while 12
					// stays 12.
					transform.position = new Vector3(0, 0, _targetPos.z < 8 ? 8 : _targetPos.z);
				}
			}
		}
	}
	#endregion

	#region Properties management
	public void ResetLevel()
	{
		currentManaCost = manaCost;
		currentCooldown = cooldown;
		currentDamage = damage;
		currentTravelSpeed = travelSpeed;
		currentDuration = duration;
		currentDamageDelay = damageDelay;
		currentDamageTick = damageTick;
		currentNumberOfBlast = numberOfBlast;
		currentMinionSlowMs = minionSlowMs;
		currentDebuffDuration = debuffDuration;
	}

	/// <summary>
	/// Adds (level - 1) * multiplier * increment to each current value. It adds rather than sets,
	/// so the result relies on ResetLevel having run first. Example: damage 10, increment 5,
	/// multiplier 1.5, level 3 gives 10 + 2 * 1.5 * 5 = 25. The mana cost gain is truncated to int.
	/// </summary>
	public void LevelUp()
	{
		currentManaCost += (int)((skillProperties.level - 1) * manaCostMultiplier * manaCostIncrement);
		currentDamage += (skillProperties.level - 1) * damageMultiplier * damageIncrement;
		currentDebuffDuration += (skillProperties.level - 1) * debuffDurationMultiplier * debuffDurationIncrement;
		currentMinionSlowMs += (skillProperties.level - 1) * minionSlowMsMultiplier * minionSlowMsIncrement;
		if(!isMoving)
		{
			currentDuration += (skillProperties.level - 1) * durationMultiplier * durationIncrement;
		}
		// Only evaluated for random skills, and blastIncrementEveryXLevel must be nonzero there,
		// since integer modulo by zero throws.
		if(isRandom && skillProperties.level % blastIncrementEveryXLevel == 0)
		{
			currentNumberOfBlast ++;
		}
	}

	public void CastShakeCamera()
	{
		PlayerStat.instance.ShakeCamera(castShakeDuration, castShakeAmount);
	}
	#endregion

	#region Collision handling
	/// <summary>
	/// isBossSkill picks the target tags: Boss and Enemy for the player's skills, Player and Troop
	/// for the boss's. A moving projectile stops at its first valid hit and despawns after 1 s.
	/// Area effects stay put and affect every target that enters while the collider is on.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(!isBossSkill)
		{
			if(isMoving)
			{
				if(collider.CompareTag("Boss"))
				{
					stopMoving = true;
					// Damage and extra damage are truncated separately: 12.7 and 3.9 give 12 + 3 =
					// 15. The value the boss returns is then passed to PlayerStat.ReduceHP.
					PlayerStat.instance.ReduceHP((int)collider.GetComponent<BossBehaviour>().TakeDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
					if(MinionSpawner.singleton.isTutorial)
					{
						BattleTutorialManager.singleton.ShowSkill2();
					}

					for (int i = 0; i < allDespawnParticles.Length; i ++)
					{
						allDespawnParticles[i].Play();
					}
					for (int i = 0; i < projectileParticles.Length; i ++)
					{
						projectileParticles[i].Stop();
					}					
					for (int i = 0; i < hitBossDespawnParticles.Length; i ++)
					{
						hitBossDespawnParticles[i].Play();
					}
					PlayerStat.instance.ShakeCamera(impactShakeDuration, impactShakeAmount);
					StartCoroutine(DelayDeactivation(1f));
				}
				else if(collider.CompareTag("Enemy"))
				{
					// During the tutorial, minions are ignored and the projectile keeps flying
					// through them.
					if(MinionSpawner.singleton.isTutorial)
					{
						return;
					}
					stopMoving = true;
					PlayerStat.instance.ReduceHP((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
					for (int i = 0; i < allDespawnParticles.Length; i ++)
					{
						allDespawnParticles[i].Play();
					}
					for (int i = 0; i < projectileParticles.Length; i ++)
					{
						projectileParticles[i].Stop();
					}	
					for (int i = 0; i < hitMinionDespawnParticles.Length; i ++)
					{
						hitMinionDespawnParticles[i].Play();
					}
					PlayerStat.instance.ShakeCamera(impactShakeDuration, impactShakeAmount);
					StartCoroutine(DelayDeactivation(1f));
				}
				else if(collider.CompareTag("OutOfMap"))
				{
					stopMoving = true;
					for (int i = 0; i < allDespawnParticles.Length; i ++)
					{
						allDespawnParticles[i].Play();
					}
					for (int i = 0; i < projectileParticles.Length; i ++)
					{
						projectileParticles[i].Stop();
					}	
					StartCoroutine(DelayDeactivation(1f));
				}
			}
			else
			{
				if(collider.CompareTag("Boss"))
				{
					// The currentDamage > 0 checks let an area that only slows skip the damage
					// calls.
					if(currentDamage > 0)
					{
						PlayerStat.instance.ReduceHP((int)collider.GetComponent<BossBehaviour>().TakeDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
					}
				}

				if(collider.CompareTag("Enemy"))
				{
					if(currentDamage > 0)
					{
						PlayerStat.instance.ReduceHP((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
					}
					// The slow is applied whether or not the area deals damage, and lasts
					// currentDebuffDuration.
					if(currentMinionSlowMs > 0)
					{
						collider.GetComponent<MinionBehaviour>().SlowMsStart(currentMinionSlowMs, currentDebuffDuration);
					}
				}
			}
		}
		else
		{
			if(isMoving)
			{
				if(collider.CompareTag("Player"))
				{
					stopMoving = true;
					// Here the sum is truncated once: 12.7 + 3.9 gives 16. What ReduceHP returns
					// goes to the boss's own TakeDamage.
					ownerOfSkill.TakeDamage((int)PlayerStat.instance.ReduceHP(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
					for (int i = 0; i < allDespawnParticles.Length; i ++)
					{
						allDespawnParticles[i].Play();
					}
					for (int i = 0; i < projectileParticles.Length; i ++)
					{
						projectileParticles[i].Stop();
					}					
					for (int i = 0; i < hitBossDespawnParticles.Length; i ++)
					{
						hitBossDespawnParticles[i].Play();
					}
					StartCoroutine(DelayDeactivation(1f));
				}
				else if(collider.CompareTag("Troop"))
				{
					stopMoving = true;
					ownerOfSkill.TakeDamage((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
					for (int i = 0; i < allDespawnParticles.Length; i ++)
					{
						allDespawnParticles[i].Play();
					}
					for (int i = 0; i < projectileParticles.Length; i ++)
					{
						projectileParticles[i].Stop();
					}	
					for (int i = 0; i < hitMinionDespawnParticles.Length; i ++)
					{
						hitMinionDespawnParticles[i].Play();
					}
					StartCoroutine(DelayDeactivation(1f));
				}
				else if(collider.CompareTag("OutOfMap"))
				{
					stopMoving = true;
					for (int i = 0; i < allDespawnParticles.Length; i ++)
					{
						allDespawnParticles[i].Play();
					}
					for (int i = 0; i < projectileParticles.Length; i ++)
					{
						projectileParticles[i].Stop();
					}	
					StartCoroutine(DelayDeactivation(1f));
				}
			}
			else
			{
				if(collider.CompareTag("Player"))
				{
					if(currentDamage > 0)
					{
						ownerOfSkill.TakeDamage((int)PlayerStat.instance.ReduceHP(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
					}
				}

				if(collider.CompareTag("Troop"))
				{
					if(currentDamage > 0)
					{
						ownerOfSkill.TakeDamage((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
					}
					if(currentMinionSlowMs > 0)
					{
						collider.GetComponent<MinionBehaviour>().SlowMsStart(currentMinionSlowMs, currentDebuffDuration);
					}
				}
			}	
		}
	}
	#endregion

	#region Cleanup
	/// <summary>
	/// The collider goes off at once so nothing is hit again during the delay while the particles
	/// finish. The position and rotation are then reset, and the object is deactivated for reuse.
	/// </summary>
	private IEnumerator DelayDeactivation(float _delay)
	{
		myCollider.enabled = false;
		yield return new WaitForSeconds(_delay);
		transform.position = startPos;
		transform.eulerAngles = Vector3.zero;
		gameObject.SetActive(false);
	}
	#endregion

	#region HUD information
	/// <summary>
	/// Uses the same test as LevelUp but with level + 1: with a blast every 3 levels, level 2
	/// returns 1 because level 3 adds a blast.
	/// </summary>
	public int GetNextBlastNumber()
	{
		if((skillProperties.level + 1) % blastIncrementEveryXLevel == 0)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// These previews use level rather than level - 1 because the next LevelUp sees level + 1.
	/// Example: level 2, multiplier 1.5, increment 4 gives 12.
	/// </summary>
	public int GetNextManacostIncre()
	{
		return (int)(skillProperties.level * manaCostMultiplier * manaCostIncrement);
	}


	public int GetNextDmgIncre()
	{
		return (int)(skillProperties.level * damageMultiplier * damageIncrement);
	}

	public float GetNextDurationIncre()
	{
		return skillProperties.level * durationMultiplier * durationIncrement;
	}

	public float GetNextSlow()
	{
		return skillProperties.level * minionSlowMsMultiplier * minionSlowMsIncrement;
	}

	public float GetNextDebuffDurationIncre()
	{
		return skillProperties.level * debuffDurationMultiplier * debuffDurationIncrement;
	}
	#endregion
}
