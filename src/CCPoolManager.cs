/*
 * Audio sources, particle effects and CCObjects are taken from lists of copies, where an inactive
 * copy counts as free, then placed and activated. Sounds and effects go back by themselves after
 * their clip length or duration; objects stay out until Despawn is called for them. Effects and
 * objects are listed per prefab, so each prefab has its own free copies, and no copy is ever
 * destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// Reuses sounds, effects and objects instead of creating and destroying them: a despawned one is inactive and free.
public class CCPoolManager : MonoBehaviour
{
	private List<AudioSource> audioSources = new List<AudioSource>();
	private Dictionary<ParticleSystem, List<ParticleSystem>> particles = new Dictionary<ParticleSystem, List<ParticleSystem>>();
	private Dictionary<CCObject, List<CCObject>> objects = new Dictionary<CCObject, List<CCObject>>();

	public void Spawn(AudioClip audioClip, Vector3 position)
	{
		Spawn(audioClip, position, null);
	}

	public void Spawn(AudioClip audioClip, Vector3 position, Action action)
	{
		// The first inactive source is reused; when all are busy a new one is made and kept in the
		// list for good.
		AudioSource source = audioSources.Find(s => !s.gameObject.activeSelf);
		if (source == null)
		{
			source = new GameObject("Audio").AddComponent<AudioSource>();
			audioSources.Add(source);
		}
		Place(source.gameObject, position, Quaternion.identity, null);
		source.clip = audioClip;
		source.Play();
		// A 0.3 s clip, for example, frees its source 0.3 s later, and only then does the action
		// run.
		StartCoroutine(WaitThenDespawn(source.gameObject, audioClip.length, action));
	}

	public void Spawn(ParticleSystem particle, Vector3 position, Quaternion rotation)
	{
		Spawn(particle, position, rotation, null);
	}

	public void Spawn(ParticleSystem particle, Vector3 position, Quaternion rotation, Transform parent)
	{
		ParticleSystem effect = Take(particles, particle);
		Place(effect.gameObject, position, rotation, parent);
		effect.Play();
		StartCoroutine(WaitThenDespawn(effect.gameObject, effect.duration, null));
	}

	public CCObject Spawn(CCObject prefab, Transform parent)
	{
		CCObject spawned = Take(objects, prefab);
		// The copy keeps where it last was, or the prefab's place when fresh, so the caller sets
		// its position afterwards, as CCWeapon.Shoot does.
		Place(spawned.gameObject, spawned.transform.position, spawned.transform.rotation, parent);
		// OnSpawn runs after activation, so the object is already active when it resets itself.
		spawned.OnSpawn();
		return spawned;
	}

	public void Despawn(CCObject pooled)
	{
		// OnDespawn runs while the object is still active, before it is switched off.
		pooled.OnDespawn();
		Despawn(pooled.gameObject);
	}

	private void Despawn(GameObject pooled)
	{
		pooled.SetActive(false);
		// Parked under the pool's own object, keeping its world position.
		pooled.transform.parent = transform;
	}

	private T Take<T>(Dictionary<T, List<T>> pool, T prefab) where T : Component
	{
		if (!pool.ContainsKey(prefab))
		{
			pool[prefab] = new List<T>();
		}
		// Take does not activate what it finds; Place does, so a second Take before Place would
		// return the same copy.
		T free = pool[prefab].Find(o => !o.gameObject.activeSelf);
		if (free == null)
		{
			// A fresh copy joins this prefab's list and stays there.
			free = Instantiate(prefab) as T;
			pool[prefab].Add(free);
		}
		return free;
	}

	private void Place(GameObject pooled, Vector3 position, Quaternion rotation, Transform parent)
	{
		// The parent is set before the position so the world position is worked out under the new
		// parent.
		pooled.transform.parent = parent;
		pooled.transform.position = position;
		pooled.transform.rotation = rotation;
		pooled.SetActive(true);
	}

	private IEnumerator WaitThenDespawn(GameObject pooled, float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		Despawn(pooled);
		if (action != null)
		{
			action();
		}
	}
}
