/*
 * Loads the clip named by sound from Resources once setup completes. When autoPlay is set, it
 * plays the clip immediately, or repeatedly at clip-length intervals when looping. Trigger starts
 * play the same way.
 */
using UnityEngine;

public class CCSoundEffect : CCObject
{
	[CCMapProperty(hidden:true)]
	public string sound = "";

    [CCMapProperty(hidden: true)]
    public bool autoPlay = false;

    [CCMapProperty(hidden: true)]
    public bool looping = false;

    [CCMapProperty(hidden: true)]
    public float delay = 0f;

    [CCMapProperty(hidden: true)]
    public bool stopBackgroundMusic;

    private AudioClip audioClip;
    private bool playing = false;

    public override void SetupCompleted()
	{
		base.SetupCompleted();
		audioClip = Resources.Load<AudioClip>(sound);
		if(autoPlay)
		{
			if(looping)
			{
				// Repeats once per clip length starting now, which needs the clip to have loaded.
				InvokeRepeating("Play", 0.0f, audioClip.length);
			} else {
				Play();
			}
		}
	}

	public void Play()
	{
		// Nothing new starts while this object's audio source is still playing.
		if(!audio.isPlaying)
		{
			if(delay > 0f)
			{
				Play3dAudio(audioClip, delay);
			} else {
				Play3dAudio(audioClip);
			}
			if(stopBackgroundMusic)
			{
				gameManager.StopMusic();
			}
		}
	}

	public override void Trigger()
	{
		base.Trigger();
		if(looping)
		{
			InvokeRepeating("Play", 0.0f, audioClip.length);
		} else {
			Play();
		}
	}
}
