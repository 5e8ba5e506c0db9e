using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Each test builds a small scene with the example's Level, runs frames through the engine stand-in and reads the objects.
public class GameTests
{
	/// <summary>
	/// Test-only map class. Its three marked fields are ones a map property may set, while unmarked
	/// keeps its initial 1 so that a map value given for it can be shown not to land.
	/// </summary>
	public class Probe : CCObject
	{
		[CCMapProperty]
		public Vector2 offset;
		[CCMapProperty]
		public int count;
		[CCMapProperty]
		public string label;
		public float unmarked = 1;
	}

	/// <summary>
	/// xUnit builds a new GameTests for each test, so this runs once per test. Tests pause the game
	/// through it, switch its sound and game mode and read its stats.
	/// </summary>
	CCGameManager manager = Level.GameManager();

	/// <summary>
	/// Returns null when no source is playing the clip; the tests use that as "not playing".
	/// </summary>
	static AudioSource Source(AudioClip clip)
	{
		return Object.FindObjectsOfType<AudioSource>().FirstOrDefault(source => source.clip == clip && source.isPlaying);
	}

	[Fact]
	public void MapObjectGetsItsFieldsTargetsPositionAndSizeFromTheMap()
	{
		CCObject target = Level.MapObject<CCObject>("Target", 5, -5, 1, 1);
		CCObject hidden = Level.MapObject<CCObject>("Hidden", 1, -1, 1, 1, "deactivated", "true");
		Probe probe = Level.MapObject<Probe>("Probe", 3, -4, 2, 1, "offset", "1.5,-2", "count", "7", "label", "door",
			"facingRight", "false", "resize", "1.5", "target", "Target", "targetLaterDelay", "250");
		// German formatting uses a comma as the decimal separator. "1.5,-2" and "1.5" only give
		// the asserted values if map strings are parsed independently of the current culture. The
		// finally restores the culture even if the frame throws.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Scene.RunFrame();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(new Vector2(1.5f, -2), probe.offset);
		Assert.Equal(7, probe.count);
		Assert.Equal("door", probe.label);
		Assert.False(probe.facingRight);
		// The map coordinates (3, -4) given to MapObject are expected as the world position.
		Assert.Equal(new Vector3(3, -4, 0), probe.transform.position);
		// resize 1.5 is expected as a uniform scale on all three axes.
		Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), probe.transform.localScale);
		// A bare "target" key is expected under the name "Default". In targetLaterDelay the middle
		// part, "Later", is expected to key the delay, 250.
		Assert.Same(target, probe.targetObjects["Default"]);
		Assert.Equal(250, probe.targetDelays["Later"]);
		// The "deactivated" property set to "true" must leave the object inactive after the first
		// frame.
		Assert.False(hidden.gameObject.activeSelf);
	}

	[Fact]
	public void ReflectionSetsOnlyMarkedFieldsAndWarnsOfUnknownOnesUnlessIgnored()
	{
		// Console output is captured because the warnings are only observable as logged text.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// unmarked exists but lacks [CCMapProperty], and missing does not exist at all; each is
		// expected to produce its own warning naming Probe.
		Probe probe = Level.MapObject<Probe>("Probe", 1, -1, 1, 1, "unmarked", "5", "missing", "1");
		// The same unknown key on a CCSpawnPoint must log nothing, so warnings are expected to be
		// suppressed for that class.
		Level.MapObject<CCSpawnPoint>("Quiet", 2, -1, 1, 1, "missing", "1");
		Scene.RunFrame();
		Console.SetOut(console);
		Assert.Equal(1, probe.unmarked);
		Assert.Contains("field \"unmarked\" in class \"Probe\" is not marked", log.ToString());
		Assert.Contains("cannot find field \"missing\" in class \"Probe\"", log.ToString());
		Assert.DoesNotContain("CCSpawnPoint", log.ToString());
	}

	[Fact]
	public void TriggerRunsItselfAndTriggersItsTargetsAtOnceOrAfterTheirDelay()
	{
		CCSpawnPoint now = Level.MapObject<CCSpawnPoint>("Now", 1, -1, 1, 1, "spawnStartDelay", "100");
		CCSpawnPoint later = Level.MapObject<CCSpawnPoint>("Later", 2, -1, 1, 1, "spawnStartDelay", "100");
		CCSpawnPoint source = Level.MapObject<CCSpawnPoint>("Source", 3, -1, 1, 1, "spawnStartDelay", "100",
			"targetA", "Now", "targetB", "Later", "targetBDelay", "100");
		Scene.RunFrame();
		// Source lists Now with no delay and Later with targetBDelay 100. Triggering must activate
		// Source and Now at once, leave Later deactivated, and have activated it within the next
		// five frames.
		source.Trigger();
		Assert.False(source.deactivated);
		Assert.False(now.deactivated);
		Assert.True(later.deactivated);
		Scene.RunFrames(5);
		Assert.False(later.deactivated);
	}

	[Fact]
	public void PauseStopsUpdatesBodiesAndAnimatorsAndResumeUndoesIt()
	{
		// spawnDelay 0.1 is short enough that 20 paused frames would spawn if pausing did not stop
		// the spawner.
		CCSpawnPoint spawner = Level.SpawnPoint("Spawner", 5, -5, "spawnObject", "Enemy", "spawnDelay", "0.1");
		CCEnemy moving = Level.MapObject<CCEnemy>("Moving", 6, -5, 1, 1);
		moving.gameObject.AddComponent<Rigidbody2D>();
		moving.gameObject.AddComponent<Animator>();
		CCEnemy floating = Level.MapObject<CCEnemy>("Floating", 7, -5, 1, 1);
		floating.gameObject.AddComponent<Rigidbody2D>();
		// CCIgnorePauseKinematic marks this body as one that pausing must leave non-kinematic, as
		// the assertion at 283 checks.
		floating.gameObject.AddComponent<CCIgnorePauseKinematic>();
		Scene.RunFrame();
		manager.SetPaused(true);
		Scene.RunFrames(20);
		// Two enemies are placed by hand, so a count of 2 after 20 paused frames means nothing was
		// spawned while paused.
		Assert.Equal(2, Object.FindObjectsOfType<CCEnemy>().Length);
		Assert.False(spawner.enabled);
		Assert.True(moving.rigidbody2D.isKinematic);
		Assert.False(moving.animator.enabled);
		Assert.False(floating.rigidbody2D.isKinematic);
		manager.SetPaused(false);
		Scene.RunFrames(5);
		// Five unpaused frames are expected to be enough for the 0.1 second spawn delay, which
		// raises the count to 3.
		Assert.Equal(3, Object.FindObjectsOfType<CCEnemy>().Length);
		Assert.True(spawner.enabled);
		Assert.False(moving.rigidbody2D.isKinematic);
		Assert.True(moving.animator.enabled);
	}

	[Fact]
	public void ObjectLeavingTheMapGoesBackToThePoolForTheNextSpawnAndCCDestroyWaitsItsDelay()
	{
		CCEnemy prefab = Scene.Prefab(Level.Child("Enemy").AddComponent<CCEnemy>());
		CCObject first = manager.poolManager.Spawn(prefab, null);
		// Moved outside the map; the next frame is expected to return it to the pool, inactive and
		// parented under the pool manager.
		first.transform.position = new Vector2(-1, -5);
		Scene.RunFrame();
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(manager.poolManager.transform, first.transform.parent);
		// Spawning the same prefab again is expected to reuse the pooled instance rather than
		// create a new one.
		Assert.Same(first, manager.poolManager.Spawn(prefab, null));
		first.transform.position = new Vector2(5, -5);
		// With a 0.5 second delay the object is expected to stay active through 20 frames and to
		// be pooled by 30, so the delay falls between those counts.
		first.CCDestroy(0.5f);
		Scene.RunFrames(20);
		Assert.True(first.gameObject.activeSelf);
		Scene.RunFrames(10);
		Assert.False(first.gameObject.activeSelf);
	}

	[Fact]
	public void Play3dAudioPlaysAtTheObjectUnlessSoundIsOffAndCallsBackWhenTheClipEnds()
	{
		CCObject speaker = Level.MapObject<CCObject>("Speaker", 4, -3, 1, 1);
		// Beep lasts 0.1 seconds; it is the clip whose end is timed by the callback check below.
		AudioClip beep = Level.Clip("Beep", 0.1f), mute = Level.Clip("Mute");
		speaker.Play3dAudio(beep);
		Assert.Equal(speaker.transform.position, Source(beep).transform.position);
		manager.soundEnabled = false;
		// With sound disabled, no source may be left playing the clip.
		speaker.Play3dAudio(mute);
		Assert.Null(Source(mute));
		manager.soundEnabled = true;
		bool ended = false;
		speaker.Play3dAudioWithCallback(beep, () => ended = true);
		// The 0.1 second clip must not have ended after four frames and must have ended after six.
		Scene.RunFrames(4);
		Assert.False(ended);
		Scene.RunFrames(2);
		Assert.True(ended);
	}

	[Fact]
	public void PlatformCrumblesUnderAPlayerWithItsSoundsFallsAndIsBackTwoSecondsLater()
	{
		CCPlatform platform = Level.Platform("Platform", 10, -10, "interval", "0.2");
		CCPlayer player = Level.Player("Player", 11, -9);
		Scene.RunFrame();
		// The player lands on the platform; with interval 0.2 the crumble stages are expected to
		// follow each other at that spacing.
		Scene.Collide("OnCollisionEnter2D", player.boxCollider, platform.GetComponent<BoxCollider2D>());
		Scene.RunFrames(15);
		// After 15 frames the platform shows its second state and plays that state's sound, and
		// still has no body. Unity's Object-to-bool conversion makes a missing body false.
		Assert.Same(platform.states[1], platform.spriteRenderer.sprite);
		Assert.NotNull(Source(platform.statesSFX[1]));
		Assert.False(platform.rigidbody2D);
		Scene.RunFrames(10);
		// After 25 frames in total it reaches the third state and gains a body, so it can fall.
		Assert.Same(platform.states[2], platform.spriteRenderer.sprite);
		Assert.True(platform.rigidbody2D);
		// Moving the platform down to -16 makes it fall. After 100 frames it must be back in its
		// first state, without a body, at its map position (10, -10).
		platform.transform.position = new Vector2(10, -16);
		Scene.RunFrames(100);
		Assert.Same(platform.states[0], platform.spriteRenderer.sprite);
		Assert.False(platform.rigidbody2D);
		Assert.Equal(new Vector3(10, -10, 0), platform.transform.position);
	}

	[Fact]
	public void OneWayPlatformLetsBodiesInsideOrBelowPassAndPassThroughDropsThoseOnIt()
	{
		CCOneWayPlatform platform = Level.OneWayPlatform("OneWay", 10, -10);
		CCPlayer below = Level.Player("Below", 11, -10.6f);
		CCPlayer above = Level.Player("Above", 12, -10);
		Scene.RunFrames(2);
		// The collider is expected to be 3 wide and 0.5 tall, centred at (1.5, -0.25). That makes
		// it span 0 to 3 in x and -0.5 to 0 in y, so its top edge is at the platform's y.
		Assert.Equal(new Vector2(3, 0.5f), platform.boxCollider.size);
		Assert.Equal(new Vector2(1.5f, -0.25f), platform.boxCollider.center);
		// Below stands at y -10.6, under the platform, so its collisions with the platform are
		// expected to be ignored; Above, level with the top, keeps them.
		Assert.True(Physics2D.GetIgnoreCollision(below.boxCollider, platform.boxCollider));
		Assert.False(Physics2D.GetIgnoreCollision(above.boxCollider, platform.boxCollider));
		Scene.Collide("OnCollisionEnter2D", above.boxCollider, platform.boxCollider);
		// Passing through needs a preceding collision enter, so the platform knows the player is
		// standing on it.
		above.PassThroughOneWayPlatform();
		Assert.True(Physics2D.GetIgnoreCollision(above.boxCollider, platform.boxCollider));
	}

	[Fact]
	public void ParallaxScrollsWithTimeAndRestoresItsOffsetWhenDisabled()
	{
		CCParallax parallax = Level.Parallax(0.5f);
		Scene.RunFrames(10);
		// After ten frames at speed 0.5 the horizontal texture offset is expected to be 0.1,
		// compared to four decimals.
		Assert.Equal(0.1f, parallax.renderer.sharedMaterial.GetTextureOffset("_MainTex").x, 4);
		parallax.enabled = false;
		// Disabling must put back the offset (0, 0.5) at once, without waiting for another frame.
		Assert.Equal(new Vector2(0, 0.5f), parallax.renderer.sharedMaterial.GetTextureOffset("_MainTex"));
	}

	[Fact]
	public void ResetPlayerIsWholeArmedHiddenAndKinematicUntilItsFirstUnpausedUpdate()
	{
		CCPlayer player = Level.Player("Player", 5, -18);
		Scene.RunFrame();
		// Health is lowered first, so restoring it to MAX_HEALTH is visible.
		player.Hit(0.5f);
		manager.SetPaused(true);
		player.Reset();
		Assert.Equal(player.MAX_HEALTH, player.health);
		Assert.Same(player.weaponSlot, player.weapon.transform.parent);
		Assert.False(player.playerSpine.meshRenderer.enabled);
		Assert.False(player.healthBar.enabled);
		Assert.True(player.rigidbody2D.isKinematic);
		// While paused the player must stay unspawned, hidden and kinematic; three frames show
		// that Reset alone does not spawn it.
		Scene.RunFrames(3);
		Assert.False(player.spawned);
		manager.SetPaused(false);
		// The first unpaused frame completes the spawn and shows the model and health bar again.
		Scene.RunFrame();
		Assert.True(player.spawned);
		Assert.True(player.playerSpine.meshRenderer.enabled);
		Assert.True(player.healthBar.enabled);
	}

	[Fact]
	public void MoveAcceleratesToTopSpeedTurnsTheWayItGoesAndWallSlidesWhileFalling()
	{
		CCPlayer player = Level.Player("Player", 5, -18);
		// A very high acceleration reaches top speed within ten frames; the asserted 8 is
		// therefore the speed cap.
		player.accelerate = 5000;
		Scene.RunFrame();
		for (int i = 0; i < 10; i++)
		{
			player.Move(1);
			Scene.RunFrame();
		}
		Assert.Equal(8, player.rigidbody2D.velocity.x, 4);
		player.Move(-1);
		Assert.False(player.facingRight);
		// Turning left rotates the player 180° about y, while the health bar's world rotation
		// stays at 0 so the bar is not mirrored.
		Assert.Equal(180, player.transform.rotation.eulerAngles.y, 3);
		Assert.Equal(0, player.healthBar.transform.rotation.eulerAngles.y, 3);
		// The wall spans x 2.5 to 3.5 in the world. The player at x 4, moving left and falling at
		// -3, presses into it.
		Level.Solid("Wall", 3, -15, 1, 10);
		player.transform.position = new Vector2(4, -12);
		player.rigidbody2D.velocity = new Vector2(-5, -3);
		Scene.RunFrame();
		player.Move(-1);
		Assert.True(player.animator.GetBool("WallSlide"));
		// Wall sliding zeroes the horizontal speed and leaves the fall speed of -3 unchanged.
		Assert.Equal(new Vector2(0, -3), player.rigidbody2D.velocity);
	}

	[Fact]
	public void JumpLiftsCountsAndDoubleJumpsOnceInTheAirUntilItLands()
	{
		CCPlayer player = Level.Player("Player", 5, -18);
		Scene.RunFrames(2);
		Assert.True(player.grounded);
		player.Jump();
		player.JumpRelease();
		// A ground jump sets the upward speed to 14 and is counted.
		Assert.Equal(14, player.rigidbody2D.velocity.y, 4);
		Assert.Equal(1, manager.statsManager.jumps);
		// Lifting the player to -15 leaves it airborne after a frame, so the next Jump is the
		// double jump, at 16.
		player.transform.position = new Vector2(5, -15);
		Scene.RunFrame();
		player.Jump();
		player.JumpRelease();
		Assert.Equal(16, player.rigidbody2D.velocity.y, 4);
		player.rigidbody2D.velocity = Vector2.zero;
		player.Jump();
		player.JumpRelease();
		// A third jump in the air must do nothing; the zeroed velocity stays 0.
		Assert.Equal(0, player.rigidbody2D.velocity.y);
		player.transform.position = new Vector2(5, -18);
		Scene.RunFrame();
		player.Jump();
		// Back on the ground the jump is available again. jumps is only 2 after three accepted
		// jumps, so not every jump is expected to be counted.
		Assert.Equal(14, player.rigidbody2D.velocity.y, 4);
		Assert.Equal(2, manager.statsManager.jumps);
	}

	[Fact]
	public void GroundChecksCountAOneWayPlatformOnlyWhileThePlayerFalls()
	{
		Level.OneWayPlatform("OneWay", 10, -14);
		CCPlayer player = Level.Player("Player", 11, -14);
		Scene.RunFrames(2);
		Assert.True(player.grounded);
		// Rising at 1 unit per second makes the one-way platform no longer count as ground.
		player.rigidbody2D.velocity = new Vector2(0, 1);
		Scene.RunFrame();
		Assert.False(player.grounded);
	}

	[Fact]
	public void HoldingJumpForASecondOnAOneWayPlatformDropsThroughIt()
	{
		CCOneWayPlatform platform = Level.OneWayPlatform("OneWay", 10, -14);
		CCPlayer player = Level.Player("Player", 11, -14);
		Scene.RunFrame();
		Scene.Collide("OnCollisionEnter2D", player.boxCollider, platform.boxCollider);
		player.Jump();
		// Jump is held, never released. The drop must not have happened after 45 frames and must
		// have happened after 55, which brackets the one-second hold.
		Scene.RunFrames(45);
		Assert.False(Physics2D.GetIgnoreCollision(player.boxCollider, platform.boxCollider));
		Scene.RunFrames(10);
		Assert.True(Physics2D.GetIgnoreCollision(player.boxCollider, platform.boxCollider));
	}

	[Fact]
	public void ShootFiresOncePerIntervalWithRecoilAndCollectWeaponSwapsTheWeapon()
	{
		CCPlayer player = Level.Player("Player", 5, -18);
		Scene.RunFrame();
		player.Shoot();
		// An immediate second shot falls inside the fire interval and must be ignored, so shots
		// stays at 1.
		player.Shoot();
		Assert.Equal(1, manager.statsManager.shots);
		// The recoil pushes a player facing right back to an x speed of -2, while the single
		// bullet flies toward +x.
		Assert.Equal(-2, player.rigidbody2D.velocity.x, 4);
		Assert.True(Assert.Single(Object.FindObjectsOfType<CCBullet>()).rigidbody2D.velocity.x > 0);
		Assert.Equal(Animator.StringToHash("PistolShoot"), player.playerSpine.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash);
		Scene.RunFrames(10);
		// Ten frames later the interval has passed and the shot counts.
		player.Shoot();
		Assert.Equal(2, manager.statsManager.shots);
		CCWeapon pistol = player.weapon, rifle = (CCWeapon)Object.Instantiate(Level.Weapon("Rifle"));
		player.CollectWeapon(rifle);
		// Collecting a weapon deactivates the old one, puts the new one in the weapon slot and
		// names it on the Spine model.
		Assert.False(pistol.gameObject.activeSelf);
		Assert.Same(player.weaponSlot, rifle.transform.parent);
		Assert.Equal("Rifle", player.playerSpine.weapon);
	}

	[Fact]
	public void HitLowersHealthFadesTheBarsAndOutsideDeathmatchLeavesThePlayerUnhittableForAWhile()
	{
		CCPlayer player = Level.Player("Player", 5, -18);
		Material bar = player.healthBar.sharedMaterial, overlay = CCGuiManager.GetInstance().hitOverlay.GetComponent<Renderer>().sharedMaterial;
		// 150 frames give the health bar time to fade out after the player appears.
		Scene.RunFrames(150);
		Assert.Equal(0, bar.color.a);
		manager.gameMode = CCGameManager.GameMode.COOP;
		player.Hit(0.3f);
		// In COOP the second hit falls inside the unhittable window: health 1 − 0.3 = 0.7, and
		// only 0.3 damage is recorded.
		player.Hit(0.3f);
		Assert.Equal(0.7f, player.health, 4);
		Assert.Same(player.healthBarState[2], player.healthBar.sprite);
		Assert.Equal(0.3f, manager.statsManager.damageTaken, 4);
		Assert.Equal(player.flashColor, player.playerSpine.meshRenderer.sharedMaterial.color);
		Scene.RunFrames(5);
		// The hit overlay is expected to be fully shown 5 frames after the hit, the bar 15 frames
		// after it, and both faded out again along with the flash by frame 115.
		Assert.Equal(1, overlay.color.a, 3);
		Scene.RunFrames(10);
		Assert.Equal(1, bar.color.a);
		Scene.RunFrames(100);
		Assert.Equal(0, bar.color.a);
		Assert.Equal(0, overlay.color.a);
		Assert.Equal(Color.white, player.playerSpine.meshRenderer.sharedMaterial.color);
		manager.gameMode = CCGameManager.GameMode.DEATHMATCH;
		player.Hit(0.3f);
		// DEATHMATCH has no unhittable window, so both hits land: 0.7 − 0.3 − 0.3 = 0.1.
		player.Hit(0.3f);
		Assert.Equal(0.1f, player.health, 4);
	}

	[Fact]
	public void LethalHitCreditsTheOffenderAndThePlayerComesBackAtASpawnPosition()
	{
		CCPlayer victim = Level.Player("Victim", 5, -18), killer = Level.Player("Killer", 8, -18);
		CCPlayerSpawnPosition spawn = Level.MapObject<CCPlayerSpawnPosition>("Spawn", 20, -18, 1, 1);
		Scene.RunFrame();
		// A lethal hit carrying the killer's object credits the killer with a kill and the victim
		// with a death. That leaves one living player.
		victim.Hit(1, true, killer.gameObject);
		Assert.Equal(1, killer.kills);
		Assert.Equal(1, victim.deaths);
		Assert.Equal(1, manager.GetAlivePlayerCount());
		// After 51 frames the victim must be back, active at the only spawn position, (20, -18),
		// with full health.
		Scene.RunFrames(51);
		Assert.True(victim.gameObject.activeSelf);
		Assert.Equal(spawn.transform.position, victim.transform.position);
		Assert.Equal(victim.MAX_HEALTH, victim.health);
	}

	[Fact]
	public void PlayerOffScreenForOverTwoSecondsWhileAnotherIsAliveDiesAndSoDoesOneBelowTheMap()
	{
		CCPlayer away = Level.Player("Away", 5, -18), fallen = Level.Player("Fallen", 8, -18);
		Level.MapObject<CCPlayerSpawnPosition>("Spawn", 20, -18, 1, 1);
		Scene.RunFrame();
		// Only this player is off screen, while Fallen stays alive and visible. 100 frames must
		// not yet kill it; 105 must.
		away.graphicRenderer.isVisible = false;
		Scene.RunFrames(100);
		Assert.Equal(0, away.deaths);
		Scene.RunFrames(5);
		Assert.Equal(1, away.deaths);
		// y -21 lies below the map, so a single frame is expected to kill the player.
		fallen.transform.position = new Vector2(8, -21);
		Scene.RunFrame();
		Assert.Equal(1, fallen.deaths);
	}

	[Fact]
	public void SoundEffectAutoPlaysLoopsStopsTheMusicAndPlaysOnTrigger()
	{
		Level.SoundEffect("Once", 1, -1, 0.5f, "sound", "Once", "autoPlay", "true", "stopBackgroundMusic", "true");
		Level.SoundEffect("Loop", 2, -1, 0.5f, "sound", "Loop", "autoPlay", "true", "looping", "true");
		CCSoundEffect triggered = Level.SoundEffect("Triggered", 3, -1, 0.5f, "sound", "Triggered");
		Scene.RunFrame();
		Assert.NotNull(Source(Resources.Load<AudioClip>("Once")));
		// stopBackgroundMusic must stop the manager's music as soon as the effect starts.
		Assert.False(manager.audio.isPlaying);
		Scene.RunFrames(30);
		// After 30 frames the one-shot clip has ended, the looping one is still playing and the
		// untriggered one has not started.
		Assert.Null(Source(Resources.Load<AudioClip>("Once")));
		Assert.NotNull(Source(Resources.Load<AudioClip>("Loop")));
		Assert.Null(Source(Resources.Load<AudioClip>("Triggered")));
		triggered.Trigger();
		Assert.NotNull(Source(Resources.Load<AudioClip>("Triggered")));
	}

	[Fact]
	public void SpawnPointSpawnsByDelayWhileUnderItsMaxUntilItsRepeatAndTriggerTogglesIt()
	{
		CCSpawnPoint spawner = Level.SpawnPoint("Spawner", 5, -5, "spawnObject", "Enemy", "spawnStartDelay", "0.2",
			"spawnDelay", "0.5", "spawnMax", "2", "spawnRepeat", "3", "facingRight", "false");
		// spawnStartDelay 0.2 is expected to end between frame 10 and frame 14, when the first
		// enemy appears facing left as set.
		Scene.RunFrames(10);
		Assert.Equal(0, spawner.transform.childCount);
		Scene.RunFrames(4);
		CCEnemy first = spawner.transform.GetChild(0).GetComponent<CCEnemy>();
		Assert.False(first.facingRight);
		Scene.RunFrames(30);
		// spawnDelay 0.5 adds a second enemy within 30 frames. spawnMax 2 then keeps the count at
		// 2 for another 30.
		Assert.Equal(2, spawner.transform.childCount);
		Scene.RunFrames(30);
		Assert.Equal(2, spawner.transform.childCount);
		first.CCDestroy();
		Scene.RunFrame();
		// One frame after the first CCDestroy the spawner still has two children.
		Assert.Equal(2, spawner.transform.childCount);
		first.CCDestroy();
		Scene.RunFrames(30);
		// A second CCDestroy on the same enemy leaves one child, with no refill for 30 frames;
		// only Trigger brings the count back to 2.
		Assert.Equal(1, spawner.transform.childCount);
		spawner.Trigger();
		Scene.RunFrames(30);
		Assert.Equal(2, spawner.transform.childCount);
	}

	[Fact]
	public void StoneCageTrapOpensOnAPlayerItsStonesHitThenGoAndItReloadsClosed()
	{
		CCStoneCageTrap trap = Level.StoneCageTrap("Trap", 10, -10, "stoneDamage", "0.25");
		CCEnemy enemy = Level.MapObject<CCEnemy>("Enemy", 14, -18, 1, 1);
		enemy.gameObject.tag = "Enemy";
		CCPlayer player = Level.Player("Player", 10, -15);
		Scene.RunFrames(2);
		// With the player beneath it, the trap opens and its stones fall, so they are no longer
		// kinematic.
		Assert.Same(trap.openSprite, trap.spriteRenderer.sprite);
		CCStoneCageTrapStone[] stones = trap.transform.GetComponentsInChildren<CCStoneCageTrapStone>();
		Assert.All(stones, stone => Assert.False(stone.rigidbody2D.isKinematic));
		Scene.Collide("OnCollisionEnter2D", stones[0].GetComponent<BoxCollider2D>(), player.boxCollider);
		// The enemy gets a box collider here so the stone has something to hit. Stone 2 hits
		// whatever box collider the scene lists first.
		Scene.Collide("OnCollisionEnter2D", stones[1].GetComponent<BoxCollider2D>(), enemy.gameObject.AddComponent<BoxCollider2D>());
		Scene.Collide("OnCollisionEnter2D", stones[2].GetComponent<BoxCollider2D>(), Object.FindObjectsOfType<BoxCollider2D>()[0]);
		player.transform.position = new Vector2(20, -18);
		Scene.RunFrame();
		// Both victims start at health 1 and take stoneDamage 0.25, leaving 0.75. Every stone is
		// gone, which Unity's Object-to-bool conversion reports as false.
		Assert.Equal(0.75f, player.health, 4);
		Assert.Equal(0.75f, enemy.health, 4);
		Assert.All(stones, stone => Assert.False(stone));
		Scene.RunFrames(100);
		// After 100 more frames the trap shows its closed sprite again, holding three kinematic
		// stones.
		Assert.Same(trap.closeSprite, trap.spriteRenderer.sprite);
		Assert.All(trap.transform.GetComponentsInChildren<CCStoneCageTrapStone>(), stone => Assert.True(stone.rigidbody2D.isKinematic));
		Assert.Equal(3, trap.transform.GetComponentsInChildren<CCStoneCageTrapStone>().Length);
	}
}
