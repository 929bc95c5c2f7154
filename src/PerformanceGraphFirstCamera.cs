/*
 * Forwards OnPreCull on this object to PerformanceGraph.OnFirstPreCull.
 */
using UnityEngine;

public class PerformanceGraphFirstCamera : MonoBehaviour
{
    void OnPreCull()
    {
        PerformanceGraph.OnFirstPreCull();
    }

}
