using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
	/// <summary>
	/// Registry of effect handlers keyed by int id. Instantiation must run first. Most members then
	/// log and return if the dictionary is null, but Add, CheckID and CountAlive read it directly
	/// and would throw.
	/// </summary>
	public class EffectHandlerCollection : MonoBehaviour {

		public const bool DefaultDebugState = true;

		protected bool _isDebugging;

		/// <summary>
		/// Gets a dictionary full of effect handlers with a key and value. With this dictionary the effects are managed.
		/// </summary>
		protected Dictionary<int, IEffectHandler> _effectHandlers;

		/// <summary>
		/// Returns 0 before Instantiation instead of throwing.
		/// </summary>
		public virtual int Count
		{
			get
			{
				if (_effectHandlers == null)
					return 0;

				return _effectHandlers.Count;
			}
		}

		public void Instantiation()
		{
			Instantiation (true);
		}

		/// <summary>
		/// Call this method when using this class the first time. Initiates the dictionary of effect handlers.
		/// </summary>
		/// <param name="debugState">If the state is set to true you will receive log messages.</param>
		public void Instantiation (bool debugState)
		{
			// Calling Instantiation again clears the old handlers and replaces the dictionary, so
			// every id must be added again.
			if (_effectHandlers != null)
				Clear ();

			_effectHandlers = new Dictionary<int, IEffectHandler> ();
			SetDebug (debugState);
		}

		/// <summary>
		/// Adds an effect handler to the dictionary. 
		/// </summary>
		/// <param name="id">Is the id of the effect handler which you want to add.</param>
		/// <param name="effectHandler">Is the effect handler you want to add, this needs to be an "effect handler" script.</param>
		public void Add(int id, IEffectHandler effectHandler)
		{
			// A duplicate id is rejected with a log message, and the handler first registered
			// under that id is kept.
			if (_effectHandlers.ContainsKey (id))
			{
				DebugLog ("The provided id is already known, please use a different id");
				return;
			}

			if (CheckState ())
				_effectHandlers.Add (id, effectHandler);
		}

		/// <summary>
		/// Removes an effect handler from the dictionary.
		/// </summary>
		/// <param name="id">The id of the effect handler you want to remove.</param>
		public void Remove(int id)
		{
			// An unknown id is logged and ignored, so removing twice does no harm.
			if (CheckID (id) && CheckState ())
				_effectHandlers.Remove (id);
		}

		/// <summary>
		/// Clears the dictionary, so all the effect handlers are removed.
		/// </summary>
		public void Clear()
		{
			if (CheckState ())
				_effectHandlers.Clear ();
		}

		/// <summary>
		/// A boolean to check if your effect is currently playing.
		/// </summary>
		/// <param name="id">The id of the effect you are checking.</param>
		/// <returns>True is playing / False is not playing.</returns>
		public bool IsPlaying(int id)
		{
			// An unknown id returns false rather than throwing.
			if (!CheckID(id))
				return false;

			if (!CheckState ())
				return false;

			return _effectHandlers [id].IsPlaying;
		}
	
		/// <summary>
		/// Plays an effect by ID on it's original position and rotation.
		/// </summary>
		/// <param name="id">The id of the effect you want to play.</param>
		public void Play(int id)
		{
			// Each per-id call is skipped with a log message when the id is unknown, so callers
			// get no error back.
			if (CheckID (id) && CheckState ())
				_effectHandlers [id].Play ();
		}

		/// <summary>
		/// Plays an effect by ID on a specificed position.
		/// </summary>
		/// <param name="id">The id of the effect you want to use.</param>
		/// <param name="position">The position where the effects needs to be played on.</param>
		public void Play(int id, Vector3 position)
		{
			if (CheckID (id) && CheckState ())
				_effectHandlers[id].Play(position);
		}

		/// <summary>
		/// Plays an effect by ID on a specificed position and rotation.
		/// </summary>
		/// <param name="id">The id of the effect you want to use.</param>
		/// <param name="position">The position where the effect needs to be played on.</param>
		/// <param name="rotation">The rotation where the effect needs to be played on.</param>
		public void Play(int id, Vector3 position, Quaternion rotation)
		{
			if (CheckID (id) && CheckState ())
				_effectHandlers[id].Play(position, rotation);
		}

		/// <summary>
		/// Pauses an effect, please not that this freezes the effect so when this effect is played again, it will be at the momentary frame
		/// </summary>
		/// <param name="id">The id of the effect you want to pause.</param>
		public void Pause(int id)
		{
			if (CheckID (id) && CheckState ())
				_effectHandlers[id].Pause();
		}

		/// <summary>
		/// Stops the effect by the provided ID
		/// </summary>
		/// <param name="id">The id of the effect you want to stop.</param>
		public void Stop(int id)
		{
			if (CheckID (id) && CheckState ())
			{
				_effectHandlers [id].Stop ();
			}
		}

		/// <summary>
		/// Plays all the effects in the dictionary.
		/// </summary>
		public void PlayAll()
		{
			if (!CheckState ())
				return;

			// Each entry is looked up again by key through Play. Handlers must not add or remove
			// entries during this loop, or the enumeration fails.
			foreach (var value in _effectHandlers)
				Play (value.Key);
		}

		/// <summary>
		/// Pauses all the effects current playing.
		/// </summary>
		public void PauseAll()
		{
			if (!CheckState ())
				return;

			foreach (var value in _effectHandlers)
				Pause (value.Key);
		}

		/// <summary>
		/// Stops all the effects current playing.
		/// </summary>
		public void StopAll()
		{
			if (!CheckState ())
				return;

			foreach (var value in _effectHandlers)
				Stop (value.Key);
		}

		/// <summary>
		/// Returns the amount of alive instances.
		/// </summary>
		/// <param name="id">The id of the effect you want to check.</param>
		/// <returns>The amount of alive instances.</returns>
		public int CountAlive(int id)
		{
			// Unlike the other lookups this has no id check, so an unknown id throws
			// KeyNotFoundException.
			return _effectHandlers [id].CountAlive;
		}

		/// <summary>
		/// Enables or disables the debugging log messages.
		/// </summary>
		/// <param name="debugState">If the state is true you will receive the log messages, if it is false you won't receive log messages. </param>
		public void SetDebug(bool debugState)
		{
			_isDebugging = debugState;
		}

		/// <summary>
		/// Check to see if the log message needs to be enabled
		/// </summary>
		/// <param name="message">The message you want to be logged.</param>
		protected void DebugLog(string message)
		{
			// The message is wrapped in Unity rich-text tags, which the Console shows as orange
			// and bold, and is prefixed with this component's ToString.
			if (_isDebugging)
				Debug.Log(string.Format("<color=orange>{0}</color> - <b>{1}</b>", this, message));
		}

		/// <summary>
		/// Checks the provided ID to see if the ID is known.
		/// </summary>
		/// <param name="id">Is the ID of the effect you want to check.</param>
		/// <returns>True is you passed, False if you failed.</returns>
		protected bool CheckID(int id)
		{
			// Logs only when debugging is on, but returns false either way.
			if (!_effectHandlers.ContainsKey (id)) {
				DebugLog ("The provided id is not known, are you sure this id is added?");
				return false;
			} 

			return true;
		}

		/// <summary>
		/// Checks the state of the _effectHandlers dictionary, to see if you are allowed to edit or get content.
		/// </summary>
		/// <returns>True if you are allowed to edit or get content, False if you are not allowed to.</returns>
		protected bool CheckState()
		{
			// Null until an Instantiation overload has run.
			if (_effectHandlers == null)
			{
				DebugLog ("EffectHandler dictionary is null, did you called any Instantiation method?");
				return false;
			}

			return true;
		}
	}
}
