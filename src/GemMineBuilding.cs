/*
 * Empty class with only a no-argument constructor and no state.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Utility;

public class GemMineBuilding
{
    public GemMineBuilding()
    {

    }
}
