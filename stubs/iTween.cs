// Stand-in for iTween, an outside tweening script that no registry serves: Hash, and FadeTo, which fades the
// object's renderer colour to "alpha" over "time" seconds after "delay" seconds of game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Material material;
	float alpha, time, start, from = float.NaN;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.material = target.GetComponent<Renderer>().sharedMaterial;
		// A missing key throws here, where iTween falls back to defaults.
		tween.alpha = (float)args["alpha"];
		tween.time = (float)args["time"];
		tween.start = Time.time + (float)args["delay"];
	}

	void Update()
	{
		if (Time.time < start) return;
		if (float.IsNaN(from)) from = material.color.a;
		float done = time > 0 ? Math.Min(1, (Time.time - start) / time) : 1;
		Color color = material.color;
		color.a = from + (alpha - from) * done;
		material.color = color;
		if (done >= 1) Destroy(this);
	}
}
