/*
 * Tweens the button text's colour to the colour for each state over fadeDuration with easetype,
 * using DOTween with SetUpdate(true) so fades still run when the time scale is zero. The pointer
 * handlers and OnSelected do nothing without a Text or while the button is not interactable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
	public class TextColorTint : ButtonBehaviour
	{
		public Color normalColor = Color.white;
		public Color highlightedColor = Color.white;
		public Color pressedColor = Color.gray;
		public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Color SelectedColor = Color.gray;

		public float fadeDuration = 0.1f;
		public Ease easetype = Ease.Linear;

		/// <summary>
		/// A selected toggle rests on SelectedColor instead of normalColor.
		/// </summary>
		protected Color GetNormalColor()
		{
			if (UIButton.Selected)
			{
				return SelectedColor;
			}

			return normalColor;
		}

		public override void OnSelected()
		{
			if (Text == null || !UIButton.Interactable)
				return;

			Text.DOColor(GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
		}

		public override void OnInteractable(bool value)
		{
			if (Text == null)
				return;

			// Runs regardless of Interactable because it reports that flag changing: disabledColor
			// when off, the normal or selected colour when on.
			Text.DOColor(!value ? disabledColor : GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (Text == null || !UIButton.Interactable)
				return;

			Text.DOColor(GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (Text == null || !UIButton.Interactable)
				return;

			PressedState();
		}

		public override void OnPointerEnter(PointerEventData eventData)
		{
			if (Text == null || !UIButton.Interactable)
				return;

			Text.DOColor(highlightedColor, fadeDuration).SetEase(easetype).SetUpdate(true);
		}

		public override void OnPointerExit(PointerEventData eventData)
		{
			if (Text == null || !UIButton.Interactable)
				return;

			Text.DOColor(GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			if (Text == null || !UIButton.Interactable)
				return;

			UnpressedState();
		}


		/// <summary>
		/// Unlike the handlers, PressedState and UnpressedState skip the null and Interactable
		/// checks, so Text must be set before calling them. UnpressedState returns to normalColor
		/// even when the button is selected.
		/// </summary>
		public void PressedState()
		{
			Text.DOColor(pressedColor, fadeDuration).SetEase(easetype).SetUpdate(true);
		}
		
		public void UnpressedState()
		{
			Text.DOColor(normalColor, fadeDuration).SetEase(easetype).SetUpdate(true);
		}
	}
}
