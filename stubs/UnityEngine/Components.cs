// Stand-ins for the engine's rendering, camera, HUD, audio and particle components. Nothing is
// drawn or played: they keep the state that the scripts set and read.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object { }

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;

		/// <summary>A unit mesh scaled and placed by the transform.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
	}

	public class AudioSource : Behaviour
	{
		public void Play() { }

		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;

		/// <summary>True for duration seconds of game time after the object entered the scene.</summary>
		public bool IsAlive() { return Time.time < startTime + duration; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class GUITexture : Behaviour
	{
		public Color color;
		public Rect pixelInset;

		public bool HitTest(Vector3 screenPosition) { return pixelInset.Contains(screenPosition); }
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		Matrix4x4? projection;
		internal const float near = 0.3f, far = 1000f;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				return Engine.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		static float aspect { get { return (float)Engine.screenWidth / Engine.screenHeight; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (projection.HasValue) return projection.Value;
				float f = 1 / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
				var m = new Matrix4x4();
				m[0] = f / aspect;
				m[5] = f;
				m[10] = (far + near) / (near - far);
				m[11] = -1;
				m[14] = 2 * far * near / (near - far);
				return m;
			}
			set { projection = value; }
		}

		/// <summary>World to camera space, which looks down its -z.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Quaternion inverse = Quaternion.Inverse(transform.rotation);
				var m = new Matrix4x4();
				Vector3 t = inverse * -transform.position;
				Vector3[] axes = { inverse * Vector3.right, inverse * Vector3.up, inverse * Vector3.forward };
				for (int column = 0; column < 3; column++)
					for (int row = 0; row < 3; row++)
						m[row + 4 * column] = (row == 2 ? -1 : 1) * (row == 0 ? axes[column].x : row == 1 ? axes[column].y : axes[column].z);
				m[12] = t.x;
				m[13] = t.y;
				m[14] = -t.z;
				m[15] = 1;
				return m;
			}
		}

		/// <summary>From the camera's position through a pixel (origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 pixel)
		{
			float h = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float x = (2 * pixel.x / Engine.screenWidth - 1) * h * aspect, y = (2 * pixel.y / Engine.screenHeight - 1) * h;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Color color;
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems { }
