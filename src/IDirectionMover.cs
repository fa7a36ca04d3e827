/*
 * Contract for a component whose movement direction is read and set as a Vector3.
 */
using UnityEngine;

public interface IDirectionMover
{
	Vector3 Direction { get; set; }
}
