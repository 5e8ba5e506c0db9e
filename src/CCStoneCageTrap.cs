/*
 * A cage trap holding a pack of stone children. Trigger, or autoOpen when any probe ray hits the
 * player layer, releases the stones with stoneDamage and shows the open sprite. The empty flag
 * blocks reopening until a reload. With reload set, the cage waits 2 s, destroys all of its
 * children, instantiates a fresh pack and closes again.
 */
using UnityEngine;
using System.Collections;

public class CCStoneCageTrap : CCObject {

	public GameObject stonePackPrefab;
	public LayerMask whatIsPlayer;
	public AudioClip openSFX;
	public Vector2[] raycasts;

	private bool empty;
	[CCMapProperty (true)]
	public bool autoOpen = true;
	[CCMapProperty (true)]
	public float stoneDamage = 0.1f;
	[CCMapProperty (true)]
	[HideInInspector]
	public bool reload = true;
	private float reloadTime = 2.0f;
	public Sprite closeSprite;
	public Sprite openSprite;
	
	public override void TriggerImpl () {

		OpenCage ();

	}

	private void OpenCage () {

		if (!empty) {
			Play3dAudio (openSFX);
			CCStoneCageTrapStone[] stones = gameObject.transform.GetComponentsInChildren<CCStoneCageTrapStone> ();
			foreach (CCStoneCageTrapStone stone in stones) {
				stone.SetDamage (stoneDamage);
				stone.Activate ();
			}
			empty = true;
			spriteRenderer.sprite = openSprite;
			if (reload) {
				StartCoroutine (WaitThenReloadTrap ());
			}
		}

	}
	
	private void ReloadTrap () {
		
		// Destroys every child, not only stones. Destroy is deferred to the end of the frame, so
		// childCount stays fixed during the loop.
		for(int i =0 ; i< gameObject.transform.childCount; i++) {
			GameObject stonesPack = gameObject.transform.GetChild(i).gameObject;
			if(stonesPack != null) {
				Destroy(stonesPack);
			}
		}

		GameObject stonePack = Instantiate(stonePackPrefab, transform.position, Quaternion.identity) as GameObject;
		stonePack.transform.parent = gameObject.transform;
		empty = false;
		spriteRenderer.sprite = closeSprite;
	}

	private IEnumerator WaitThenReloadTrap () {
		
		yield return new WaitForSeconds (reloadTime);
		ReloadTrap ();

	}

	public override void CCFixedUpdate () {
	
		base.CCFixedUpdate ();

		if (autoOpen && CheckRaycasts (raycasts, whatIsPlayer)) {
			OpenCage ();
		}

	}

	/// <summary>
	/// Each vector gives both the ray direction and the ray length. The first hit returns true, and
	/// an empty array returns false.
	/// </summary>
	public bool CheckRaycasts (Vector2[] raycasts, LayerMask mask) {
		
		foreach (Vector2 raycast in raycasts) {
			
			float length = raycast.magnitude;
			if (Physics2D.Raycast (transform.position, raycast, length, mask)) {
				
				return true;
				
			}
			
		}
		
		return false;
		
	}
	
	void OnDrawGizmos () {
		
		Gizmos.color = Color.green;
		DrawRaycasts (raycasts);
		
	}
	
	public void DrawRaycasts (Vector2[] raycasts) {
		
		if(raycasts.Length > 0) {
			
			foreach (Vector2 raycast in raycasts) {
				
				Gizmos.DrawRay (transform.position, raycast);
				
			}
			
		}
		
	}

}
