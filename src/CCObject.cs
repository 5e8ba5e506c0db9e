/*
 * Base behaviour for pooled objects placed from the map. Setup stores a map object's position,
 * size and property table. On start, CCStart caches the sprite, animator and collider components;
 * Reflect then copies the properties into fields and calls SetupCompleted, which finds named
 * targets with GameObject.Find and applies resize. Trigger runs the object's own TriggerImpl and
 * then triggers every resolved target, either at once or after that target's delay. Unity
 * collision and trigger callbacks are routed by layer and tag into empty virtual hooks, so
 * subclasses override only the hooks they need. Each fixed step, an object outside the map area is
 * returned to the pool through CCDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CCObject 
	: CCReflection
	, CCPoolObject
{
	/// <summary>
	/// Resolved from moveTarget in SetupCompleted. It stays null when moveTarget is empty or when
	/// no GameObject has that name.
	/// </summary>
	[HideInInspector]
	[CCMapProperty(hidden: true)]
	public CCObject moveTargetObject;

	/// <summary>
	/// Name of a scene GameObject, looked up once with GameObject.Find after the properties have
	/// been injected.
	/// </summary>
	[CCMapProperty(hidden: true)]
	[HideInInspector]
	public string moveTarget;

	/// <summary>
	/// Read in CCStart after the map properties are applied; when true, the whole GameObject is set
	/// inactive.
	/// </summary>
	[CCMapProperty(hidden: true)]
	[HideInInspector]
	public bool deactivated;
    [HideInInspector]
    public float tileSize;
    /// <summary>
    /// Map property table handed over by Setup. CCStart reflects it into fields, so Setup has to
    /// run before Unity calls Start.
    /// </summary>
    [HideInInspector]
    public Hashtable properties;
    [HideInInspector]
    public Vector2 position;
    [HideInInspector]
    public Vector2 size;
    [HideInInspector]
    public Vector2 blockSize;
    [HideInInspector]
	public bool ready;
	[HideInInspector]
	public string type;
    [HideInInspector]
    public Animator animator;
	[HideInInspector]
	public SpriteRenderer spriteRenderer;
	[HideInInspector]
	public BoxCollider2D boxCollider;

	/// <summary>
	/// Applied once in SetupCompleted by multiplying localScale; the default of 1 leaves the scale
	/// untouched.
	/// </summary>
	[HideInInspector]
	[CCMapProperty(hidden: true)]
	public float resize = 1;

	[HideInInspector]
	[CCMapProperty(hidden: true)]
	public bool facingRight = true;

	/// <summary>
	/// Forced back to true in CCStart, so a subclass that wants to keep an object alive off the map
	/// has to clear it after base.CCStart.
	/// </summary>
	[HideInInspector]
	public bool destroyOnLeaveCamera = true;

	/// <summary>
	/// Maps a target key to a GameObject name. CCReflection fills it from properties whose names
	/// start with "target"; a bare "target" property lands under the key Default.
	/// </summary>
	[CCMapProperty(hidden: true)]
	public Dictionary<string, string> targets = new Dictionary<string, string>();

	/// <summary>
	/// Delay in milliseconds per target key. A key present here makes Trigger wait instead of
	/// firing at once.
	/// </summary>
	[CCMapProperty(hidden: true)]
	public Dictionary<string, int> targetDelays = new Dictionary<string, int>();

	/// <summary>
	/// Resolved targets, keyed like targets. Names that could not be found are left out.
	/// </summary>
	public Dictionary<string, CCObject> targetObjects = new Dictionary<string, CCObject>();

	public virtual void OnSpawn() { }

	public virtual void OnDespawn() { }

	public CCPoolManager poolManager {
		get { return gameManager.poolManager; }
	}

	/// <summary>
	/// Components are looked up before Reflect because SetupCompleted overrides, reached through
	/// Reflect, use boxCollider. The deactivated check comes after Reflect so that a deactivated
	/// map property takes effect.
	/// </summary>
	public override void CCStart()
	{
		base.CCStart();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
		boxCollider = GetComponent<BoxCollider2D>();
        if(animator != null)
        {
            animator.logWarnings = false;
        }
        // Reflect always ends by calling SetupCompleted, even when properties is null.
        Reflect(properties);

		if(deactivated)
		{
			gameObject.SetActive(false);
		}
		destroyOnLeaveCamera = true;
	}

    /// <summary>
    /// Unpacks a map object and uses the map's tile width as the tile size.
    /// </summary>
    public void Setup(CCMapObject mapObject)
    {
        Setup(new Vector2(mapObject.x, mapObject.y), new Vector2(mapObject.width, mapObject.height), mapObject.properties, mapObject.map.tileWidth, mapObject.type);
    }

    /// <summary>
    /// Stores the placement and moves the transform there. blockSize is the size in tiles: for
    /// example, size (64, 32) with tileSize 32 gives (2, 1).
    /// </summary>
    public void Setup(Vector2 position, Vector2 size, Hashtable properties, float tileSize, string type = "")
    {
        this.tileSize = tileSize;
        this.properties = properties;
        this.position = position;
        this.size = size;
        this.transform.position = this.position;
        this.blockSize = new Vector2(size.x / tileSize, size.y / tileSize);
		this.type = type;
    }

	/// <summary>
	/// Enables or disables every other Behaviour on this GameObject while this component stays
	/// enabled. It also makes the rigidbody kinematic while disabled, so physics stops moving it.
	/// </summary>
	public void CCActivate(bool enabled)
	{
		foreach(Behaviour comp in GetComponents<Behaviour>()) {
			if(comp != this)
			{
				comp.enabled = enabled;
			}
		}
		if(rigidbody2D)
		{
			rigidbody2D.isKinematic = !enabled;
		}
	}

    /// <summary>
    /// Runs from Reflect after all properties are injected, so moveTarget, targets and resize
    /// already hold their map values here.
    /// </summary>
    public override void SetupCompleted()
    {
        base.SetupCompleted();
		SetupMoveTargetObject();
		SetupTargetObjects();
		if(resize != 1.0f)
		{
			transform.localScale *= resize;
		}
	}

	private void SetupMoveTargetObject()
	{
		if(moveTarget != null && moveTarget != string.Empty)
		{
			if(GameObject.Find(moveTarget) != null)
			{
				moveTargetObject = GameObject.Find(moveTarget).GetComponent<CCObject>();
			} else {
				Debug.Log("!WARNING cannot find target: " + moveTarget);
			}
		}
	}

	/// <summary>
	/// Names that do not resolve are logged by key and skipped, so targetObjects can hold fewer
	/// entries than targets.
	/// </summary>
	private void SetupTargetObjects()
	{
		if(targets != null)
		{
			foreach(string key in targets.Keys)	
			{
				if(targets[key] != null && targets[key] != string.Empty)
				{
					if(GameObject.Find(targets[key]) != null)
					{
						targetObjects.Add(key, GameObject.Find(targets[key]).GetComponent<CCObject>());
					} else {
						Debug.Log("!WARNING cannot find target: " + key);
					}
				}
			}
		}
	}

	public virtual void Ready()
	{
		ready = true;
	}

	/// <summary>
	/// The object's own effect runs first, then each resolved target is triggered; targets trigger
	/// their own targets in turn, so triggers cascade. For example, targets Door and Light, with
	/// targetDelays holding only Door = 500, fire Light immediately and Door half a second later.
	/// </summary>
	public virtual void Trigger()
	{
		TriggerImpl();
		if(targetObjects != null)
		{
            foreach (string key in targetObjects.Keys)
            {
                if(targetDelays.ContainsKey(key))
                {
                    StartCoroutine(WaitThenTrigger(key));
                } else {
                    targetObjects[key].Trigger();
                }
            }
		}
	}

	private IEnumerator WaitThenTrigger(string key)
	{
		// Delays are stored in milliseconds, so 1500 waits 1.5 seconds; WaitForSeconds counts
		// scaled time.
		float seconds = targetDelays[key] / 1000.0f;
		yield return new WaitForSeconds(seconds);
		targetObjects[key].Trigger();
	}

	public virtual void TriggerImpl()	
	{
	}

	/// <summary>
	/// Only flips the flag. The GameObject's active state is applied from this flag in CCStart, not
	/// here.
	/// </summary>
	public virtual void ToggleActivated()
	{
		deactivated = !deactivated;
	}
	
	public virtual void Hit(float damage = 0, bool facingRight = true, GameObject offender = null)
	{
		//nothing to do
	}

	/// <summary>
	/// Keeps facingRight in step with the visual by toggling the flag together with a 180 degree
	/// turn around the y axis.
	/// </summary>
	public void Flip()
	{
		facingRight = !facingRight;
        DoFlip();
	}
	
	/// <summary>
	/// Rotates without touching facingRight, for callers that have already set the flag.
	/// </summary>
	protected void DoFlip()
	{
        Vector3 eulerAngles = transform.rotation.eulerAngles;
        eulerAngles.y += 180;
        transform.rotation = Quaternion.Euler(eulerAngles);
	}
	
	private void FlipColliderOffset()
	{
        if(boxCollider != null)
        {
		    Vector3 offsetAfterFlip = new Vector3(boxCollider.size.x, 0, 0);
		
		    offsetAfterFlip.x += (boxCollider.center.x - boxCollider.size.x / 2) * 2;
		
		    if(facingRight) offsetAfterFlip *= -1;
		    transform.position += offsetAfterFlip;
        }
	}

	/// <summary>
	/// Freezes animation. Unless a CCIgnorePauseKinematic component is present, it also makes the
	/// body kinematic so it stops moving during the pause.
	/// </summary>
	public override void OnPause()
	{
        if (animator != null)
        {
            animator.enabled = false;
        }
        if (rigidbody2D != null && GetComponent<CCIgnorePauseKinematic>() == null)
        {
            rigidbody2D.isKinematic = true;
        }
	}

	public override void OnResume()
	{
        if(animator != null)
        {
            animator.enabled = true;
        }
        if(rigidbody2D != null && GetComponent<CCIgnorePauseKinematic>() == null)
        {
		    rigidbody2D.isKinematic = false;
        }
		// Resuming also restores normal time scale.
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Delayed variant. The coroutine ends without despawning if the GameObject is deactivated
	/// before the delay runs out.
	/// </summary>
	public void CCDestroy(float delay)
	{
		StartCoroutine(WaitThenCCDestroy(delay));
	}

	/// <summary>
	/// Runs the OnCCDestroy hook first, then hands the object back to the pool instead of
	/// destroying it.
	/// </summary>
	public void CCDestroy()
	{
		OnCCDestroy();
        gameManager.poolManager.Despawn(this);
	}

	private IEnumerator WaitThenCCDestroy(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		CCDestroy();
	}

	public void Play3dAudio(AudioClip audioClip)
	{
        Play3dAudioWithCallback(audioClip, null);
	}

	/// <summary>
	/// Plays the clip after the given number of seconds, through a coroutine.
	/// </summary>
	public void Play3dAudio(AudioClip audio, float seconds)
	{
		StartCoroutine(WaitThenPlayAudio(audio, seconds));
	}

	/// <summary>
	/// The sound is spawned through the pool at the current position. When sound is disabled
	/// nothing plays, and the callback is never handed over.
	/// </summary>
	public void Play3dAudioWithCallback(AudioClip audioClip, Action action)
	{
		if(audioClip != null)
		{
			if(gameManager.soundEnabled)
			{
                if (action != null)
                {
                    gameManager.poolManager.Spawn(audioClip, transform.position, action);
                }
                else
                {
                    gameManager.poolManager.Spawn(audioClip, transform.position);
                }
			}
		} else {
			Debug.Log("Attempted to play AudioClip, but was null.");
		}
	}
	
	private IEnumerator WaitThenPlayAudio(AudioClip audio, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Play3dAudio(audio);
	}

	public virtual void OnCCDestroy() { }

	/// <summary>
	/// Unlike the enter and stay handlers, exit does not split off the Ground layer. The CCObject
	/// hook receives null when the other object has no CCObject.
	/// </summary>
	protected void OnCollisionExit2D(Collision2D coll)
	{
		CCObject ccObject = coll.gameObject.GetComponent<CCObject>();
		OnCollisionExitCCObject(ccObject, coll);

		string tag = coll.collider.tag;
		if(tag == "Player")
		{
			CCPlayer player = coll.gameObject.GetComponent<CCPlayer>();
			OnCollisionExitPlayer(player, coll);
		}
	}

    /// <summary>
    /// Ground-layer contacts go to OnCollisionEnterGround and all others to
    /// OnCollisionEnterCCObject. The tag checks then run separately, so a Player contact fires both
    /// OnCollisionEnterCCObject and OnCollisionEnterPlayer.
    /// </summary>
    protected void OnCollisionEnter2D(Collision2D coll)
    {
		CCObject ccObject = coll.gameObject.GetComponent<CCObject>();
        if (coll.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            OnCollisionEnterGround(coll);
        }
        else
        {
            OnCollisionEnterCCObject(ccObject, coll);
        }

		string tag = coll.collider.tag;
		if(tag == "Player")
		{
			CCPlayer player = coll.gameObject.GetComponent<CCPlayer>();
			OnCollisionEnterPlayer(player, coll);
		}
		else if(tag == "Enemy")
		{
			CCEnemy enemy = coll.gameObject.GetComponent<CCEnemy>();
			OnCollisionEnterEnemy(enemy, coll);
		}
    }

	public virtual void OnCollisionEnterPlayer(CCPlayer player, Collision2D coll) 
	{
	}

	public virtual void OnCollisionExitPlayer(CCPlayer player, Collision2D coll) 
	{
	}

	public virtual void OnCollisionEnterEnemy(CCEnemy enemy, Collision2D coll) 
	{
	}

	public virtual void OnCollisionEnterCCObject(CCObject obj, Collision2D coll) 
    {
	}

	public virtual void OnCollisionExitCCObject(CCObject obj, Collision2D coll) 
    {
	}

	public virtual void OnCollisionEnterGround(Collision2D coll)
	{
	}


	/// <summary>
	/// Same routing as OnCollisionEnter2D, called once per physics step while the contact lasts.
	/// </summary>
	protected void OnCollisionStay2D(Collision2D coll)
	{
		CCObject ccObject = coll.gameObject.GetComponent<CCObject>();
        if (coll.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            OnCollisionStayGround(coll);
        }
        else
        {
            OnCollisionStayCCObject(ccObject, coll);
        }

        string tag = coll.collider.tag;
        if (tag == "Player")
        {
            CCPlayer player = coll.gameObject.GetComponent<CCPlayer>();
            OnCollisionStayPlayer(player, coll);
        }
        else if (tag == "Enemy")
        {
            CCEnemy enemy = coll.gameObject.GetComponent<CCEnemy>();
            OnCollisionStayEnemy(enemy, coll);
        }
	}

	public virtual void OnCollisionStayGround(Collision2D coll)
	{
	}

	public virtual void OnCollisionStayEnemy(CCEnemy enemy, Collision2D coll)
	{
	}

	public virtual void OnCollisionStayPlayer(CCPlayer player, Collision2D coll)
	{
	}

	public virtual void OnCollisionStayCCObject(CCObject obj, Collision2D coll)
	{
	}

	/// <summary>
	/// Ground triggers stop at OnTriggerStayGround; only non-ground colliders reach the CCObject
	/// and tag hooks.
	/// </summary>
	protected void OnTriggerStay2D(Collider2D other)
	{
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            OnTriggerStayGround(other);
        }
        else
        {
			CCObject ccObject = other.GetComponent<CCObject>();
			OnTriggerStayCCObject(ccObject, other);

			string tag = other.tag;
			if(tag == "Player")
			{
				CCPlayer player = other.GetComponent<CCPlayer>();
				OnTriggerStayPlayer(player);
			} 
			else if(tag == "Enemy")
			{
				CCEnemy enemy = other.GetComponent<CCEnemy>();
				OnTriggerStayEnemy(enemy);
			}
        }
	}

	public virtual void OnTriggerStayGround(Collider2D other)
	{
	}

	public virtual void OnTriggerStayCCObject(CCObject obj, Collider2D other)
	{
	}

	public virtual void OnTriggerStayPlayer(CCPlayer player)
	{
	}

	public virtual void OnTriggerStayEnemy(CCEnemy enemy)
	{
	}

	/// <summary>
	/// Same as OnTriggerStay2D, but Bullet-tagged colliders are also routed to
	/// OnTriggerEnterBullet.
	/// </summary>
	protected void OnTriggerEnter2D(Collider2D other)
	{
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            OnTriggerEnterGround(other);
        }
        else
        {
			CCObject ccObject = other.GetComponent<CCObject>();
            OnTriggerEnterCCObject(ccObject, other);

			string tag = other.tag;
			if(tag == "Player")
			{
				CCPlayer player = other.GetComponent<CCPlayer>();
				OnTriggerEnterPlayer(player);
			} else if(tag == "Enemy")
			{
				CCEnemy enemy = other.GetComponent<CCEnemy>();
				OnTriggerEnterEnemy(enemy);
			} else if(tag == "Bullet")
			{
				CCBullet bullet = other.GetComponent<CCBullet>();
				OnTriggerEnterBullet(bullet);
			}
        }
	}

    public virtual void OnTriggerEnterGround(Collider2D other)
    {
    }

	/// <summary>
	/// There is no layer check here, so ground colliders also reach OnTriggerExitCCObject.
	/// </summary>
	protected void OnTriggerExit2D(Collider2D other)
	{
		CCObject ccObject = other.GetComponent<CCObject>();
		OnTriggerExitCCObject(ccObject);

		string tag = other.tag;
		if(tag == "Player")
		{
			CCPlayer player = other.GetComponent<CCPlayer>();
			OnTriggerExitPlayer(player);
		}
	}

	public virtual void OnTriggerExitCCObject(CCObject obj)
	{
	}

	public virtual void OnTriggerExitPlayer(CCPlayer player)
	{
	}

	public virtual void OnTriggerEnterPlayer(CCPlayer player)
	{
	}

	public virtual void OnTriggerEnterEnemy(CCEnemy enemy)
	{
	}

	public virtual void OnTriggerEnterBullet(CCBullet bullet)
	{
	}

    public virtual void OnTriggerEnterCCObject(CCObject obj, Collider2D other)
    {
    }

	/// <summary>
	/// The map spans x from 0 to the map width and y from 0 down to minus the map height; any
	/// position outside that area despawns the object. For example, on a 100 by 20 map, y = -25 is
	/// below -20 and triggers CCDestroy.
	/// </summary>
	public override void CCFixedUpdate()
	{
		base.CCFixedUpdate();
		
		if(destroyOnLeaveCamera)
		{
			if(transform.position.y > 0)
			{
				CCDestroy();
			}
			
			if(transform.position.x < 0)
			{
				CCDestroy();
			}
			
			if(transform.position.x > CCGameManager.GetInstance().tilemap.map.width)
			{
				CCDestroy();
			}
			
			if(transform.position.y < -CCGameManager.GetInstance().tilemap.map.height)
			{
				CCDestroy();
			}
		}
	}

    /// <summary>
    /// Explicit CCPoolObject member that exposes this component's GameObject to the pool.
    /// </summary>
    GameObject CCPoolObject.gameObject {
		get { return this.gameObject; }
	}

}
