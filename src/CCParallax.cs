/*
 * Scrolls the shared material's main texture sideways over time, keeping its starting vertical
 * offset, and puts the saved offset back when disabled.
 */
using UnityEngine;

public class CCParallax : MonoBehaviour {
	public float scrollSpeed = 0;

	Vector2 savedOffset;

	// Use this for initialization
	void Start () {
		savedOffset = renderer.sharedMaterial.GetTextureOffset ("_MainTex");
	}
	
	// Update is called once per frame
	void Update () {
		// Wraps the offset into 0 to 1; at scrollSpeed 0.5 and time 3, x is 0.5.
		float x = Mathf.Repeat(Time.time * scrollSpeed, 1);
		Vector2 offset = new Vector2(x, savedOffset.y);
		renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
	}

	void OnDisable() {
		renderer.sharedMaterial.SetTextureOffset ("_MainTex", savedOffset);
	}
}
