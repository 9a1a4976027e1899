/*
 * Sizes the main orthographic camera on Awake so its visible width equals AdjustValue world units:
 * it measures the width at size 1, then scales.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
    public float AdjustValue = 4.05f;

    void Awake()
    {
        var camera = Camera.main;
        camera.orthographicSize = 1;
        var pos1 = camera.ViewportToWorldPoint(new Vector3(0, 0, 1));
        var pos2 = camera.ViewportToWorldPoint(new Vector3(1, 0, 1));
        camera.orthographicSize = AdjustValue / (pos1 - pos2).magnitude;
    }
}
