/*
 * A weapon that docks in a player's slot and fires pooled bullets at bulletSpeed, left or right,
 * at most once per fireInterval.
 */
using UnityEngine;

public class CCWeapon : CCObject
{
	public string spineName = "";
	public string spineShootAnimationName = "";
	public Vector2 recoil;
	public float fireInterval = 0.2f;
	public float bulletSpeed = 20f;
	public CCBullet bullet;
	public AudioClip collectSFX;
	public AudioClip shotSFX;

	/// <summary>
	/// float.MinValue makes Time.time minus it huge, so the first shot is always allowed.
	/// </summary>
	private float lastShotTime = float.MinValue;

	public void Collected(Transform slot, bool playSound, GameObject owner)
	{
		transform.parent = slot;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		if (playSound)
		{
			Play3dAudio(collectSFX);
		}
	}

	public bool CanShoot()
	{
		// Shot at 1.00 s with the 0.2 interval, it may fire again from 1.20 s; Shoot itself does
		// not check this.
		return Time.time - lastShotTime >= fireInterval;
	}

	public void Shoot(bool facingRight)
	{
		lastShotTime = Time.time;
		Play3dAudio(shotSFX);
		CCObject shot = poolManager.Spawn(bullet, null);
		shot.transform.position = transform.position;
		shot.rigidbody2D.velocity = (facingRight ? Vector2.right : -Vector2.right) * bulletSpeed;
	}
}
