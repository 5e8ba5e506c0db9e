/*
 * What a pooled thing exposes: its GameObject and its spawn and despawn hooks.
 */
using UnityEngine;

public interface CCPoolObject
{
	GameObject gameObject { get; }

	void OnSpawn();

	void OnDespawn();
}
