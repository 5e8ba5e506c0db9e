/*
 * Each frame keeps the chosen Behaviour disabled while the game manager is paused.
 */
using UnityEngine;

public class DisableComponentOnPause : MonoBehaviour
{
	public Behaviour component;

	void Update()
	{
		component.enabled = !CCGameManager.GetInstance().paused;
	}
}
