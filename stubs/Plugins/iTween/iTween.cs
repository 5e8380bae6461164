// Stand-in of iTween's PointOnPath: a Catmull-Rom point through the path, ends clamped.
using UnityEngine;

public class iTween
{
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        int last = path.Length - 1;
        if (last < 1)
            return path[0];
        float t = Mathf.Clamp01(percent) * last;
        int i = System.Math.Min((int)t, last - 1);
        float u = t - i;
        // End points repeat here; iTween extrapolates one beyond each end.
        Vector3 a = path[System.Math.Max(i - 1, 0)];
        Vector3 b = path[i];
        Vector3 c = path[i + 1];
        Vector3 d = path[System.Math.Min(i + 2, last)];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
            + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (-a + c) * u
            + 2f * b);
    }
}
