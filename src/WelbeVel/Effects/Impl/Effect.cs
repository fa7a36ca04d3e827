/*
 * Wraps one ParticleSystem behind IEffect. If none is assigned in the inspector, one is looked up
 * on this object or its children on Awake and again on each enable. Play, Pause and Stop do
 * nothing while none is found.
 */
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
	public class Effect : MonoBehaviour, IEffect
	{

		[SerializeField]
		private ParticleSystem _particleSystem;

		[SerializeField]
		private bool _withChildren;

		private bool _isPlaying = false;

		public GameObject GameObject
		{
			get{ return gameObject; }
		}

		public Transform Transform
		{
			get{ return transform; }
		}

		public bool IsAlive
		{
			get{ return _particleSystem != null && _particleSystem.isPlaying; }
		}

		public void Pause()
		{
			if (_particleSystem != null)
				_particleSystem.Pause(_withChildren);
		}

		public void Play()
		{
			if (_particleSystem != null)
				_particleSystem.Play(_withChildren);
		}

		public void Stop()
		{
			if(_particleSystem != null)
				_particleSystem.Stop(_withChildren);
		}

		private void Awake()
		{
			GetParticleSystem();
		}

		private void OnEnable()
		{
			GetParticleSystem();
		}

		private void GetParticleSystem()
		{
			if(_particleSystem == null)
				_particleSystem = GetComponentInChildren<ParticleSystem>();
		}
	}
}
