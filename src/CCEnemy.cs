/*
 * An enemy whose health each hit lowers; at zero or below it calls CCDestroy, and OnSpawn refills
 * it.
 */
using UnityEngine;

public class CCEnemy : CCObject
{
	public float MAX_HEALTH = 1f;
	public float health = 1f;

	// A pooled enemy comes back whole.
	public override void OnSpawn()
	{
		health = MAX_HEALTH;
	}

	public override void Hit(float damage, bool facingRight, GameObject offender)
	{
		health -= damage;
		if (health <= 0)
		{
			CCDestroy();
		}
	}
}
