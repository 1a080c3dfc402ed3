// Stand-in for the Mobcast Coffee UI plug-in (Mobcast.Coffee.UI.ScrollSnap): snaps a ScrollRect's content
// so that one of its active children sits at the centre. The content's local position is the scroll offset:
// child i is centred when content position + child position = 0 on the scroll axis (horizontal or vertical,
// from the ScrollRect's flags, else from how the children are laid out).
// snapIndex is the centred child, or -1 while the content moves or has no child. Setting it jumps there.
// A drag (the EventSystem's drag events) moves the content; at its end the content glides to the next or
// previous child in the drag's direction (or back) over SnapSeconds of engine time. Each snap raises
// onValueChanged with the ScrollSnap.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mobcast.Coffee.UI
{
	public class ScrollSnap : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable] public class SnapEvent : UnityEvent<ScrollSnap> { }

		const float SnapSeconds = 0.25f;

		public ScrollRect scrollRect;

		public SnapEvent onValueChanged = new SnapEvent();

		bool dragging, moving;
		int dragStartIndex = -1;
		float dragDistance;
		int targetIndex = -1;
		float moveFrom, moveElapsed;

		protected override void Awake()
		{
			if (scrollRect == null) scrollRect = GetComponent<ScrollRect>();
		}

		RectTransform Content => scrollRect != null ? scrollRect.content : null;

		List<Transform> Items => Content == null ? new List<Transform>() : Content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();

		bool Horizontal
		{
			get
			{
				if (scrollRect != null && scrollRect.horizontal != scrollRect.vertical) return scrollRect.horizontal;
				var items = Items;
				if (items.Count < 2) return true;
				float sx = items.Max(t => t.localPosition.x) - items.Min(t => t.localPosition.x);
				float sy = items.Max(t => t.localPosition.y) - items.Min(t => t.localPosition.y);
				return sx >= sy;
			}
		}

		float Axis(Vector3 v) => Horizontal ? v.x : v.y;

		float ContentPos
		{
			get { return Axis(Content.localPosition); }
			set { var p = Content.localPosition; if (Horizontal) p.x = value; else p.y = value; Content.localPosition = p; }
		}

		int Nearest()
		{
			var items = Items;
			if (items.Count == 0) return -1;
			float pos = ContentPos;
			int best = 0;
			for (int i = 1; i < items.Count; i++)
				if (Math.Abs(pos + Axis(items[i].localPosition)) < Math.Abs(pos + Axis(items[best].localPosition))) best = i;
			return best;
		}

		/// <summary>The centred child's index; -1 while moving or with no child. Setting it jumps to that child.</summary>
		public int snapIndex
		{
			get { return dragging || moving ? -1 : Nearest(); }
			set
			{
				var items = Items;
				if (value < 0 || value >= items.Count) return;
				dragging = moving = false;
				if (scrollRect != null) scrollRect.velocity = Vector2.zero;
				ContentPos = -Axis(items[value].localPosition);
				onValueChanged.Invoke(this);
			}
		}

		/// <summary>The centred child (null while moving).</summary>
		public GameObject snapObject
		{
			get { int i = snapIndex; return i < 0 ? null : Items[i].gameObject; }
		}

		public bool canNextSnap { get { int i = snapIndex; return i >= 0 && i < Items.Count - 1; } }

		public bool canPrevSnap { get { return snapIndex > 0; } }

		bool CanScroll => IsActive() && scrollRect != null && scrollRect.enabled && Content != null && Items.Count > 0;

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (!CanScroll) return;
			dragStartIndex = moving ? targetIndex : Nearest();
			moving = false;
			dragging = true;
			dragDistance = 0f;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!dragging || !CanScroll) return;
			float d = Horizontal ? eventData.delta.x : eventData.delta.y;
			dragDistance += d;
			ContentPos += d;
			scrollRect.velocity = Horizontal ? new Vector2(d / Time.deltaTime, 0f) : new Vector2(0f, d / Time.deltaTime);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!dragging) return;
			dragging = false;
			if (!CanScroll) return;
			var items = Items;
			int target = Nearest();
			int start = Mathf.Clamp(dragStartIndex, 0, items.Count - 1);
			if (target == start && Math.Abs(dragDistance) > 0f)
			{
				// 子の並びの向きに合わせて、ドラッグした方向の隣へ
				int step = Math.Sign(-dragDistance) * (Axis(items[items.Count - 1].localPosition) >= Axis(items[0].localPosition) ? 1 : -1);
				target = Mathf.Clamp(start + step, 0, items.Count - 1);
			}
			targetIndex = target;
			moveFrom = ContentPos;
			moveElapsed = 0f;
			moving = true;
		}

		void Update()
		{
			if (!moving) return;
			var items = Items;
			if (targetIndex < 0 || targetIndex >= items.Count) { moving = false; return; }
			moveElapsed += Time.deltaTime;
			float t = Mathf.Clamp01(moveElapsed / SnapSeconds);
			float to = -Axis(items[targetIndex].localPosition);
			float before = ContentPos;
			ContentPos = Mathf.Lerp(moveFrom, to, t);
			float v = (ContentPos - before) / Time.deltaTime;
			if (scrollRect != null) scrollRect.velocity = Horizontal ? new Vector2(v, 0f) : new Vector2(0f, v);
			if (t >= 1f)
			{
				moving = false;
				if (scrollRect != null) scrollRect.velocity = Vector2.zero;
				onValueChanged.Invoke(this);
			}
		}

		protected override void OnDisable()
		{
			// 移動中に止まったら、その場で目標へ
			if (moving && targetIndex >= 0 && targetIndex < Items.Count)
			{
				moving = false;
				ContentPos = -Axis(Items[targetIndex].localPosition);
				if (scrollRect != null) scrollRect.velocity = Vector2.zero;
				onValueChanged.Invoke(this);
			}
			dragging = false;
		}
	}
}
