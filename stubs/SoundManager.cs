// Stand-in for SoundManager, an outside audio script that no registry serves: PlaySFX plays a clip once through its AudioSource.
using UnityEngine;

public static class SoundManager
{
	static AudioSource source;

	public static void PlaySFX(AudioClip clip)
	{
		if (!source) source = new GameObject("SoundManager").AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
	}
}
