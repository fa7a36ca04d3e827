/*
 * A button component that receives Unity's pointer events and passes each one to its list of
 * ButtonBehaviour components, such as the sound, sprite and colour effects, before raising its own
 * UnityEvent. It owns the shared references (Graphic, Target, Rect, Text), copies them into every
 * behaviour, and notifies behaviours when Interactable or Selected change. Behaviours always
 * receive pointer events, filtered only by their own advancedSettings flags, while the UnityEvents
 * fire only when the button is interactable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelbeVel.UI
{
	[AddComponentMenu("WelbeVel/UI/Button", 30)]
	[DisallowMultipleComponent]
	public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		protected bool _interactable = true;
		[SerializeField]
		protected bool _toggle = false;
		[SerializeField]
		protected bool _selected = false;

		[SerializeField]
		protected Graphic _graphic;
		[SerializeField]
		protected Transform _target;
		[SerializeField]
		protected RectTransform rect;
		[SerializeField]
		protected Text text;

		/// <summary>
		/// Behaviours driven by this button. Null entries are skipped everywhere, and the button
		/// destroys these components when it is destroyed.
		/// </summary>
		public List<ButtonBehaviour> buttonBehaviours = new List<ButtonBehaviour>();

		public UnityEvent onClick;
		public UnityEvent onDown;
		public UnityEvent onUp;
		public UnityEvent onEnter;
		public UnityEvent onExit;
		public UnityEvent onBeginDrag;
		public UnityEvent onDrag;
		public UnityEvent onEndDrag;

		#region PROPERTIES
		public bool Interactable
		{
			get
			{
				return _interactable;
			}
			set
			{
				// Behaviours are notified only on an actual change; assigning the same value does
				// nothing.
				if (_interactable != value)
				{
					_interactable = value;

					OnInteractable(value);
				}
			}
		}

		public Graphic Graphic
		{
			get { return _graphic; }
			set
			{
				// As with Target, Rect and Text, only a changed reference is pushed to the
				// behaviours, and the backing field is assigned either way.
				if(_graphic != value)
				{
					foreach (var button in buttonBehaviours)
					{
						if (button == null)
							continue;

						button.Graphic = value;
					}
				}

				_graphic = value;
			}
		}

		public Transform Target
		{
			get { return _target; }
			set
			{
				if (_target != value)
				{
					foreach (var button in buttonBehaviours)
					{
						if (button == null)
							continue;

						button.Target = value;
					}
				}

				_target = value;
			}
		}

		public RectTransform Rect
		{
			get { return rect; }
			set
			{
				if (rect != value)
				{
					foreach (var button in buttonBehaviours)
					{
						if (button == null)
							continue;

						button.Rect = value;
					}
				}

				rect = value;
			}
		}

		public Text Text
		{
			get { return text; }
			set
			{
				if (text != value)
				{
					foreach (var button in buttonBehaviours)
					{
						if (button == null)
							continue;

						button.Text = value;
					}
				}

				text = value;
			}
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}

			set
			{
				if(_selected != value)
				{
					_selected = value;
					OnSelected();
				}
			}
		}

		/// <summary>
		/// Changing Toggle notifies no behaviour; it only decides whether a click flips Selected.
		/// </summary>
		public bool Toggle
		{
			get
			{
				return _toggle;
			}

			set
			{
				_toggle = value;
			}
		}

		#endregion

		/// <summary>
		/// Target defaults to this transform, and Graphic to one on Target, then to one on this
		/// object. Each behaviour is then given the current references, adopts this button if it
		/// has none, and is initialised through Ini. The final OnInteractable call applies the
		/// starting interactable look.
		/// </summary>
		protected virtual void Awake()
		{
			if (Target == null)
			{
				Target = transform;
			}

			if (Graphic == null)
			{
				Graphic = Target.GetComponent<Graphic>();
			}

			if (Graphic == null)
			{
				Graphic = GetComponent<Graphic>();
			}

			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;
				
				if(button.UIButton == null)
				{
					button.UIButton = this;
				}

				button.Graphic = _graphic;
				button.Target = _target;
				button.Rect = rect;
				button.Text = text;

				button.Ini();
			}
			
			OnInteractable(_interactable);
		}

		protected virtual void OnDestroy()
		{
			if (buttonBehaviours != null)
			{
				foreach (var button in buttonBehaviours)
				{
					if (button == null)
						continue;

					Destroy(button);
				}
			}
		}

		protected virtual void OnSelected()
		{
			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;

				button.OnSelected();
			}
		}

		protected virtual void OnInteractable(bool value)
		{
			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;

				// Behaviours whose UseInteractable flag is off keep their look when
				// interactability changes.
				if (button.advancedSettings.UseInteractable == false)
					continue;

				button.OnInteractable(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Selected flips before the behaviours run, so they see the new state: clicking an
			// unselected toggle makes it selected, and SpriteSwap or TextColorTint then apply the
			// selected look.
			if (_toggle && Interactable)
			{
				Selected = !Selected;
			}

			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;

				if (button.advancedSettings.UsePointerClick == false)
					continue;

				button.OnPointerClick(eventData);
			}

			// A non-interactable button still forwards the event to behaviours, which gate
			// themselves, but never invokes onClick.
			if (onClick != null && Interactable == true)
			{
				onClick.Invoke();
			}
		}

		/// EVENT PASSTHROUGH
		public virtual void OnPointerDown(PointerEventData eventData = null)
		{
			// When called with no argument, eventData is null, and each behaviour receives that
			// null.
			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;

				if (button.advancedSettings.UsePointerDown == false)
					continue;

				button.OnPointerDown(eventData);
			}

			if (onDown != null && Interactable == true)
			{
				onDown.Invoke();
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;

				if (button.advancedSettings.UsePointerEnter == false)
					continue;

				button.OnPointerEnter(eventData);
			}

			if (onEnter != null && Interactable == true)
			{
				onEnter.Invoke();
			}
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;

				if (button.advancedSettings.UsePointerExit == false)
					continue;

				button.OnPointerExit(eventData);
			}

			if (onExit != null && Interactable == true)
			{
				onExit.Invoke();
			}
		}

		public virtual void OnPointerUp(PointerEventData eventData = null)
		{
			foreach (var button in buttonBehaviours)
			{
				if (button == null)
					continue;

				if (button.advancedSettings.UsePointerUp == false)
					continue;

				button.OnPointerUp(eventData);
			}

			if (onUp != null && Interactable == true)
			{
				onUp.Invoke();
			}
		}

		/// <summary>
		/// Unity calls Reset when the component is first added or reset in the editor. Here it
		/// removes the listed behaviour components at once with DestroyImmediate.
		/// </summary>
		public virtual void Reset()
		{
			if (buttonBehaviours != null)
			{
				foreach (var button in buttonBehaviours)
				{
					if (button == null)
						continue;

					DestroyImmediate(button);
				}
			}
		}

		public void ToggleSelected()
		{
			Selected = !Selected;
		}

		/// <summary>
		/// Maps each state kind to one effect: DisableButton sets Interactable, SelectButton sets
		/// Selected, and HideButton activates or deactivates the GameObject. Any other value does
		/// nothing.
		/// </summary>
		public void SetButtonState(ButtonState buttonState, bool value)
		{
			switch (buttonState)
			{
				case ButtonState.DisableButton:
					Interactable = value;
					break;
				case ButtonState.SelectButton:
					Selected = value;
					break;
				case ButtonState.HideButton:
					gameObject.SetActive(value);
					break;
				default:
					break;
			}
		}
	}
}
