/*
 * Holds the scene's pool, stats manager and tile map, loops the background music, respawns dead
 * players after their death time and pauses or resumes every active CCReflection. The static
 * instance is set in Awake, so other scripts reach the manager through GetInstance.
 */
using UnityEngine;
using System.Collections;

public class CCGameManager : MonoBehaviour
{
	public enum GameMode { DEATHMATCH, COOP }

	private static CCGameManager instance;

	public CCPoolManager poolManager;
	public CCStatsManager statsManager;
	public CCTileMap tilemap;
	public GameMode gameMode;
	public bool soundEnabled = true;
	[HideInInspector]
	public bool paused;

	void Awake()
	{
		// The last manager to wake wins; Level.GameManager empties the scene first, so there is
		// one.
		instance = this;
	}

	// Plays the background music of the scene's AudioSource.
	void Start()
	{
		audio.loop = true;
		audio.Play();
	}

	public static CCGameManager GetInstance()
	{
		return instance;
	}

	public CCStatsManager GetStatsManager()
	{
		return statsManager;
	}

	public void StopMusic()
	{
		audio.Stop();
	}

	// A dead player is inactive until it respawns.
	public int GetAlivePlayerCount()
	{
		// FindObjectsOfType skips objects that are not active in the hierarchy, so a dead,
		// deactivated player is not counted.
		return FindObjectsOfType<CCPlayer>().Length;
	}

	public void PlayerDies(CCPlayer player)
	{
		StartCoroutine(WaitThenRespawn(player));
	}

	private IEnumerator WaitThenRespawn(CCPlayer player)
	{
		yield return new WaitForSeconds(player.deathTime);
		// The spawn positions must be children of the map, as Level.MapObject puts them, and at
		// least one must exist; Random.Range(0, n) picks index 0 to n - 1.
		CCPlayerSpawnPosition[] positions = tilemap.transform.GetComponentsInChildren<CCPlayerSpawnPosition>();
		player.transform.position = positions[Random.Range(0, positions.Length)].transform.position;
		player.Reset();
	}

	public void SetPaused(bool paused)
	{
		this.paused = paused;
		// Only reflections on active objects are found, so an inactive one misses the pause or
		// resume.
		foreach (CCReflection reflection in FindObjectsOfType<CCReflection>())
		{
			if (paused)
			{
				reflection.OnPause();
			} else {
				reflection.OnResume();
			}
		}
	}
}
