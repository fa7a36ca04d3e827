/*
 * Contract for something that reports IsFiring and is used against a target Transform.
 */
using UnityEngine;

public interface IFireLoad
{
	bool IsFiring { get; }
	void Use(Transform target);
}
