using PathologicalGames;
using UnityEngine;

public class OnCreatedDelegateExample : MonoBehaviour 
{
	/// <summary>
	/// Registers RunMe for the "Audio" pool so it runs once for that pool when it is created.
	/// </summary>
	void Awake ()
	{
		// Add another delegate right in code if you want.
		PoolManager.Pools.AddOnCreatedDelegate("Audio", RunMe);
	}
	
	public void RunMe(SpawnPool pool)
	{
		Debug.Log("Delegate ran for pool " + pool.poolName);
	}
}
