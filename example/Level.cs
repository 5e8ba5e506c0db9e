// Unity's part for the game's scripts: builds a small level as a scene would hold it, with blank placeholders for the art.
using System.Collections;
using UnityEngine;

public static class Level
{
	/// <summary>
	/// Set by GameManager and read by MapObject, so GameManager must run before any map object is
	/// built.
	/// </summary>
	public static CCGameManager manager;
	/// <summary>
	/// One particle prefab, made in GameManager, that Player hands to every particle field.
	/// </summary>
	static ParticleSystem particle;

	/// <summary>
	/// The parent is set before the local position, so x and y are offsets from the parent, or
	/// world coordinates when it is null.
	/// </summary>
	public static GameObject Child(string name, Transform parent = null, float x = 0, float y = 0)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		child.transform.localPosition = new Vector2(x, y);
		return child;
	}

	/// <summary>
	/// The length is all a clip carries here: it is how long an AudioSource counts as playing and
	/// how long the pool waits before freeing the source.
	/// </summary>
	public static AudioClip Clip(string name, float length = 0.3f)
	{
		return new AudioClip { name = name, length = length };
	}

	/// <summary>
	/// Sprites("Health", 4) gives Health0, Health1, Health2 and Health3.
	/// </summary>
	public static Sprite[] Sprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = name + i };
		return sprites;
	}

	// The game manager with its pool, stats, GUI manager and tile map, and the ground.
	public static CCGameManager GameManager(float width = 40, float height = 20)
	{
		// Clearing empties objects, timers, ignored collision pairs and Resources.assets and sets
		// time to 0, so anything built before this call is gone.
		Scene.Clear();
		// AddComponent sends Awake at once, so CCGameManager.GetInstance already returns this
		// manager for the lines below.
		manager = Child("GameManager").AddComponent<CCGameManager>();
		// CCGameManager.Start finds this source on its own object and loops the 60 s clip.
		manager.gameObject.AddComponent<AudioSource>().clip = Clip("Music", 60);
		manager.poolManager = Child("Pool", manager.transform).AddComponent<CCPoolManager>();
		manager.statsManager = manager.gameObject.AddComponent<CCStatsManager>();
		Renderer overlay = Child("HitOverlay", manager.transform).AddComponent<Renderer>();
		// The overlay starts fully transparent; CCGuiManager fades it to alpha 1 and back when a
		// hit lands.
		overlay.sharedMaterial.color = new Color(1, 1, 1, 0);
		// The GUI manager lives on the manager's object, and its overlay is set after Awake has
		// already run.
		manager.gameObject.AddComponent<CCGuiManager>().hitOverlay = overlay.gameObject;
		manager.tilemap = Child("Map", manager.transform).AddComponent<CCTileMap>();
		// With the defaults, map objects lie in x 0..40 and y -20..0.
		manager.tilemap.map = new CCMap { width = width, height = height, tileWidth = 1 };
		// As a prefab it is out of the scene, so only the pool's copies of it play.
		particle = Scene.Prefab(Child("Particle").AddComponent<ParticleSystem>());
		// With the defaults the ground is a 40 by 2 box at (20, -19), so its top is at y -18,
		// where Program puts the players' feet.
		Solid("Ground", width / 2, -height + 1, width, 2);
		return manager;
	}

	public static BoxCollider2D Solid(string name, float x, float y, float width, float height)
	{
		BoxCollider2D box = Child(name, null, x, y).AddComponent<BoxCollider2D>();
		// NameToLayer gives a name the same number on every call, so this layer matches the
		// one-bit masks built in Player and StoneCageTrap.
		box.gameObject.layer = LayerMask.NameToLayer("Ground");
		box.gameObject.tag = "CollisionGround";
		box.size = new Vector2(width, height);
		return box;
	}

	// An object of the map, set up from a CCMapObject with its properties as a loaded map hands them over.
	public static T MapObject<T>(string name, float x, float y, float width, float height, params string[] properties) where T : CCObject, new()
	{
		// Map objects hang under the tile map's object, where CCGameManager looks for spawn
		// positions when it respawns a player.
		T mapObject = Child(name, manager.tilemap.transform).AddComponent<T>();
		Hashtable table = new Hashtable();
		// Properties come as name and value pairs, so "interval", "0.2" gives table["interval"] =
		// "0.2"; a repeated name keeps the later value, and an odd count runs past the array's end
		// and throws.
		for (int i = 0; i < properties.Length; i += 2) table[properties[i]] = properties[i + 1];
		// type carries the class name, such as "CCPlatform", and map is the same CCMap the tile
		// map holds.
		mapObject.Setup(new CCMapObject { x = x, y = y, width = width, height = height, type = typeof(T).Name, properties = table, map = manager.tilemap.map });
		return mapObject;
	}

	// A player standing with its feet at (x, y): body, colliders, spine, health bar, weapon slot and a default weapon.
	public static CCPlayer Player(string name, float x, float y)
	{
		GameObject body = Child(name, null, x, y);
		body.tag = "Player";
		body.layer = LayerMask.NameToLayer("Player");
		body.AddComponent<Rigidbody2D>();
		// The 0.8 by 1.6 box is centred 0.8 above the origin and the 0.4 circle 0.4 above it, so
		// both reach down to y: the origin is the feet and the top is at y + 1.6.
		BoxCollider2D box = body.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.8f, 1.6f);
		box.center = new Vector2(0, 0.8f);
		CircleCollider2D circle = body.AddComponent<CircleCollider2D>();
		circle.radius = 0.4f;
		circle.center = new Vector2(0, 0.4f);
		body.AddComponent<Animator>();
		CCPlayer player = body.AddComponent<CCPlayer>();
		player.hittableLayer = "Player";
		player.notHittableLayer = "NotHittable";
		// One bit for the Ground layer, so ground and wall checks see Solid boxes and one-way
		// platforms.
		player.whatIsGround = player.whatIsWall = 1 << LayerMask.NameToLayer("Ground");
		player.groundChecks = new[] { new Vector2(-0.3f, -0.9f), new Vector2(0.3f, -0.9f) };
		player.wallChecks = new[] { new Vector2(0.6f, 0.4f) };
		// The centre point is half the box's height up, and the weapon slot sits on the box's
		// right edge at that height.
		player.centerPoint = Child("Center", body.transform, 0, 0.8f).transform;
		player.weaponSlot = Child("WeaponSlot", body.transform, 0.4f, 0.8f).transform;
		player.playerSpine = Child("Spine", body.transform).AddComponent<CCPlayerSpine>();
		player.playerSpine.gameObject.AddComponent<Animator>();
		// One Renderer serves as both the player's graphic and the spine's mesh, so a colour flash
		// through the spine shows on the player's renderer too.
		player.graphicRenderer = player.playerSpine.meshRenderer = player.playerSpine.gameObject.AddComponent<Renderer>();
		player.healthBar = Child("HealthBar", body.transform, 0, 2).AddComponent<SpriteRenderer>();
		player.healthBarState = Sprites("Health", 4);
		player.defaultWeapon = Weapon("Pistol");
		// The four fields share one array holding one clip named after the player, such as
		// "Player1Sound".
		player.hurtSFX = player.jumpSFX = player.doubleJumpSFX = player.footstepSFX = new[] { Clip(name + "Sound") };
		player.landingSFX = player.deathSFX = player.spawnSFX = Clip(name + "Voice");
		// All five fields hold the same prefab, so the pool keeps one list of copies for all of
		// them.
		player.hitParticle = player.deathParticle = player.footStepParticleEffect = player.jumpingParticleEffect = player.spawnParticleEffect = particle;
		return player;
	}

	public static CCWeapon Weapon(string name)
	{
		// The bullet needs a Rigidbody2D, as CCWeapon.Shoot sets the velocity of every copy it
		// spawns.
		CCBullet bullet = Child(name + "Bullet").AddComponent<CCBullet>();
		bullet.gameObject.tag = "Bullet";
		bullet.gameObject.AddComponent<Rigidbody2D>();
		bullet.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
		CCWeapon weapon = Child(name).AddComponent<CCWeapon>();
		weapon.spineName = name;
		weapon.spineShootAnimationName = name + "Shoot";
		weapon.recoil = new Vector2(100, 0);
		// The bullet is not in the weapon's hierarchy, so a copy of the weapon still refers to
		// this one bullet prefab and all its shots share one pool list.
		weapon.bullet = Scene.Prefab(bullet);
		// One clip, such as "PistolShot", serves both firing and pickup.
		weapon.shotSFX = weapon.collectSFX = Clip(name + "Shot");
		return Scene.Prefab(weapon);
	}

	public static CCPlatform Platform(string name, float x, float y, params string[] properties)
	{
		// The 3 by 1 map size matches the collider added below.
		CCPlatform platform = MapObject<CCPlatform>(name, x, y, 3, 1, properties);
		platform.gameObject.AddComponent<SpriteRenderer>();
		platform.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
		// Three state sprites, Platform0 to Platform2, with a sound for each: two cracks, then the
		// break.
		platform.states = Sprites(name, 3);
		platform.statesSFX = new[] { Clip(name + "Crack"), Clip(name + "Crack"), Clip(name + "Break") };
		return platform;
	}

	// A one-way platform on the ground's layer, its collider sized from the map.
	public static CCOneWayPlatform OneWayPlatform(string name, float x, float y)
	{
		// No properties are given, so Setup gets an empty table.
		CCOneWayPlatform platform = MapObject<CCOneWayPlatform>(name, x, y, 3, 0.5f);
		// On the Ground layer, the players' ground and wall masks include this platform.
		platform.gameObject.layer = LayerMask.NameToLayer("Ground");
		return platform;
	}

	// The trap with its stone pack: stones that wait, kinematic, until the cage opens.
	public static CCStoneCageTrap StoneCageTrap(string name, float x, float y, params string[] properties)
	{
		CCStoneCageTrap trap = MapObject<CCStoneCageTrap>(name, x, y, 1, 1, properties);
		trap.gameObject.AddComponent<SpriteRenderer>();
		trap.closeSprite = new Sprite { name = "Closed" };
		trap.openSprite = new Sprite { name = "Open" };
		trap.openSFX = Clip(name + "Open");
		trap.raycasts = new[] { new Vector2(0, -6) };
		// One bit for the Player layer, the layer Player puts its bodies on.
		trap.whatIsPlayer = 1 << LayerMask.NameToLayer("Player");
		GameObject pack = Child("StonePack");
		// Three stones at x -0.5, 0 and 0.5 from the pack, for i = 0, 1 and 2.
		for (int i = 0; i < 3; i++)
		{
			GameObject stone = Child("Stone", pack.transform, i * 0.5f - 0.5f, 0);
			stone.AddComponent<Rigidbody2D>().isKinematic = true;
			stone.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
			stone.AddComponent<CCStoneCageTrapStone>();
		}
		// The pack leaves the scene as the trap's prefab for later packs; a copy of it is then
		// placed at the trap and made its child, which is how Program reaches the stones through
		// the trap's children.
		trap.stonePackPrefab = Scene.Prefab(pack.transform).gameObject;
		((GameObject)Object.Instantiate(pack, trap.transform.position, Quaternion.identity)).transform.parent = trap.transform;
		return trap;
	}

	// A spawn point for the prefab that it loads by name: an enemy.
	public static CCSpawnPoint SpawnPoint(string name, float x, float y, params string[] properties)
	{
		// The enemy prefab is registered in Resources.assets under "Enemy", the name Program gives
		// as spawnObject; Scene.Clear empties that table, so every level registers it anew.
		CCEnemy enemy = Child("Enemy").AddComponent<CCEnemy>();
		enemy.gameObject.tag = "Enemy";
		enemy.gameObject.AddComponent<BoxCollider2D>();
		Resources.assets["Enemy"] = Scene.Prefab(enemy).gameObject;
		CCSpawnPoint spawnPoint = MapObject<CCSpawnPoint>(name, x, y, 1, 1, properties);
		spawnPoint.spawnSFX = Clip(name + "Spawn");
		return spawnPoint;
	}

	public static CCSoundEffect SoundEffect(string name, float x, float y, float length, params string[] properties)
	{
		// Registered under its own name so that a "sound" property naming it finds the clip; its
		// length is how long a source plays it.
		Resources.assets[name] = Clip(name, length);
		CCSoundEffect sound = MapObject<CCSoundEffect>(name, x, y, 1, 1, properties);
		sound.gameObject.AddComponent<AudioSource>();
		return sound;
	}

	public static CCParallax Parallax(float scrollSpeed)
	{
		GameObject background = Child("Background");
		// The texture offset starts at (0, 0.5), and Program prints it at the end.
		background.AddComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0.5f));
		CCParallax parallax = background.AddComponent<CCParallax>();
		parallax.scrollSpeed = scrollSpeed;
		return parallax;
	}
}
