// Stand-in for UnityEngine.UI.Toggle and ToggleGroup: isOn fires onValueChanged on change; a group keeps at most one toggle on.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] internal ToggleGroup m_Group;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null)
				m_Group.toggles.Remove(this);
			if (setMemberValue)
				m_Group = newGroup;
			if (newGroup != null && IsActive())
			{
				if (!newGroup.toggles.Contains(this))
					newGroup.toggles.Add(this);
				if (m_IsOn)
					newGroup.NotifyToggleOn(this, true);
			}
		}

		internal void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			// No checkmark graphic is faded here, unlike Unity's Toggle, which also shows or hides
			// its graphic.
			if (m_Group != null && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.m_AllowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
				m_OnValueChanged.Invoke(m_IsOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Any pointer button flips this stub, unlike Unity, which toggles only on a
			// left-button click.
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] internal bool m_AllowSwitchOff;

		// Registered by the toggles themselves; entries that no longer name this group (e.g. after Instantiate) drop out.
		internal readonly List<Toggle> toggles = new List<Toggle>();

		List<Toggle> Members
		{
			get
			{
				toggles.RemoveAll(x => x == null || x.m_Group != this);
				return toggles;
			}
		}

		internal bool AnyTogglesOn()
		{
			return Members.Exists(x => x.isOn);
		}

		internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (var other in Members.ToArray())
			{
				if (other != toggle)
					other.Set(false, sendCallback);
			}
		}
	}
}
