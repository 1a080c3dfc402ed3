// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy, sibling order, positions and sizes).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root => parentRef == null ? this : parentRef.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Vector3 position
		{
			// World position only scales by the parents and ignores their rotation, unlike Unity,
			// which also rotates the offset.
			get { return parentRef == null ? localPosition : parentRef.position + Scale(localPosition, parentRef.lossyScale); }
			set { localPosition = parentRef == null ? value : Unscale(value - parentRef.position, parentRef.lossyScale); }
		}
		public Vector3 lossyScale => parentRef == null ? localScale : Scale(localScale, parentRef.lossyScale);
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Quaternion rotation
		{
			// World rotation adds the parents' Euler angles, where Unity multiplies quaternions,
			// so it only agrees with Unity for rotations about a single axis.
			get { var p = parentRef == null ? Vector3.zero : parentRef.eulerAngles; return Quaternion.Euler(p + localRotation.eulerAngles); }
			set { var p = parentRef == null ? Vector3.zero : parentRef.eulerAngles; localRotation = Quaternion.Euler(value.eulerAngles - p); }
		}
		static Vector3 Scale(Vector3 a, Vector3 s) => new Vector3(a.x * s.x, a.y * s.y, a.z * s.z);
		static Vector3 Unscale(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentRef) return;
			var world = position;
			bool was = gameObject.activeInHierarchy;
			parentRef?.children.Remove(this);
			parentRef = p;
			p?.children.Add(this);
			if (p != null) Runtime.MoveToScene(gameObject, p.gameObject.scene);
			if (worldPositionStays) position = world;
			Runtime.ActiveChanged(gameObject, was);
		}
		public void Rotate(float x, float y, float z) { localEulerAngles = localEulerAngles + new Vector3(x, y, z); }
		public void Rotate(Vector3 e) { Rotate(e.x, e.y, e.z); }
		public int GetSiblingIndex() => parentRef == null ? 0 : parentRef.children.IndexOf(this);
		public void SetSiblingIndex(int index) { if (parentRef == null) return; var l = parentRef.children; l.Remove(this); l.Insert(Mathf.Clamp(index, 0, l.Count), this); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/')) { t = t.children.Find(c => c.name == part && !c.destroyed); if (t == null) return null; }
			return t;
		}
		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentRef) if (t == p) return true; return false; }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		/// <summary>
		/// The rect comes from sizeDelta alone. This matches Unity only when anchorMin equals
		/// anchorMax, because Unity adds the anchor span to the size.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
		/// <summary>
		/// Both setters ignore the value given, where Unity moves that edge of the rect. The
		/// getters assume the anchors meet at one point.
		/// </summary>
		public Vector2 offsetMin { get { return anchoredPosition - sizeDelta * 0.5f; } set { } }
		public Vector2 offsetMax { get { return anchoredPosition + sizeDelta * 0.5f; } set { } }
		public enum Axis { Horizontal, Vertical }
		public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
	}

	public static class RectTransformUtility
	{
		/// <summary>画面の点を矩形のローカル座標へ（カメラなし、回転なし）</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			var p = rect.position;
			var s = rect.lossyScale;
			localPoint = new Vector2(s.x == 0 ? 0 : (screenPoint.x - p.x) / s.x, s.y == 0 ? 0 : (screenPoint.y - p.y) / s.y);
			return true;
		}
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out var l); return rect.rect.Contains(l); }
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => RectangleContainsScreenPoint(rect, screenPoint);
	}
}
