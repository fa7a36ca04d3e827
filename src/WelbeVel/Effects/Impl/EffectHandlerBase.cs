using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
	/// <summary>
	/// Base for handlers stored in EffectHandlerCollection under their ID. The two parameterised
	/// Play overloads default to doing nothing, so a subclass must override them for positioned
	/// plays from the collection to have any effect.
	/// </summary>
	public abstract class EffectHandlerBase : MonoBehaviour, IEffectHandler {

		/// <summary>
		/// Is the id of the effect handler, this is the key that is used for calling your effects.
		/// </summary>
		protected int _id;

		/// <summary>
		/// Returns the id.
		/// </summary>
		public abstract int ID {get;}

		/// <summary>
		/// Is the effect is playing, if the effect is active set this callback property to true.
		/// </summary>
		public abstract bool IsPlaying { get; }

		/// <summary>
		/// The amount of instances that are alive.
		/// </summary>
		public abstract int CountAlive { get; }

		/// <summary>
		/// Use it for setting the id. Used for setting the id, can also be used for preloading an instance.
		/// </summary>
		/// <param name="id">Is the id, which is used for using other methods.</param>
		public abstract void Instantiation(int id);

		/// <summary>
		/// Starts the Effect on it's transform properties.
		/// </summary>
		public abstract void Play();

		/// <summary>
		/// Play the effect on a specificed position.
		/// </summary>
		/// <param name="position">The position to play the effect on.</param>
		public virtual void Play(Vector3 position){}
	
		/// <summary>
		/// Plays the effect on a specified position and rotation.
		/// </summary>
		/// <param name="position">The position to play the effect on.</param>
		/// <param name="rotation">The rotation to play the effect on.</param>
		public virtual void Play(Vector3 position, Quaternion rotation){}

		/// <summary>
		/// Pauses an effect, please not that this freezes the effect so when this effect is played again, it will be at the momentary frame
		/// </summary>
		public abstract void Pause ();

		/// <summary>
		/// Stops a effect, please note that on some emitters the main emitter is paused for some time so the secondary emitters are finished.
		/// </summary>
		public abstract void Stop ();
	}
}
