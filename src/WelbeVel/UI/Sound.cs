/*
 * Plays a UI sound for each pointer event the owning UIButton forwards, but only while that button
 * is interactable. If an OverwriteSound asset is set, its clips and sound type replace all five
 * local clips; otherwise the matching local AudioClip is played with SoundType.UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using WelbeVel.Audio;

namespace WelbeVel.UI
{
	public class Sound : ButtonBehaviour
	{
		/// <summary>
		/// When set, every event here uses this asset instead of the clip fields below.
		/// </summary>
		public ButtonSound OverwriteSound;

		public AudioClip OnClick;
		public AudioClip OnUp;
		public AudioClip OnDown;
		public AudioClip OnEnter;
		public AudioClip OnExit;

		/// <summary>
		/// UIButton calls this only when this behaviour's UsePointerClick flag is set, and likewise
		/// for the other pointer handlers.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData)
		{
			if (UIButton.Interactable)
			{
				if(OverwriteSound != null)
				{
					AudioManager.Instance.PlayOneShot(OverwriteSound.OnClick, OverwriteSound.SoundType);
				}
				else
				{
					AudioManager.Instance.PlayOneShot(OnClick, 1.0f, SoundType.UI, 1.0f);
				}
			}
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (UIButton.Interactable)
			{
				if (OverwriteSound != null)
				{
					AudioManager.Instance.PlayOneShot(OverwriteSound.OnDown, OverwriteSound.SoundType);
				}
				else
				{
					AudioManager.Instance.PlayOneShot(OnDown, 1.0f, SoundType.UI, 1.0f);
				}
			}
		}

		public override void OnPointerEnter(PointerEventData eventData)
		{
			if (UIButton.Interactable)
			{
				if (OverwriteSound != null)
				{
					AudioManager.Instance.PlayOneShot(OverwriteSound.OnEnter, OverwriteSound.SoundType);
				}
				else
				{
					AudioManager.Instance.PlayOneShot(OnEnter, 1.0f, SoundType.UI, 1.0f);
				}
			}
		}

		public override void OnPointerExit(PointerEventData eventData)
		{
			if (UIButton.Interactable)
			{
				if (OverwriteSound != null)
				{
					AudioManager.Instance.PlayOneShot(OverwriteSound.OnExit, OverwriteSound.SoundType);
				}
				else
				{
					AudioManager.Instance.PlayOneShot(OnExit, 1.0f, SoundType.UI, 1.0f);
				}
			}
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			if (UIButton.Interactable)
			{
				if (OverwriteSound != null)
				{
					AudioManager.Instance.PlayOneShot(OverwriteSound.OnUp, OverwriteSound.SoundType);
				}
				else
				{
					AudioManager.Instance.PlayOneShot(OnUp, 1.0f, SoundType.UI, 1.0f);
				}
			}
		}

		/// <summary>
		/// Plays the click sound on demand without the Interactable check that the pointer handlers
		/// apply, so it sounds even on a disabled button.
		/// </summary>
		public void PlayClick()
		{
			if (OverwriteSound != null)
			{
				AudioManager.Instance.PlayOneShot(OverwriteSound.OnClick, OverwriteSound.SoundType);
			}
			else
			{
				AudioManager.Instance.PlayOneShot(OnClick, 1.0f, SoundType.UI, 1.0f);
			}
		}
	}
}
