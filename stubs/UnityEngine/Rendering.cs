// Stand-in for Unity's rendering components: they hold the values the scripts set and read; nothing is drawn.
namespace UnityEngine
{
	// A blank placeholder image of some size.
	public class Texture : Object
	{
		public int width = 64;
		public int height = 64;
	}

	public class MovieTexture : Texture
	{
		public bool loop;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time = 1;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = vertices[triangles[i]];
				Vector3 normal = Vector3.Cross(vertices[triangles[i + 1]] - a, vertices[triangles[i + 2]] - a).normalized;
				// A shared vertex keeps the face normal of the last triangle that uses it, where
				// Unity averages the normals of all triangles sharing the vertex.
				for (int k = 0; k < 3; k++)
					normals[triangles[i + k]] = normal;
			}
		}

		/// <summary>
		/// Empty here: Unity recomputes the mesh's bounding box from its vertices, and this mesh
		/// keeps no bounds at all.
		/// </summary>
		public void RecalculateBounds()
		{
		}
	}

	public class MeshFilter : Component
	{
		private Mesh meshData;

		public Mesh mesh
		{
			get { return meshData ?? (meshData = new Mesh()); }
			set { meshData = value; }
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			// Returns the first Camera found, where Unity returns the first enabled camera tagged
			// MainCamera.
			get { return (Camera)FindObjectOfType(typeof(Camera)); }
		}

		// A pinhole projection through the camera's transform onto the screen, in pixels from the bottom left.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float focal = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float depth = local.z == 0 ? 0.0001f : local.z;
			return new Vector3(Screen.width * 0.5f + local.x / depth * focal, Screen.height * 0.5f + local.y / depth * focal, local.z);
		}
	}

	public class Light : Behaviour
	{
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minEmission = 50;
		public float maxEmission = 100;
		public int emitted;

		public void Emit()
		{
			// Adds maxEmission on each call, where Unity emits a random count between minEmission
			// and maxEmission.
			emitted += (int)maxEmission;
		}

		public void Emit(int count)
		{
			emitted += count;
		}
	}

	public class EllipsoidParticleEmitter : ParticleEmitter
	{
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		public string text = "";
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class Terrain : Component
	{
		public float heightmapPixelError = 5;
		public int heightmapMaximumLOD;
		public float basemapDistance = 1000;
	}

	// Plays for its length once started; it starts as its object wakes.
	public class Animation : Behaviour
	{
		public float length = 2;
		public bool playAutomatically = true;
		private float playEnd = -1;

		public bool isPlaying
		{
			get { return Time.time < playEnd; }
		}

		public void Play()
		{
			playEnd = Time.time + length;
		}

		private void Awake()
		{
			if (playAutomatically)
				Play();
		}
	}
}
