// Stand-in for the Unity engine (not Unity): UnityEvents and the UI controls the game uses.
// Nothing is drawn; the controls hold their state and raise their events as Unity's do.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		class Persistent { public Object target; public string method; public object arg; }
		List<Persistent> persistent = new List<Persistent>();

		/// <summary>An Inspector-style listener (not Unity's own): calls method (private too) on target with
		/// argument when given, else with the event's value when the method takes one parameter.</summary>
		public void AddPersistentListener(Object target, string method, object argument = null)
		{
			persistent.Add(new Persistent { target = target, method = method, arg = argument });
		}

		protected void InvokePersistent(bool hasValue, object value)
		{
			foreach (Persistent p in persistent.ToArray())
			{
				if (p.target == null) continue;
				MethodInfo m = EngineLoop.Method(p.target.GetType(), p.method, p.arg != null ? 1 : hasValue ? -1 : 0);
				if (m == null) { Debug.LogError("Missing method " + p.target.GetType().Name + "." + p.method); continue; }
				m.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { p.arg ?? value } : null, null);
			}
		}

		protected abstract void RemoveRuntime();

		/// <summary>A copy for Instantiate: persistent listeners remapped, runtime listeners dropped.</summary>
		internal UnityEventBase Copy(Func<object, object> remap)
		{
			UnityEventBase e = (UnityEventBase)MemberwiseClone();
			e.persistent = persistent.ConvertAll(p => new Persistent { target = (Object)remap(p.target), method = p.method, arg = remap(p.arg) });
			e.RemoveRuntime();
			return e;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		UnityAction calls;
		public void AddListener(UnityAction call) { calls += call; }
		public void RemoveListener(UnityAction call) { calls -= call; }
		public void RemoveAllListeners() { calls = null; }
		protected override void RemoveRuntime() { calls = null; }
		public void Invoke()
		{
			InvokePersistent(false, null);
			if (calls != null) calls();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) { calls += call; }
		public void RemoveListener(UnityAction<T0> call) { calls -= call; }
		public void RemoveAllListeners() { calls = null; }
		protected override void RemoveRuntime() { calls = null; }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(true, arg0);
			if (calls != null) calls(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public FontStyle fontStyle { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public class Image : Graphic
	{
		float m_Fill = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_Fill; } set { m_Fill = Mathf.Clamp01(value); } }
		/// <summary>Makes the rect the sprite's size.</summary>
		public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		internal bool m_IsOn;
		ToggleGroup m_Group;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		/// <summary>A change raises onValueChanged. In an active group, turning one on turns the others
		/// off, and the last one on stays on unless allowSwitchOff.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled && (value || !m_Group.AnyOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.TurnOthersOff(this);
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}
		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.toggles.Remove(this);
				m_Group = value;
				if (value == null) return;
				value.toggles.Add(this);
				if (m_IsOn && isActiveAndEnabled) value.TurnOthersOff(this);
			}
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		internal List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff { get; set; }
		internal bool AnyOn() { return toggles.Exists(t => t.m_IsOn); }
		internal void TurnOthersOff(Toggle on) { foreach (Toggle t in toggles.ToArray()) if (t != on) t.isOn = false; }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float m_Min, m_Max = 1f, m_Value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value); } }
		public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value); } }
		/// <summary>Clamped to min..max; a change raises onValueChanged.</summary>
		public float value { get { return m_Value; } set { Set(value); } }
		void Set(float v)
		{
			v = Mathf.Clamp(v, m_Min, m_Max);
			if (v == m_Value) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		string m_Text = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		/// <summary>
		/// Nothing in this stub raises onEndEdit, since no editing takes place; Unity raises it
		/// when the user finishes editing, so here its listeners run only when other code calls
		/// Invoke itself.
		/// </summary>
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		/// <summary>A change raises onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text) return;
				m_Text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public bool inertia { get; set; } = true;
		public float elasticity { get; set; } = 0.1f;
		/// <summary>
		/// Plain stored values here, not clamped to 0..1 and not tied to any content or viewport,
		/// unlike Unity, which derives them from the content's position.
		/// </summary>
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
	}
}
