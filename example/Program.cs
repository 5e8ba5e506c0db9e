// Plays the host's part that Unity would: builds the level, runs frames, delivers the collisions that physics
// would, calls the players' Move, Jump and Shoot where the input device would, and prints what the game computed.
using Console = System.Console;
using UnityEngine;

public static class Program
{
	static void Print(string what, object value)
	{
		Console.WriteLine("{0,-28} {1}", what, value);
	}

	static void PrintPlayer(CCPlayer player)
	{
		Print(player.gameObject.name, string.Format("position {0} velocity {1} health {2:0.00} kills {3} deaths {4}",
			player.transform.position, player.rigidbody2D.velocity, player.health, player.kills, player.deaths));
	}

	public static void Main()
	{
		// GameManager comes first: it empties the scene, and every builder below needs its
		// manager.
		CCGameManager manager = Level.GameManager();
		CCPlayer one = Level.Player("Player1", 4, -18);
		CCPlayer two = Level.Player("Player2", 12, -18);
		// The only spawn position, under the map, where a dead player is sent back.
		Level.MapObject<CCPlayerSpawnPosition>("SpawnPosition", 2, -18, 1, 1);
		// Map properties go in as name and value strings, as a loaded map hands them over.
		CCPlatform platform = Level.Platform("Platform", 24, -15, "interval", "0.2");
		CCOneWayPlatform oneWay = Level.OneWayPlatform("OneWayPlatform", 30, -16);
		CCStoneCageTrap trap = Level.StoneCageTrap("Trap", 12, -12, "stoneDamage", "0.25");
		CCSpawnPoint spawnPoint = Level.SpawnPoint("SpawnPoint", 36, -17, "spawnObject", "Enemy", "spawnDelay", "0.5", "spawnMax", "2");
		Level.SoundEffect("Wind", 20, -2, 0.5f, "sound", "Wind", "autoPlay", "true", "looping", "true");
		CCParallax parallax = Level.Parallax(0.25f);
		// In the first frame each active behaviour gets Start before its FixedUpdate; after both
		// frames Time.time is 0.04.
		Scene.RunFrames(2);
		Print("players spawned", one.spawned && two.spawned);

		// Twenty frames, 0.4 s at 0.02 s each, with a Move call for each player before every
		// frame.
		for (int i = 0; i < 20; i++)
		{
			one.Move(1);
			two.Move(-1);
			Scene.RunFrame();
		}
		Print("facing right (1, 2)", one.facingRight + ", " + two.facingRight);
		// Jump, one frame with the jump held, then release.
		one.Jump();
		Scene.RunFrame();
		one.JumpRelease();
		PrintPlayer(one);
		// FindObjectsOfType counts only active bullets, so copies waiting inactive in the pool are
		// left out.
		one.Shoot();
		Scene.RunFrame();
		Print("bullets flying", Object.FindObjectsOfType<CCBullet>().Length);
		PrintPlayer(one);

		Print("trap opened by Player2", trap.spriteRenderer.sprite.name);
		CCStoneCageTrapStone stone = trap.transform.GetComponentsInChildren<CCStoneCageTrapStone>()[0];
		// Both the stone's and Player2's behaviours get OnCollisionEnter2D, each with a
		// Collision2D naming the other's collider.
		Scene.Collide("OnCollisionEnter2D", stone.GetComponent<BoxCollider2D>(), two.boxCollider);
		PrintPlayer(two);

		// Player2 is set on the platform, which sits at y -15 and is 1 high, and the contact is
		// delivered by hand.
		two.transform.position = new Vector2(24, -14);
		Scene.Collide("OnCollisionEnter2D", two.boxCollider, platform.GetComponent<BoxCollider2D>());
		// 25 frames, 0.5 s.
		Scene.RunFrames(25);
		// The Rigidbody2D cast to bool is true only when the platform has one that is not
		// destroyed.
		Print("platform crumbled and falls", platform.spriteRenderer.sprite.name + ", " + (bool)platform.rigidbody2D);

		// A hit of 1 from Player1 on Player2; the alive count that follows counts only active
		// players.
		two.Hit(1, true, one.gameObject);
		PrintPlayer(one);
		PrintPlayer(two);
		Print("alive players", manager.GetAlivePlayerCount());
		// 60 frames, 1.2 s, before Player2 is printed again.
		Scene.RunFrames(60);
		PrintPlayer(two);

		// Player1 is put on the one-way platform at (30, -16), stopped, and the contact delivered
		// by hand.
		one.transform.position = new Vector2(31, -16);
		one.rigidbody2D.velocity = Vector2.zero;
		Scene.Collide("OnCollisionEnter2D", one.boxCollider, oneWay.boxCollider);
		Scene.RunFrame();
		Print("Player1 on one-way platform", one.grounded);
		one.Jump();
		Scene.RunFrames(55);
		// True once Physics2D ignores this pair of colliders.
		Print("holding jump drops through", Physics2D.GetIgnoreCollision(one.boxCollider, oneWay.boxCollider));

		// Enemies are counted over 50 paused frames, 1 s, then again after 50 frames running.
		manager.SetPaused(true);
		int enemies = Object.FindObjectsOfType<CCEnemy>().Length;
		Scene.RunFrames(50);
		Print("enemies spawned while paused", Object.FindObjectsOfType<CCEnemy>().Length - enemies);
		manager.SetPaused(false);
		Scene.RunFrames(50);
		Print("enemies alive after resume", Object.FindObjectsOfType<CCEnemy>().Length + " of " + spawnPoint.spawnMax);
		Print("platform back in place", platform.spriteRenderer.sprite.name + " at " + platform.transform.position);
		Print("trap reloaded", trap.spriteRenderer.sprite.name);
		Print("background offset", parallax.renderer.sharedMaterial.GetTextureOffset("_MainTex"));
		CCStatsManager stats = manager.GetStatsManager();
		Print("stats", string.Format("shots {0} jumps {1} damage taken {2:0.00}", stats.shots, stats.jumps, stats.damageTaken));
		// 265 frames have run by now, so this prints 5.30 s.
		Print("time", Time.time.ToString("0.00") + " s");
	}
}
