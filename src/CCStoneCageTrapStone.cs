/*
 * A stone that stays kinematic until Activate. It damages a player or an enemy it hits, then
 * destroys itself on contact with ground, a player or an enemy.
 */
using UnityEngine;

public class CCStoneCageTrapStone : CCObject {

	private float liveTime = 3.0f;
	private float damage = 0.1f;

	private float currentDamage = 0.1f;

	public void Activate () {

		currentDamage = damage;
		rigidbody2D.isKinematic = false;

	}

	public void SetDamage (float dmg) {

		damage = dmg;
		currentDamage = damage;

	}

	private void RemoveStone () {

		RemoveDamage ();
		Destroy (gameObject);
		
	}
	
	private void RemoveDamage () {
		
		currentDamage = 0.0f;
		
	}

	public override void OnCollisionEnterGround (Collision2D coll) {

		RemoveStone ();

	}

	public override void OnCollisionEnterPlayer (CCPlayer player, Collision2D coll) {

		if (currentDamage > 0) {
		
			// Passing false sends players knockback of (-800, -500) through CCPlayer's override.
			player.Hit (currentDamage, false, null);
		
		}
		RemoveStone ();

	}

	public override void OnCollisionEnterEnemy (CCEnemy enemy, Collision2D coll) {

		if (currentDamage > 0) {

			enemy.Hit (currentDamage, false, null);

		}

		RemoveStone ();

	}

}
