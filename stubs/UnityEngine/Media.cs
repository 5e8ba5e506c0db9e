// Stand-in for the Unity engine, which can't run here: renderers, materials, animators, audio, particles and
// resources keep their state; nothing is drawn or heard. The host sets Renderer.isVisible and fills Resources.assets.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool isVisible = true;
		public Material sharedMaterial = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			offsets.TryGetValue(propertyName, out offset);
			return offset;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		public bool logWarnings = true;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		int state;

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.ContainsKey(name) && (bool)parameters[name]; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void Play(string stateName) { state = StringToHash(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = state }; }
		/// <summary>
		/// This uses .NET's string hash, which can change between runs, unlike Unity's fixed hash
		/// of a name.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// Plays until its clip's length has passed since Play, or until Stop when it loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float? playedAt;

		public bool isPlaying { get { return playedAt != null && (loop || Time.time < playedAt + clip.length); } }
		public void Play() { playedAt = Time.time; }
		public void Stop() { playedAt = null; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true until Stop, while Unity's non-looping system stops by itself.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Resources
	{
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			assets.TryGetValue(path, out asset);
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
