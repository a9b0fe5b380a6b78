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
            Vector3 p1 = canvas.transform.TransformPoint(Center);
            Min = new Vector3(p1.x - (Width * 0.5f), p1.y - (Height * 0.5f), p1.z);
            Vector3 p2 = canvas.worldCamera.WorldToScreenPoint(Min);
            return p2;
        }
    }

    public Vector3 GetMaxPoint
    {
        get
        {
            Vector3 p1 = canvas.transform.TransformPoint(Center);
            Max = new Vector3(p1.x + (Width * 0.5f), p1.y + (Height * 0.5f), p1.z);
            Vector3 p2 = canvas.worldCamera.WorldToScreenPoint(Max);
            return p2;
        }
    }

    public void OnDrawGizmos()
    {
        if (canvas != null)
        {
            Vector3 p1 = canvas.transform.TransformPoint(Center);
            Gizmos.color = RectColor;
            Gizmos.DrawWireCube(p1, new Vector3(Width, Height, 0.0f));
            Min = new Vector3(p1.x - (Width * 0.5f), p1.y - (Height * 0.5f), p1.z);
            Max = new Vector3(p1.x + (Width * 0.5f), p1.y + (Height * 0.5f), p1.z);
        }
    }
}
