using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
	/// <summary>
	/// A visual or audio add-on driven by its UIButton, which copies its references in, calls Ini
	/// and forwards the events that advancedSettings allows. The base methods do nothing.
	/// </summary>
	public abstract class ButtonBehaviour : MonoBehaviour
	{
		[Serializable]
		public class AdvancedSettings
		{
			public bool UseInteractable = true;
			public bool UsePointerClick = true;
			public bool UsePointerDown = true;
			public bool UsePointerEnter = true;
			public bool UsePointerExit = true;
			public bool UsePointerUp = true;
		}

		public AdvancedSettings advancedSettings = new AdvancedSettings();

		public UIButton UIButton { get; set; }
		public Graphic Graphic { get; set; }
		public Transform Target { get; set; }
		public RectTransform Rect { get; set; }
		public Text Text { get; set; }

		public virtual void Ini()
		{
		}

		public virtual void OnSelected()
		{
		}

		public virtual void OnInteractable(bool value)
		{
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}
	}
}
