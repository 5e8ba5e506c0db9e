/*
 * Crumbles a platform once the player lands on it: each repeated Crumb call plays the next sound
 * and shows the next sprite, and after the last state the platform gets a Rigidbody2D so it falls.
 * Reset then runs two seconds later and restores its position, sprite and layer.
 */
using UnityEngine;

public class CCPlatform : CCObject
{
	[CCMapProperty(hidden:true)]
    public float interval = 1;
	
	public Sprite[] states;
	public AudioClip[] statesSFX;
	
	private int currentState = 0;

	public override void CCStart()
	{
		base.CCStart();
		destroyOnLeaveCamera = false;
	}

	public void Reset()
	{
		transform.position = position;
		transform.rotation = Quaternion.identity;
		currentState = 0;
		spriteRenderer.sprite = states[currentState];
		gameObject.layer = LayerMask.NameToLayer("Default");
		Destroy(gameObject.GetComponent<Rigidbody2D>());
		CancelInvoke("Crumb");
	}
	
	public void Crumb ()
	{
		int iterations = states.Length;
		
		if(statesSFX.Length > currentState)
		{
			Play3dAudio(statesSFX[currentState]);
		}

		if(currentState < iterations)
		{
			spriteRenderer.sprite = states[currentState];
			currentState++;
		}

		// With three states, the third Crumb call shows states[2], reaches 3 and makes the
		// platform fall; the repeating Crumb calls stop.
		if(currentState == iterations)
		{
			if(!gameObject.GetComponent<Rigidbody2D>())
			{
				gameObject.AddComponent<Rigidbody2D>();
			}
			CancelInvoke("Crumb");
			CancelInvoke("Reset");
			Invoke("Reset", 2);
		}
	}

	public override void OnCollisionEnterPlayer (CCPlayer player, Collision2D coll)
	{
		base.OnCollisionEnterPlayer (player, coll);
		// Crumbling starts only from the resting state, so hits during a crumble don't restart it.
		if(currentState == 0)
		{
			CancelInvoke("Crumb");
			InvokeRepeating("Crumb", 0.0f, interval);
		}
	}
}
