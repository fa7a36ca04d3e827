/*
 * Holds two ShipDataObject references, ShipData and EnemyData, for a ship object.
 */
using UnityEngine;

public class ShipObject : MonoBehaviour {

    public ShipDataObject ShipData;
    public ShipDataObject EnemyData;
}
