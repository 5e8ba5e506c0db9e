using UnityEngine;

public class CCEnemy : CCObject
{
	public float health = 1f;

	public override void Hit(float damage, bool facingRight, GameObject offender)
	{
		health -= damage;
		if (health <= 0)
		{
			CCDestroy();
		}
	}
}
