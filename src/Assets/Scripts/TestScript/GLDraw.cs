/*
 * Queues quads and polylines from static calls, then draws them with immediate-mode GL in
 * OnPostRender, which Unity calls on scripts attached to a camera. Every queue is emptied after
 * drawing, so shapes must be queued again each frame to stay visible. Shapes queued without a
 * color are black. All queues are static and shared by every GLDraw.
 */
using UnityEngine;
using System.Collections.Generic;

public class GLDraw : MonoBehaviour
{
    static Material lineMaterial;
    /// <summary>
    /// Each shape list has a parallel color list, and an entry's color sits at the same index as
    /// its shape.
    /// </summary>
    static List<Vector3[]> quads = new List<Vector3[]>();
    static List<Color> quadColors = new List<Color>();
    static List<Vector3[]> lines = new List<Vector3[]>();
    static List<Color> lineColors = new List<Color>();

    static void CreateLineMaterial ()
    {
        if (!lineMaterial) {
            // Built once from inline shader source and reused afterwards. It blends by source
            // alpha and turns off depth writes and face culling.
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                "SubShader { Pass { " +
                "    Blend SrcAlpha OneMinusSrcAlpha " +
                "    ZWrite Off Cull Off Fog { Mode Off } " +
                "    BindChannels {" +
                "     Bind \"vertex\", vertex Bind \"color\", color }} } }");
            // Keeps the material and its shader out of the hierarchy and out of saved scenes.
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    public static void DrawQuad(Vector3[] quad)
    {
        // Only logs a warning. The array is still queued, and vertices past the fourth are ignored
        // when drawing.
        if (quad.Length > 4)
            Debug.LogWarning("quad can only have 4 vertices");

        quads.Add(quad);
        quadColors.Add(Color.black);
    }

    public static void DrawQuad(Vector3[] quad, Color color)
    {
        if (quad.Length > 4)
            Debug.LogWarning("quad can only have 4 vertices");

        quads.Add(quad);
        quadColors.Add(color);
    }

    public static void DrawLine(Vector3[] line)
    {
        lines.Add(line);
        lineColors.Add(Color.black);
    }

    public static void DrawLine(Vector3[] line, Color color)
    {
        lines.Add(line);
        lineColors.Add(color);
    }                  

    void OnPostRender()
    {
        CreateLineMaterial();

        lineMaterial.SetPass(0);

        GL.Begin(GL.QUADS);

        foreach (Vector3[] quad in quads)
        {
            // IndexOf matches the first entry holding the same array, so an array queued twice
            // takes the color of its first entry.
            GL.Color(quadColors[quads.IndexOf(quad)]);
            GL.Vertex3(quad[0].x, quad[0].y, quad[0].z);
            GL.Vertex3(quad[1].x, quad[1].y, quad[1].z);
            // Corners are sent in the order 0, 1, 3, 2. The array therefore lists the two corners
            // of one edge and then the two of the opposite edge.
            GL.Vertex3(quad[3].x, quad[3].y, quad[3].z);
            GL.Vertex3(quad[2].x, quad[2].y, quad[2].z);
        }
        GL.End();

        GL.Begin(GL.LINES);

        foreach (Vector3[] line in lines)
        {
            GL.Color(lineColors[lines.IndexOf(line)]);

            // Consecutive points become segments, so 3 points give 2 segments and a single point
            // draws nothing.
            for (int i = 0; i < line.Length - 1; i++)
            {
                GL.Vertex3(line[i].x, line[i].y, line[i].z);
                GL.Vertex3(line[i + 1].x, line[i + 1].y, line[i + 1].z);
            }
        }
        GL.End();

        quads.Clear();
        quadColors.Clear();
        lines.Clear();
        lineColors.Clear();
    }
}
