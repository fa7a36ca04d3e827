using System;
using UnityEngine;
using System.Reflection;

//BUG: setting the state while in one of it's state functions will cause unintential behaviour, as the state machine 
//     will deem the state as finished while it may not be.

public class StateMachine<T> where T : struct, IConvertible
{
	private Action[] StartState;
	private Action[] UpdateState;
	private Action[] EndState;

	private object stateClass;

	private bool isInitialized = false;

	public T oldState
	{
		get;
		private set;
	}

	public T currentState
	{
		get;
		private set;
	}

	public T newState
	{
		get;
		private set;
	}


	/// <summary>
	/// Initializes a new instance of the <see cref="StateMachine{T}"/> class.
	/// Creates a FSM when an instance is constructed.
	/// </summary>
	/// <param name="className">Class name.</param>
	public StateMachine(object className)
	{
		// The enum check runs here because the struct/IConvertible constraint still admits
		// non-enum types.
		if(!typeof(T).IsEnum)
			throw new ArgumentException("T must be an enumerated type");

		stateClass = className;
		CreateDelegate();
	}

	/// <summary>
	/// Destructor, clears all event handler subscriptions.
	/// </summary>
	~StateMachine()
	{
		for (int i = 0; i < StartState.Length; ++i)
		{
			StartState[i] = null;
			UpdateState[i] = null;
			EndState[i] = null;
		}
	}

	/// <summary>
	/// Sets the state. once set it will run the end function of the current state and the start function of the new state.
	/// Optionally it will also run the update function of the new state. A check is in place the prevent the state to be
	/// locked into a non-existent state, since the update function does not have to be set.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="forceUpdate">If set to <c>true</c> run states update upon setting a state.</param>
	public void SetState(T state, bool forceUpdate = false)
	{
		if(!typeof(T).IsEnum)
			throw new ArgumentException("T must be an enumerated type");
		
		// Enum values index the delegate arrays, so values must be 0 to N-1 in declaration order.
		int actualState = (int)(object)state;
		
		//Before calling end phase, infinite loop protection
		if(((int)(object)currentState != actualState &&  (int)(object)newState != actualState) || !isInitialized)
		{
			int tempNewState = (int)(object)currentState;
			
			newState = state;
			
			// The first SetState skips End for the default state, which was never started.
			if(EndState[tempNewState] != null && isInitialized)
				EndState[tempNewState]();

            isInitialized = true;

			oldState = currentState;
			currentState = state;

			if(StartState[actualState] != null)
				StartState[actualState]();

			
			if(forceUpdate && UpdateState[actualState] != null)
				UpdateState[actualState]();
		}
	}

	/// <summary>
	/// Creates the delegates.
	/// Collects all possible states from function names using the enum name
	/// </summary>
	private void CreateDelegate()
	{
		//get data
		string[] stateNames = Enum.GetNames(typeof(T));

		//resize arrays
		Array.Resize(ref StartState, stateNames.Length);
		Array.Resize(ref UpdateState, stateNames.Length);
		Array.Resize(ref EndState, stateNames.Length);

		//iterate through names and add name as extention on delegate: eg <\ StartState -> Begin_B <\
		for(int i = 0; i < stateNames.Length; ++i)
		{
			StartState[i] = ConfigureDelegate("Begin_" + stateNames[i]);
			UpdateState[i] = ConfigureDelegate("Update_" + stateNames[i]);
			EndState[i] = ConfigureDelegate("End_" + stateNames[i]);
		}
	}

	/// <summary>
	/// Creates the delegate.
	/// Gets the object's type and searches its public and non-public instance methods. When a method corresponds to our created
	/// delegate name it will assign it and invoke it like any multicast delegate. The method will only be called while
	/// the state is changed.
	/// </summary>
	/// <returns>The delegate.</returns>
	/// <param name="functionName">Function name.</param>
	private Action ConfigureDelegate(string functionName)
	{
		// Looks the method up by name only; an overload or a signature that is not void with no
		// parameters fails in CreateDelegate.
		if(stateClass.GetType().GetMethod(functionName, BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) != null)
			return (Action)Delegate.CreateDelegate(typeof(Action), stateClass, functionName);

		return null;
	}

    public void Update()
    {
        int actualState = (int)(object)currentState;

        if (UpdateState[actualState] != null)
            UpdateState[actualState]();
    }
}
