/*
 * Adapts one IEffect, taken from the assigned GameObject in Awake, to the EffectHandlerBase API so
 * it can be stored by id and placed by position and rotation. Its own flag tracks playback: Play
 * sets it, Pause and Stop clear it. CountAlive reports 1 or 0 from that flag, not from the effect.
 */
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
	public class EffectHandler : EffectHandlerBase {

		[SerializeField]
		private GameObject _effectGO;

		private IEffect _effect;

		private bool _isPlaying;

		public override int ID{get{ return _id;}}

		public override bool IsPlaying
		{
			get
			{
				return _isPlaying;
			}
		}

		public override int CountAlive
		{
			get
			{ 
				if (!_isPlaying)
					return 0;
			
				return 1;
			}
		}

		private void Awake()
		{
			if (_effectGO == null)
			{
				Debug.LogError ("_effectGO is null, did you forgot to drag in a prefab in to inspector");
				return;
			}

			// Stays null if the object has no IEffect component. Play, Pause and Stop then log an
			// error and return without touching the flag.
			_effect = _effectGO.GetComponent<IEffect> ();
		}

		public override void Instantiation(int id)
		{
			// Only stores the id; nothing is preloaded here.
			_id = id;
		}

		public override void Play()
		{
			Play(transform.position, transform.rotation);
		}

		public override void Play(Vector3 position)
		{
			Play(position, transform.rotation);
		}

		public override void Play(Vector3 position, Quaternion rotation)
		{
			if (_effect == null)
			{
				Debug.LogError ("_effect is null, does the prefab has an IEffect script on it?");
				return;
			}

			_effect.Play();

			// Position and rotation are applied to this handler's transform, not to _effectGO's.
			transform.position = position;
			transform.rotation = rotation;

			_isPlaying = true;
		}


		public override void Pause()
		{
			if (_effect == null)
			{
				Debug.LogError ("_effect is null, does the prefab has an IEffect script on it?");
				return;
			}

			_effect.Pause ();
			_isPlaying = false;
		}

		public override void Stop()
		{
			if (_effect == null)
			{
				Debug.LogError ("_effect is null, does the prefab has an IEffect script on it?");
				return;
			}

			_effect.Stop();
			_isPlaying = false;
		}
	}
}
