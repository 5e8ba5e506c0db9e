using UnityEngine;

// The player's animated skeleton, drawn by meshRenderer and played by its Animator.
public class CCPlayerSpine : MonoBehaviour
{
	public Renderer meshRenderer;
	[HideInInspector]
	public string weapon;

	public void ChangeWeapon(string spineName)
	{
		weapon = spineName;
	}

	public void ShootWeapon(string animationName)
	{
		GetComponent<Animator>().Play(animationName);
	}

	public void FlashToColor(Color color)
	{
		// Changing sharedMaterial changes the material itself, for every renderer that uses it.
		meshRenderer.sharedMaterial.color = color;
	}

	public void ResetColor()
	{
		meshRenderer.sharedMaterial.color = Color.white;
	}
}
