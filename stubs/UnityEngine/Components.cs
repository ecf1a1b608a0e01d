// Stand-in for Unity's sound, animation, effect, rendering, camera and terrain components: plain state that the
// scripts set and read (nothing is played or drawn).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute, loop, isPlaying;
		public float volume = 1, pitch = 1;
		/// <summary>
		/// isPlaying stays true after Play in this stub, unlike Unity, where it turns false when
		/// the clip ends.
		/// </summary>
		public void Play () => isPlaying = true;
	}

	public class AudioListener : Behaviour { }

	public class Animator : Behaviour {
		public float speed = 1;
		public string trigger, state;
		public void SetTrigger (string name) => trigger = name;
		public void Play (string stateName, int layer, float normalizedTime) => state = stateName;
	}

	public class AnimationClip : Object {
		public bool legacy;
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		public bool isPlaying;
		public void Play () => isPlaying = true;
		public void Play (string animation) => isPlaying = true;
		public void Stop () => isPlaying = false;
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true, loop;
		public int emitted;
		public void Emit (int count) => emitted += count;
	}

	public class LineRenderer : Component {
		public bool enabled = true;
		public Vector3[] positions = new Vector3 [2];
		public void SetPosition (int index, Vector3 position) => positions [index] = position;
	}

	public class TextMesh : Component {
		public string text;
		public Color color = new Color (1, 1, 1, 1);
		public int fontSize;
	}

	public class Material : Object {
		public Color color;
		public readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2> ();
		public void SetTextureScale (string propertyName, Vector2 scale) => textureScales [propertyName] = scale;
	}

	public class MeshRenderer : Component {
		public Material[] materials = { new Material () };
		/// <summary>
		/// material gives the shared array entry here, unlike Unity, where reading
		/// Renderer.material makes and returns a copy for this renderer.
		/// </summary>
		public Material material { get => materials [0]; set => materials [0] = value; }
	}

	// Camera.main: the active object tagged "MainCamera".
	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public float farClipPlane = 1000;
		public static Camera main => GameObject.FindGameObjectWithTag ("MainCamera")?.GetComponent<Camera> ();
	}

	public class TerrainData : Object {
		public Vector3 size;
	}

	public class Terrain : Component {
		public TerrainData terrainData;
	}

	public class Sprite : Object { }
}
