/*
 * A platform-game player that outside input code drives through Move, Jump, JumpRelease, Shoot and
 * ShootRelease, while the CCObject update hooks run physics probes and animation. CCFixedUpdate
 * casts rays from the center point and sets the grounded, wall-in-front and slope-in-front flags,
 * which Move then reads to choose acceleration, wall sliding and footstep effects. Reset leaves
 * the player hidden, kinematic and unspawned, with full health and the default weapon. The next
 * unpaused CCUpdate then calls Spawn, which makes it visible and physical. Damage goes through the
 * Hit overloads into the health setter and, at zero or below, into Death, which deactivates the
 * object and reports to the game manager.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class CCPlayer : CCObject {

	public int kills = 0;
	public int deaths = 0;
	public int number;
	public CCPlayerSpine playerSpine;
	public Color flashColor;
	public ParticleSystem hitParticle;
	public ParticleSystem deathParticle;
	public ParticleSystem footStepParticleEffect;
	public ParticleSystem jumpingParticleEffect;
	public ParticleSystem spawnParticleEffect;
	public float idleLongTime = 5.0f;
	public float jumpForce = 700f;
	public float doubleJumpForce = 800f;
	public float maxHSpeed = 7f;
	public float accelerate = 100f;
	public float accelerateOnSlope = 100f;
	public float accelerateInAir = 100f;
	public float MAX_HEALTH = 1f;
	public float notHittableTimer = 1.0f;
	public readonly float DEATH_TIME_BASE = 1f;
	[HideInInspector]
	public bool grounded = false;
	private bool doubleJump = false;
	private float idleStartTime;
	/// <summary>
	/// Local offsets for the probe rays. For a ground check, the y component is the ray length. For
	/// a wall check, the x component is the ray length, cast in the facing direction.
	/// </summary>
	public Vector2[] groundChecks;
	public Vector2[] wallChecks;
	public LayerMask whatIsWall;
	public LayerMask whatIsGround;

	private float _health;
	public float health {
		
		get {
			return _health;
		}
		set {
			_health = value;

			// Picks the highest sprite index i whose threshold splitRange * i is at or below the
			// health. With MAX_HEALTH 1 and four sprites, splitRange is 0.25 and health 0.6 shows
			// index 2. Health 0 or below shows index 0. The array needs at least one sprite,
			// because index 0 is always read.
			float splitRange = MAX_HEALTH / healthBarState.Length;
			int showIndex = 0;
			for (int i = 0; i < healthBarState.Length; i++) {

				if (health >= splitRange * i) {

					showIndex = i;

				}

			}

			healthBar.sprite = healthBarState[showIndex];
			// Fades the bar in over 0.25 s, and the second tween fades it out again after 2 s, so
			// the bar shows only briefly after each health change.
			iTween.FadeTo (healthBar.gameObject, iTween.Hash("time", 0.25f, "delay", 0.0f, "alpha", 1f));
			iTween.FadeTo (healthBar.gameObject, iTween.Hash("time", 0.25f, "delay", 2.0f, "alpha", 0.0f));

		}

	}

	public bool metalMode;

	public Transform centerPoint;
	public PhysicsMaterial2D groundedPhysicMaterial;
	public PhysicsMaterial2D notGroundedPhysicMaterial;
	public CCWeapon weapon;
	public Transform weaponSlot;
	[HideInInspector]
	public Vector2 muzzleJumpOffset = new Vector2(0.3f, -0.45f);
	private bool recoil = false;
	public string hittableLayer;
	public string notHittableLayer;
	private bool jumpBlocked = false;
	/// <summary>
	/// Knockback used by the bool-facing Hit overload. It is negated as a whole, so the y component
	/// flips too.
	/// </summary>
	private Vector2 forceOnHit = new Vector2(800f, 500f);
	public bool notInViewport = false;
	public float notInViewportStartTime = 0f;
	public float deathTime = 0f;
	public InputDevice inputDevice;
	private bool shooting = false;
	private bool wallInFront = false;
	private bool wallSlide = false;
	private bool wallSlideJumpBlocked = false;
	private bool canWallSlide = false;
	private bool wallSlideFacingRight = true;
	private bool slopeInFront = false;

	public CCWeapon defaultWeapon;

	public Renderer graphicRenderer;
	public AudioClip[] hurtSFX;
	public AudioClip[] jumpSFX;
	public AudioClip[] doubleJumpSFX;
	public AudioClip landingSFX;
	public AudioClip deathSFX;
	public AudioClip spawnSFX;
	private bool footstepPlaying = false;
	private int currentFootstep = 0;
	public AudioClip[] footstepSFX;
	[HideInInspector]
	public bool spawned = false;

	public SpriteRenderer healthBar;
	public Sprite[] healthBarState;

	public override void CCStart () {

		base.CCStart ();
		Reset ();

	}

	/// <summary>
	/// Puts the player back in its pre-spawn state: ready but not spawned, hidden, kinematic and
	/// rearmed. CCUpdate calls Spawn on the first frame that the game is not paused.
	/// </summary>
	public void Reset () {
		
		destroyOnLeaveCamera = false;
		
		currentFootstep = 0;
		
		transform.parent = null;
		
		gameObject.SetActive (true);

		ResetIdleTime ();
		
		// The sprite renderer is looked up here, so it is set before anything uses it after a
		// reset.
		spriteRenderer = GetComponent<SpriteRenderer> ();
		health = MAX_HEALTH;
		notInViewport = false;
		notInViewportStartTime = 0f;
		
		CollectDefaultWeapon ();

		ready = true;

		playerSpine.meshRenderer.enabled = false;
		healthBar.renderer.enabled = false;
		spawned = false;
		rigidbody2D.isKinematic = true;
		deathParticle.Stop ();
		hitParticle.Stop ();


	}

	/// <summary>
	/// Undoes the hiding and the kinematic freeze that Reset applied, and plays the spawn effect
	/// and sound.
	/// </summary>
	public void Spawn () {

		spawned = true;

		PlaySpawnParticleWithSound ();

		rigidbody2D.isKinematic = false;
		playerSpine.meshRenderer.enabled = true;
		healthBar.renderer.enabled = true;

	}

	public void PlaySpawnParticleWithSound () {

		Play3dAudio (spawnSFX);
		poolManager.Spawn (spawnParticleEffect, transform.position, Quaternion.identity, null);

	}

	public void CollectDefaultWeapon () {
		
		// Created at the origin. CollectWeapon then hands it to the weapon slot and equips it
		// without a pickup sound.
		CCWeapon weaponInstance = Instantiate (defaultWeapon, Vector2.zero, Quaternion.identity) as CCWeapon;
		CollectWeapon (weaponInstance, false);

	}

	/// <summary>
	/// Destroys any weapon already held before it takes the new one, and switches the spine skin to
	/// the new weapon's spineName.
	/// </summary>
	public void CollectWeapon (CCWeapon weapon, bool playSound = true) {

		if (this.weapon != null) {

			this.weapon.CCDestroy ();

		}

		this.weapon = weapon;
		this.weapon.Collected (weaponSlot.transform, playSound, gameObject);
		playerSpine.ChangeWeapon (this.weapon.spineName);

	}

	private void ResetIdleTime () {

		idleStartTime = Time.time;

	}

	/// <summary>
	/// The shooting flag is set even when no shot fires. Move reads it to freeze facing until
	/// ShootRelease. No shot fires during a wall slide.
	/// </summary>
	public void Shoot () {

		shooting = true;
		ResetIdleTime ();

		if (this.weapon != null && this.weapon.CanShoot () && !wallSlide) {
			
			gameManager.statsManager.PlayerShoot ();

			this.weapon.Shoot (facingRight);
			ApplyRecoil ();
			if (this.weapon.spineShootAnimationName != string.Empty) {
				
				playerSpine.ShootWeapon (this.weapon.spineShootAnimationName);

			}

		}

	}

	public void ShootRelease () {

		shooting = false;

	}

	/// <summary>
	/// The weapon's recoil vector is used as it is when facing left and fully negated when facing
	/// right, so both its x and y components mirror.
	/// </summary>
	private void ApplyRecoil () {

		Vector2 recoilForce = weapon.recoil;
		if (facingRight) {
			
			recoilForce *= -1f;
			
		}

		rigidbody2D.AddForce (recoilForce);

	}

	public override void CCUpdate () {

		base.CCUpdate ();

		if (!spawned) {
			
			if (!CCGameManager.GetInstance ().paused) {
			
				Spawn ();

			}
			
		}

		if (ready && spawned) {

			// Change animator states by player physics
			animator.SetBool ("recoil", recoil);
			// IdleLong turns true once no input has reset the idle timer for more than
			// idleLongTime seconds (5 by default).
			animator.SetBool ("IdleLong", (Time.time - idleStartTime) > idleLongTime);

			AnimatorStateInfo animatorState = animator.GetCurrentAnimatorStateInfo (0);
			if (animatorState.nameHash == Animator.StringToHash ("Base Layer.Player1RunAnimation")) {

				float vel = Mathf.Abs (rigidbody2D.velocity.x);
				float minSpeed = 0.2f;
				float maxAnimationSpeed = 1.5f;

				// Maps horizontal speed onto animation speed so that 0.2 maps to 0.2 and maxHSpeed
				// maps to 1.5. With maxHSpeed 7, a speed of 3.6 gives (3.4 * 1.3 / 6.8) + 0.2 =
				// 0.85.
				float runAnimationSpeed = (vel - minSpeed) *  (maxAnimationSpeed - minSpeed) / (maxHSpeed - minSpeed) + minSpeed;

				animator.speed = runAnimationSpeed;

			} else {

				animator.speed = 1.0f;

			}

			CheckPlayerPosition ();

		}

	}

	/// <summary>
	/// Kills a player who has stayed outside the camera for more than 2 seconds while more than one
	/// player is alive. The timer restarts whenever the player is visible or is the last one alive.
	/// </summary>
	public void CheckPlayerPosition () {

		if (!graphicRenderer.isVisible && gameManager.GetAlivePlayerCount () > 1) {

			if (notInViewport) {

				if (Time.time - notInViewportStartTime > 2) {
					
					Death ();
					
				}

			} else {

				notInViewportStartTime = Time.time;
				notInViewport = true;

			}

		} else {

			notInViewport = false;

		}

		// Uses the negated tilemap height as the kill floor. For a map 20 high, any y below -20
		// means death.
		float lowestPlayerPosition = -CCGameManager.GetInstance ().tilemap.map.height;
		if(transform.position.y < lowestPlayerPosition) {
			
			Death ();
			
		}


	}

	/// <summary>
	/// Sends the player's box and circle colliders to every PassThrough receiver under the tilemap.
	/// Jump schedules this 1 s after a press and JumpRelease cancels it, so holding jump for a
	/// second drops the player through one-way platforms.
	/// </summary>
	public void PassThroughOneWayPlatform () {

		List<Collider2D> collidersList = new List<Collider2D> ();
		collidersList.Add (boxCollider);
		collidersList.Add (GetComponent<CircleCollider2D> ());
		gameManager.tilemap.gameObject.BroadcastMessage ("PassThrough", collidersList, SendMessageOptions.DontRequireReceiver);

	}

	/// <summary>
	/// jumpBlocked makes each press count once until JumpRelease. After a wall jump,
	/// wallSlideJumpBlocked blocks further jumps for 0.8 s unless grounding or a change of wall
	/// side clears it first.
	/// </summary>
	public void Jump() {

		if (!jumpBlocked) {

			jumpBlocked = true;
			ResetIdleTime ();

			if (!wallSlideJumpBlocked) {
				
				if (grounded || wallSlide) {

					poolManager.Spawn (jumpingParticleEffect, transform.position, Quaternion.identity, gameObject.transform);

					int currentJumpSFX = Random.Range (0, jumpSFX.Length);
					Play3dAudio (jumpSFX [currentJumpSFX]);

					animator.SetBool ("Grounded", false);
					// Zeroing the vertical velocity first makes the jump height the same whether
					// the player is falling or rising.
					rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0f);
					rigidbody2D.AddForce (new Vector2 (0, jumpForce));

					statsManager.PlayerJump ();

					if (wallSlide) {

						wallSlideJumpBlocked = true;
						Invoke ("ResetWallSlideJumpBlocked", 0.8f);

					}

				} else {

					// One air jump per flight. Landing clears doubleJump, and so does the start of
					// a wall slide in Move.
					if (!doubleJump && !grounded) {

						poolManager.Spawn (jumpingParticleEffect, transform.position, Quaternion.identity, gameObject.transform);

						int currentJumpSFX = Random.Range (0, doubleJumpSFX.Length);
						Play3dAudio (doubleJumpSFX [currentJumpSFX]);

						doubleJump = true;
						rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0f);
						rigidbody2D.AddForce (new Vector2 (0, doubleJumpForce));
						animator.SetBool ("DoubleJump", true);

					}

				}

				// This is scheduled even when no jump happened, for example when the air jump is
				// already used, so holding jump still leads to a drop-through.
				if (!IsInvoking ("PassThroughOneWayPlatform")) {

					Invoke ("PassThroughOneWayPlatform", 1f);

				}

			}

		}

	}

	public void ResetWallSlideJumpBlocked () {

		wallSlideJumpBlocked = false;

	}

	public void JumpRelease () {

		if (jumpBlocked) {

			jumpBlocked = false;
			CancelInvoke ("PassThroughOneWayPlatform");

		}

	}

	/// <summary>
	/// The kill counts only when the offender has a CCPlayer component. Setting health to 0 also
	/// refreshes the health bar through the setter.
	/// </summary>
	public void Death (GameObject offender = null) {

		if (offender != null) {

			CCPlayer offenderPlayer = offender.GetComponent<CCPlayer> ();

			if (offenderPlayer != null) {

				offenderPlayer.kills++;

			}

		}

		deaths++;
		health = 0;
		ready = false;

		poolManager.Spawn (deathParticle, transform.position, Quaternion.identity);
		gameObject.SetActive (false);

		deathTime = DEATH_TIME_BASE;
		gameManager.PlayerDies (this);

		SoundManager.PlaySFX (deathSFX);

	}

	/// <summary>
	/// Draws the same rays that CCFixedUpdate and IsGrounded cast, for use in the editor.
	/// </summary>
	void OnDrawGizmos() {
		foreach (Vector2 wallCheck in wallChecks) {
			
			Vector2 startPosition = centerPoint.position;
			Vector2 currentPosition = transform.TransformPoint (wallCheck);
			startPosition.y = currentPosition.y;
			float px = wallCheck.x;
			if(!facingRight) {
				
				px *= -1f;
				
			}
			Gizmos.DrawRay(startPosition, new Vector2(px, 0));
		}
		
		foreach (Vector2 groundCheck in groundChecks) {
			
			Vector2 startPosition = centerPoint.position;
			Vector2 currentPosition = transform.TransformPoint (groundCheck);
			startPosition.x = currentPosition.x;
			Gizmos.DrawRay(startPosition, new Vector2(0, groundCheck.y));
		}
	}

	/// <summary>
	/// Landing restores the air jump and clears the DoubleJump animation flag.
	/// </summary>
	private void Landing () {
		
		grounded = true;
		
		Play3dAudio (landingSFX);
		
		animator.SetBool ("Grounded", true);
		
		doubleJump = false;
		animator.SetBool ("DoubleJump", false);

		poolManager.Spawn (jumpingParticleEffect, transform.position, Quaternion.identity, gameObject.transform);

	}

	/// <summary>
	/// Updates the grounded state first, so Landing or LiftOff fire only on transitions. It then
	/// probes walls in the facing direction.
	/// </summary>
	public override void CCFixedUpdate () {

		base.CCFixedUpdate ();

		if (ready && spawned) {

			if (IsGrounded ()) {

				ResetWallSlideJumpBlocked ();

				if (!grounded) {
			
					Landing ();

				}
		
			} else {
		
				if (grounded) {

					LiftOff ();

				}

			}

			Vector3 direction = Vector3.right;
			if (!facingRight) {

				direction *= -1f;

			}
		
			// Both flags are cleared each step. The first hit whose collision is not ignored ends
			// the scan, even if its tag sets neither flag.
			wallInFront = false;
			slopeInFront = false;
			foreach (Vector2 wallCheck in wallChecks) {
			
				Vector2 startPosition = centerPoint.position;
				Vector2 currentPosition = transform.TransformPoint (wallCheck);
				startPosition.y = currentPosition.y;

				RaycastHit2D raycast = Physics2D.Raycast (startPosition, direction, wallCheck.x, whatIsWall);
				if (raycast.collider != null) {

					if (!Physics2D.GetIgnoreCollision (boxCollider, raycast.collider)) {

						if (raycast.collider.tag == "CollisionGround") {
						
							wallInFront = true;
						
						} else if (raycast.collider.tag == "CollisionPolygon") {

							slopeInFront = true;

						}

						break;

					}

				}
			
			}

			// canWallSlide changes only when the computed state differs from the wallSlide flag
			// that Move maintains.
			bool newWallSlide = wallInFront && !grounded;
			if (newWallSlide != wallSlide) {

				canWallSlide = newWallSlide;

			}

		}

	}

	private void LiftOff () {
		
		grounded = false;
		
		animator.SetBool ("Grounded", false);
		
	}


	/// <summary>
	/// A hit counts only if its collision with the box collider is not ignored. A one-way platform
	/// counts only while the player is not rising, so jumping up through one does not land the
	/// player.
	/// </summary>
	private bool IsGrounded () {
		
		foreach (Vector2 groundCheck in groundChecks) {
			
			Vector2 startPosition = centerPoint.position;
			Vector2 currentPosition = transform.TransformPoint (groundCheck);
			startPosition.x = currentPosition.x;

			RaycastHit2D[] raycasts = Physics2D.RaycastAll (startPosition, Vector2.up, groundCheck.y, whatIsGround);

			foreach (RaycastHit2D raycast in raycasts) {

				if (raycast.collider != null && !Physics2D.GetIgnoreCollision (boxCollider, raycast.collider)) {

					if (raycast.collider.GetComponent<CCOneWayPlatform> () == null) {
						
						return true;

					} else {

						if (rigidbody2D.velocity.y <= 0.0f) {
						
							return true;

						}

					}

				}

			}

		}

		return false;
		
	}

	public void FootstepsParticleEffect () {
		
		poolManager.Spawn (footStepParticleEffect, transform.position, Quaternion.identity, gameObject.transform);
		
	}

	public void WallSlideParticleEffect () {

		Vector3 wallSlideParticleEffectPosition = transform.position;
		wallSlideParticleEffectPosition.x += facingRight ? 0.5f : -0.5f;
		wallSlideParticleEffectPosition.y +=0.5f;
		poolManager.Spawn (footStepParticleEffect, wallSlideParticleEffectPosition, Quaternion.identity, gameObject.transform);
		
	}

	/// <summary>
	/// Plays one footstep clip at a time. The finish callback releases the lock and advances the
	/// clip index.
	/// </summary>
	public void Footsteps () {
		
		if (!footstepPlaying) {
			
			footstepPlaying = true;
			
			AudioClip footstep = footstepSFX [currentFootstep];
			Play3dAudioWithCallback (footstep, finishFootstep);
			
		}
		
	}
	
	public void finishFootstep () {
		
		footstepPlaying = false;
		
		// Cycles through the clips and wraps around, so three clips play as 0, 1, 2, 0.
		if (currentFootstep < footstepSFX.Length - 1) {
			
			currentFootstep++;
			
		} else {
			
			currentFootstep = 0;
			
		}
		
	}

	/// <summary>
	/// While shooting, facing is frozen and "backwards" is set for leftward input. Otherwise the
	/// input direction flips the player.
	/// </summary>
	public void Move(float move) {

		if (!shooting) {

			animator.SetBool ("backwards", false);
			FlipPlayer (move);

		} else {

			animator.SetBool ("backwards", move < 0);

		}

		if (ready) {

			float vSpeed = rigidbody2D.velocity.y;
			// Footsteps sound only at full input, where the absolute value is exactly 1, and only
			// while grounded.
			if (Mathf.Abs (move) == 1f && grounded) {
			
				Footsteps ();

			}

			if (move != 0) {

				ResetIdleTime ();

			}

			animator.SetFloat ("hSpeed", Mathf.Abs (move));
			animator.SetFloat ("vSpeed", vSpeed);
		
			if (!wallInFront) {

				if (move != 0) {

					// Force is added only below maxHSpeed, so the cap is soft. The force is right
					// * accel * deltaTime * move, so 100 * 0.02 * 0.5 gives 1. A slope ahead swaps
					// in accelerateOnSlope.
					if(Mathf.Abs(rigidbody2D.velocity.x) < maxHSpeed) {

						float accelerateForce = IsGrounded () ? accelerate : accelerateInAir;
						Vector2 force = Vector2.right * accelerateForce * Time.deltaTime * move;
						if (slopeInFront) {
						
							force = Vector2.right * accelerateOnSlope * Time.deltaTime * move;

						}
						rigidbody2D.AddRelativeForce (force);

					}

				}
				wallSlide = false;
				animator.SetBool ("WallSlide", false);
			
			} else {

				// Sliding needs a wall ahead, input, a downward velocity and canWallSlide.
				// Starting a slide gives back the air jump.
				if (canWallSlide && move != 0 && vSpeed < 0) {

					if(!wallSlide) {
					
						doubleJump = false;

					}

					animator.SetBool ("WallSlide", true);
					animator.SetBool ("DoubleJump", false);

					wallSlide = true;
					// Turning to the other wall side clears the wall-jump block, so the player can
					// jump between facing walls.
					if(facingRight != wallSlideFacingRight) {
						
						ResetWallSlideJumpBlocked();

					}
					wallSlideFacingRight = facingRight;

				
					// A small upward force each call slows the slide.
					rigidbody2D.AddRelativeForce (new Vector2 (0f, 25f));

					if (!IsInvoking ("WallSlideParticleEffect")) {
						
						Invoke ("WallSlideParticleEffect", 0.1f);

					}
				
				} else {

					animator.SetBool ("WallSlide", false);
					wallSlide = false;

				}

			}

			if (wallInFront) {

				// Horizontal velocity is zeroed while a wall is ahead, so input cannot push into
				// it.
				rigidbody2D.velocity = new Vector2 (0, vSpeed);

			}
			
			
			// The recoil flag actually tracks grounded speed above half of maxHSpeed (3.5 by
			// default). It drives the animator and spawns footstep dust every 0.1 s.
			if (Mathf.Abs (rigidbody2D.velocity.x) > maxHSpeed / 2.0f && grounded) {
				
				recoil = true;

				if (!IsInvoking ("FootstepsParticleEffect")) {
					
					Invoke ("FootstepsParticleEffect", 0.1f);
					
				}
				
			} else {
				
				recoil = false;
				
			}

		}


	}

	/// <summary>
	/// Declared with new, so only calls made through a CCPlayer reference rotate the health bar. It
	/// turns the bar 180° on y from the player's rotation.
	/// </summary>
	public new void Flip () {
	
		base.Flip ();

		Vector3 healthBarRotation = this.transform.rotation.eulerAngles;
		healthBarRotation.y -= 180;
		healthBar.transform.rotation =	Quaternion.Euler(healthBarRotation);

	}
	
	private void FlipPlayer (float move) {

		if (move > 0f && !facingRight) {
			
			Flip ();
			
		} else {
			
			if (move < 0f && facingRight) {
				
				Flip ();
				
			}
			
		}
		
	}

	/// <summary>
	/// Passes the opposite of the player's facing as the direction flag.
	/// </summary>
	public void Hit (float damage) {

		Hit (damage, !facingRight, null);

	}

	public override void Hit (float damage, bool facingRight, GameObject offender) {

		// true picks (800, 500) and false picks (-800, -500).
		Hit (damage, facingRight ? forceOnHit : -forceOnHit, Vector2.zero, offender);

	}

	public void Hit (float damage, Vector2 force) {

		Hit (damage, force, Vector2.zero, null);

	}

	/// <summary>
	/// Works only while the player is on the hittable layer. metalMode skips the knockback but not
	/// the damage. Outside DEATHMATCH, a surviving player gets notHittableTimer seconds on the
	/// non-hittable layer.
	/// </summary>
	public void Hit (float damage, Vector2 force, Vector2 contactPoint, GameObject offender) {

		if (gameObject.layer == LayerMask.NameToLayer (hittableLayer)) {

			int currentHurtSfx = Random.Range (0, hurtSFX.Length);

			ResetIdleTime ();

			Play3dAudio (hurtSFX [currentHurtSfx]);
			if (!metalMode) {

				rigidbody2D.AddForceAtPosition (force, contactPoint);
			
			}

			poolManager.Spawn (hitParticle, transform.position, Quaternion.identity, gameObject.transform);

			health -= damage;
			gameManager.statsManager.PlayerTakeDamage (damage);
			if (health <= 0)
			{
			
				Death (offender);
			
			} else {

				if (CCGameManager.GetInstance ().gameMode != CCGameManager.GameMode.DEATHMATCH) {

					MakeNotHittable ();

				}

			}

			CCGuiManager.GetInstance ().FadeInAndOutHitOverlay ();

		}

	}
	
	/// <summary>
	/// Swaps layers to block hits, tints the spine, and schedules MakeHittable to undo both.
	/// </summary>
	public void MakeNotHittable () {

		if (playerSpine) {

			playerSpine.FlashToColor (flashColor);

		}

		gameObject.layer = LayerMask.NameToLayer (notHittableLayer);
		Invoke ("MakeHittable", notHittableTimer);

	}

	public void MakeHittable () {
		
		if (playerSpine) {
			
			playerSpine.ResetColor ();
			
		}

		gameObject.layer = LayerMask.NameToLayer (hittableLayer);


	}

	/// <summary>
	/// Only spawns a hit particle for "Bullet" collisions. The damage itself comes through Hit.
	/// </summary>
	protected void OnCollisionEnter2D(Collision2D coll) {

		base.OnCollisionEnter2D (coll);

		if (coll.collider.tag == "Bullet") {

			poolManager.Spawn (hitParticle, transform.position, Quaternion.identity, gameObject.transform);

		}

	}

	public void CollectItemBox (GameObject item) {

	}

	/// <summary>
	/// Freezes the body while the game is paused. Spawn is where it turns non-kinematic again.
	/// </summary>
	public override void OnPause () {

		rigidbody2D.isKinematic = true;

	}

}
