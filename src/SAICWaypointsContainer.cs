using UnityEngine;
using System.Collections.Generic;

//This script just gathers a list of waypoints for the IC2D model
public class SAICWaypointsContainer : MonoBehaviour {
    //Store all waypoints in a public list
    public List<Transform> waypoints = new List<Transform>();

    /// <summary>
    /// Runs whenever the scene view repaints, in edit mode too. It only draws and changes nothing.
    /// </summary>
    void OnDrawGizmos()
    {
        //Run through the list while drawing some gizmos to give a visual representation of the waypoints
        for (int i = 0; i < waypoints.Count; i++)
        {
            //Draw the waypoint location and its name
            Gizmos.color = new Color(0, 1, 1, 0.3f);
            Gizmos.DrawSphere(waypoints[i].transform.position, 2f);
            // The faint sphere marks the point. The wire sphere shows a 20 unit radius around it.
            Gizmos.DrawWireSphere(waypoints[i].transform.position, 20);

            //Draw lines between each waypoint for a better visualisation of our path
            if (i < waypoints.Count - 1 && waypoints[i] && waypoints[i + 1] && waypoints.Count > 0)
            {
                Gizmos.color = Color.green;
                if (i < waypoints.Count - 1)
                {
                    // Segment from this waypoint to the next, following list order.
                    Gizmos.DrawLine(waypoints[i].position, waypoints[i + 1].position);
                }
                    //If we are at the end of the path, draw an extra line to make a loop
                if (i < waypoints.Count - 2)
                {
                    // This closing line needs at least three waypoints, because i < Count - 2 is
                    // never true for a list of two.
                    Gizmos.DrawLine(waypoints[waypoints.Count - 1].position, waypoints[0].position);
                }
            }
        }
    }
}
