/*
 * Swaps the button Image's sprite to match its state: highlighted on enter, pressed on down,
 * disabled when made non-interactable, and the normal or selected sprite on click, up and exit.
 * Every handler leaves the sprite unchanged when the chosen sprite field is empty. The pointer
 * handlers also do nothing while the button is not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
	public class SpriteSwap : ButtonBehaviour
	{
		public Sprite NormalSprite;
		public Sprite HighlightedSprite;
		public Sprite PressedSprite;
		public Sprite DisabledSprite;
		public Sprite SelectedSprite;

		/// <summary>
		/// Selection takes priority, so a selected toggle returns to SelectedSprite rather than
		/// NormalSprite after release or exit.
		/// </summary>
		protected Sprite GetNormalSprite()
		{
			if (UIButton.Selected)
			{
				return SelectedSprite;
			}

			return NormalSprite;
		}

		public override void OnSelected()
		{
			// Graphic must be an Image or null; the explicit cast throws for any other Graphic
			// type.
			Image image = (Image)Graphic;

			if (image == null || !UIButton.Interactable)
				return;

			Sprite selectedSprite = GetNormalSprite();

			if (selectedSprite == null)
				return;

			image.sprite = selectedSprite;
		}

		/// <summary>
		/// Not gated on Interactable, since it is the call that reports that flag changing.
		/// Re-enabling restores the normal or selected sprite.
		/// </summary>
		public override void OnInteractable(bool value)
		{
			Image image = (Image)Graphic;

			if (image == null)
				return;

			Sprite selectedSprite = value ? GetNormalSprite() : DisabledSprite;

			if (selectedSprite == null)
				return;

			image.sprite = selectedSprite;
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			Image image = (Image)Graphic;

			if (image == null || !UIButton.Interactable)
				return;

			Sprite selectedSprite = GetNormalSprite();

			if (selectedSprite == null)
				return;

			image.sprite = selectedSprite;
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			Image image = (Image)Graphic;

			if (image == null || !UIButton.Interactable)
				return;

			Sprite selectedSprite = PressedSprite;

			if (selectedSprite == null)
				return;

			image.sprite = selectedSprite;
		}

		public override void OnPointerEnter(PointerEventData eventData)
		{
			Image image = (Image)Graphic;

			if (image == null || !UIButton.Interactable)
				return;

			Sprite selectedSprite = HighlightedSprite;

			if (selectedSprite == null)
				return;

			image.sprite = selectedSprite;
		}

		public override void OnPointerExit(PointerEventData eventData)
		{
			Image image = (Image)Graphic;

			if (image == null || !UIButton.Interactable)
				return;

			Sprite selectedSprite = GetNormalSprite();

			if (selectedSprite == null)
				return;

			image.sprite = selectedSprite;
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			Image image = (Image)Graphic;

			if (image == null || !UIButton.Interactable)
				return;

			Sprite selectedSprite = GetNormalSprite();

			if (selectedSprite == null)
				return;

			image.sprite = selectedSprite;
		}
	}
}
