// Stand-in for the Unity engine (UnityEngine): art placeholders (Sprite, Texture), Camera, Canvas, Animator,
// ParticleSystem and the other components that the project names; a renderer is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Blank placeholder: a name and a size.</summary>
	public class Texture : Object { public int width = 1, height = 1; }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Any non-null array gives true and the size stays as it was in this stub, unlike Unity,
		/// which decodes PNG or JPG data, resizes the texture and gives false when decoding fails.
		/// </summary>
		public bool LoadImage(byte[] data) => data != null;
	}
	/// <summary>Blank placeholder: a name and a size.</summary>
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
		public static Sprite Named(string name) => new Sprite { name = name, texture = new Texture2D(1, 1) { name = name }, rect = new Rect(0, 0, 1, 1) };
	}
	public class TextAsset : Object { public string text { get; set; } = ""; public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text); }
	public class Material : Object { public Color color = Color.white; }
	public class Mesh : Object { public Vector2[] uv = new Vector2[0]; }
	public class AudioClip : Object { public float length; }

	/// <summary>
	/// Any enabled camera is returned here, unlike Unity, which requires the MainCamera tag.
	/// </summary>
	public class Camera : Behaviour { public static Camera main => Object.FindObjectOfType<Camera>(); }
	public class Renderer : Component { public bool enabled = true; public Material material = new Material(); public int sortingOrder; }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }
	public class Canvas : Behaviour { public Camera worldCamera; public bool overrideSorting; public int sortingOrder; public RenderMode renderMode; }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true; public bool blocksRaycasts = true; public bool ignoreParentGroups; }
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

	public class ParticleSystem : Component
	{
		public struct Particle { public Color32 startColor; public Vector3 position; }
		public int maxParticles = 1000;
		public Color startColor = Color.white;
		public float duration = 1f;
		public int particleCount => 0;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public int GetParticles(Particle[] particles) => 0;
		public void SetParticles(Particle[] particles, int size) { }
	}
}
