/*
 * Keeps one static instance and fades the hit overlay to full alpha in 0.1 s, then back to clear.
 */
using UnityEngine;

public class CCGuiManager : MonoBehaviour
{
	private static CCGuiManager instance;

	public GameObject hitOverlay;

	void Awake()
	{
		instance = this;
	}

	public static CCGuiManager GetInstance()
	{
		return instance;
	}

	public void FadeInAndOutHitOverlay()
	{
		iTween.FadeTo(hitOverlay, iTween.Hash("time", 0.1f, "delay", 0.0f, "alpha", 1f));
		// The 0.1 s delay starts this fade when the first ends, taking 0.25 s.
		iTween.FadeTo(hitOverlay, iTween.Hash("time", 0.25f, "delay", 0.1f, "alpha", 0.0f));
	}
}
