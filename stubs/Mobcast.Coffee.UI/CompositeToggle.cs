// Stand-in for the Mobcast Coffee UI plug-in (Mobcast.Coffee.UI.CompositeToggle): a toggle with a state
// index (booleanValue is index 0/1). Each state shows one target object and hides the others (the
// serialized targets, or else the object's children in order). A click moves to the next state while the
// component is enabled; every change of state raises onValueChanged with the new index.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Mobcast.Coffee.UI
{
	public class CompositeToggle : UIBehaviour, IPointerClickHandler
	{
		[Serializable] public class ValueChangedEvent : UnityEvent<int> { }

		public ValueChangedEvent onValueChanged = new ValueChangedEvent();

		[SerializeField] List<GameObject> targets = new List<GameObject>();
		[SerializeField] int m_Index;

		public int indexValue
		{
			get { return m_Index; }
			set { SetIndex(value); }
		}

		public bool booleanValue
		{
			get { return m_Index != 0; }
			set { SetIndex(value ? 1 : 0); }
		}

		List<GameObject> Targets => targets.Count > 0 ? targets : transform.Cast<Transform>().Select(t => t.gameObject).ToList();

		int StateCount => Math.Max(2, Targets.Count);

		protected override void Awake() { Apply(); }

		void SetIndex(int value)
		{
			value = Mathf.Clamp(value, 0, StateCount - 1);
			if (value == m_Index) return;
			m_Index = value;
			Apply();
			onValueChanged.Invoke(value);
		}

		void Apply()
		{
			var list = Targets;
			for (int i = 0; i < list.Count; i++) if (list[i] != null) list[i].SetActive(i == m_Index);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive()) return;
			SetIndex((m_Index + 1) % StateCount);
		}
	}
}
