/*
 * Spawns pooled copies of a Resources prefab at its own transform and passes on its map
 * properties, minus the spawn settings. CCStart holds it idle for spawnStartDelay seconds. After
 * that, each fixed step spawns once the time since the last spawn exceeds spawnDelay and capacity
 * allows. Trigger toggles spawning on and off, and spawnRepeat stops it after a count.
 */
using UnityEngine;
using System.Collections;

public class CCSpawnPoint : CCObject {

	[CCMapProperty(hidden:true)]
	public float spawnDelay = 1;
	
	/// <summary>
	/// Values of 0 or below mean no limit; otherwise spawning stops after that many spawns.
	/// </summary>
	[CCMapProperty(hidden:true)]
	public int spawnRepeat = -1;
	
	/// <summary>
	/// -1 means unlimited; otherwise the limit is compared with the transform's current child
	/// count.
	/// </summary>
	[CCMapProperty(hidden:true)]
	public int spawnMax = 1;

	[CCMapProperty(hidden:true)]
	public string spawnObject;

	[CCMapProperty(hidden:true)]
	public float spawnStartDelay = 0;

	public ParticleSystem spawnParticleEffect;
	public AudioClip spawnSFX;

	private float timeSinceLastSpawn = 0;
	private CCObject prefab = null;
	private int iteration = 0;

    public override void SetupCompleted()
    {
        base.SetupCompleted();
        createComponentPauser();
    }

	public override void CCStart()
	{
		base.CCStart();
		// Set after base.CCStart, so the GameObject stays active; the flag only holds back
		// spawning until Activate runs.
		deactivated = true;
		Invoke("Activate", spawnStartDelay);
	}

	public void Activate()
	{
		deactivated = false;
		// Primes the timer at spawnDelay, but spawning needs a strictly greater value. So with
		// spawnDelay 1 and a 0.02 fixed step, the first spawn comes on the second step, at 1.02.
		timeSinceLastSpawn = spawnDelay;
	}

    private void createComponentPauser()
    {
        DisableComponentOnPause disabler = gameObject.AddComponent<DisableComponentOnPause>();
        disabler.component = this;
    }

	/// <summary>
	/// This point's properties also carry settings meant for the spawned object, so missing-field
	/// warnings are suppressed.
	/// </summary>
	public override bool IgnoreMapPropertyWarnings(string field)
	{
		return true;
	}

	/// <summary>
	/// iteration is not reset. Once spawnRepeat has been reached, re-enabling allows one more spawn
	/// before the point deactivates again.
	/// </summary>
	public override void TriggerImpl()
	{
		deactivated = !deactivated;
	}

	public override void CCFixedUpdate()
	{
		base.CCFixedUpdate();

		if(!deactivated)
		{
			if(timeSinceLastSpawn > spawnDelay && hasSpawnCapacity())
			{
				Spawn();
			}
			timeSinceLastSpawn += Time.fixedDeltaTime;
		}
	}

	public void Spawn()
	{
        iteration++;

		Play3dAudio(spawnSFX);
        if(prefab == null)
        {
            // Loaded on first spawn and cached.
            prefab = (Resources.Load(spawnObject) as GameObject).GetComponent<CCObject>();
        }
        CCObject spawnedObject = gameManager.poolManager.Spawn(prefab, gameObject.transform);
        // Works on a shallow copy, so removing the spawn keys leaves this point's own table
        // intact.
        Hashtable props = properties.Clone() as Hashtable;
        props.Remove("spawnObject");
        props.Remove("spawnDelay");
        props.Remove("spawnRepeat");
        props.Remove("spawnMax");
        props.Remove("spawnStartDelay");
		spawnedObject.Setup(position, size, props, tileSize, type);
		timeSinceLastSpawn = 0;

		// For example, spawnRepeat 3 deactivates the point right after the third spawn.
		if(spawnRepeat > 0 && iteration >= spawnRepeat)
		{
			deactivated = true;
		}
	}

	private bool hasSpawnCapacity()
	{
		return spawnMax == -1 || transform.childCount < spawnMax;
	}
}
