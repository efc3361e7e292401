// Stands in for the Unity engine's UI: events, the event system's handler interfaces, and the UI components.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> calls = new List<Delegate>();
		internal void Raise(Action<Delegate> call)
		{
			foreach (var d in calls.ToArray())
				try { call(d); } catch (Exception e) { Debug.LogException(e); }
		}
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() => Raise(d => ((UnityAction)d)());
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg0) => Raise(d => ((UnityAction<T0>)d)(arg0));
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerPress;
		public Vector2 position;
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current => FindObjectOfType<EventSystem>();
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// The event data is ignored, so a click with any pointer button fires onClick, unlike
		/// Unity's Button, which reacts only to the left button.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
		public void OnSubmit(BaseEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public bool isOn = true;
		/// <summary>
		/// Only flips isOn, unlike Unity's Toggle, which also raises onValueChanged on each change.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
		public void OnSubmit(BaseEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		string value = "";
		public string text { get => value; set => this.value = value ?? ""; }
		// Set by whoever ends the edit with a cancel (a host or a test); the engine sets it on Escape.
		public bool wasCanceled { get; set; }
	}
}
