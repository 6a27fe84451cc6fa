// Stand-in for Unity's UI widgets and UnityEvent (engine not available here): Image, Slider, Toggle,
// Button, CanvasGroup and LayoutRebuilder hold their values and fire their listeners; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// Listeners are called in order, each through Engine.Safe. Serializable: a clone gets its own list.
	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) Engine.Safe(() => c()); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) Engine.Safe(() => c(arg0)); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		[SerializeField] float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}

	public class Button : MonoBehaviour
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Slider : MonoBehaviour
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public float minValue = 0f, maxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// Clamped to minValue..maxValue; a change fires onValueChanged.
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class ToggleGroup : MonoBehaviour { }

	public class Toggle : MonoBehaviour
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		/// Turning this toggle on turns off the other active toggles of the same group.
		public ToggleGroup group;
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
		public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (value == m_IsOn) return;
				m_IsOn = value;
				if (value && group != null)
					foreach (Toggle t in FindObjectsOfType<Toggle>())
						if (t != this && t.group == group) t.isOn = false;
				m_OnValueChanged.Invoke(value);
			}
		}
	}

	public static class LayoutRebuilder
	{
		/// Layout here is the host's sizeDelta, so there is nothing to rebuild.
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}
