// Stand-in for Unity's built-in components: audio, animation, rendering and colliders hold their state
// only; nothing is drawn or heard. BoxCollider2D boxes are what the 2D trigger physics tests.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object { }
	public class Sprite : Object { }
	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { }
	}

	public class Animator : Behaviour
	{
		/// <summary>For the host: the clip events each trigger's animation calls, as SendMessage on this object.</summary>
		public Dictionary<string, string[]> clipEvents = new Dictionary<string, string[]>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTrigger(string name)
		{
			if (clipEvents.TryGetValue(name, out string[] events))
				foreach (var e in events)
					gameObject.SendMessage(e, null);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = Vector2.one;

		internal bool Overlaps(BoxCollider2D other)
		{
			Vector3 p = transform.position + (Vector3)offset, q = other.transform.position + (Vector3)other.offset;
			Vector3 s = transform.lossyScale, t = other.transform.lossyScale;
			return Mathf.Abs(p.x - q.x) * 2 < Mathf.Abs(size.x * s.x) + Mathf.Abs(other.size.x * t.x)
				&& Mathf.Abs(p.y - q.y) * 2 < Mathf.Abs(size.y * s.y) + Mathf.Abs(other.size.y * t.y);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}
}
