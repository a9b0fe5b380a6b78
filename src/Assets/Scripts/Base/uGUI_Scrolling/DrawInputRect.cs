/*
 * Defines a rectangle by a canvas-local center and a world-space size, exposes its corners as
 * screen points through the canvas camera, and draws it as an editor gizmo. Min and Max are
 * recomputed by each getter and by OnDrawGizmos.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DrawInputRect : MonoBehaviour
{
    public Canvas canvas;
    public Vector2  Center;
    private Vector3 Min;
    private Vector3 Max;
    [Range(5.0f, 999.0f)]
    public float    Width = 5.0f;
    [Range(5.0f, 999.0f)]
    public float    Height = 3.0f;
    public Color    RectColor = Color.red;

    void Start()
    {

    }

    public Vector3 GetMinPoint
    {
        get
        {
            // The center is canvas-local and the size is applied in world units. For example, a
            // world center of (10, 4, 0) with Width 6 and Height 2 gives Min (7, 3, 0) before
            // projection.
            Vector3 worldCenter = canvas.transform.TransformPoint(Center);
            Min = new Vector3(worldCenter.x - (Width * 0.5f), worldCenter.y - (Height * 0.5f), worldCenter.z);
            // This needs canvas.worldCamera to be assigned.
            return canvas.worldCamera.WorldToScreenPoint(Min);
        }
    }

    public Vector3 GetMaxPoint
    {
        get
        {
            Vector3 worldCenter = canvas.transform.TransformPoint(Center);
            Max = new Vector3(worldCenter.x + (Width * 0.5f), worldCenter.y + (Height * 0.5f), worldCenter.z);
            return canvas.worldCamera.WorldToScreenPoint(Max);
        }
    }

    public void OnDrawGizmos()
    {
        if (canvas != null)
        {
            Vector3 worldCenter = canvas.transform.TransformPoint(Center);
            Gizmos.color = RectColor;
            Gizmos.DrawWireCube(worldCenter, new Vector3(Width, Height, 0.0f));
            Min = new Vector3(worldCenter.x - (Width * 0.5f), worldCenter.y - (Height * 0.5f), worldCenter.z);
            Max = new Vector3(worldCenter.x + (Width * 0.5f), worldCenter.y + (Height * 0.5f), worldCenter.z);
        }
    }
}
