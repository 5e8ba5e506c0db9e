/*
 * Counts shots and jumps and sums damage taken, which Program prints at the end.
 */
using UnityEngine;

public class CCStatsManager : MonoBehaviour
{
	public int shots;
	public int jumps;
	public float damageTaken;

	public void PlayerShoot()
	{
		shots++;
	}

	public void PlayerJump()
	{
		jumps++;
	}

	public void PlayerTakeDamage(float damage)
	{
		damageTaken += damage;
	}
}
