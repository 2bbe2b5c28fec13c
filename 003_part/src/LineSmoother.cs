/*
 * Makes a sparse point list into a denser smooth path by fitting one AnimationCurve per axis
 * through the points and sampling between them, and reports where a chosen input point lands in
 * the output.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineSmoother : MonoBehaviour
{
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize, int blockedIndex, out int segmentBlockedIndex)
    {
        segmentBlockedIndex = 0;

        AnimationCurve curveX = new();
        AnimationCurve curveY = new();
        AnimationCurve curveZ = new();

        Keyframe[] keyframesX = new Keyframe[inputPoints.Length];
        Keyframe[] keyframesY = new Keyframe[inputPoints.Length];
        Keyframe[] keyframesZ = new Keyframe[inputPoints.Length];

        // Curve time is the point index, so any t between k and k+1 falls between points k and
        // k+1.
        for (int i = 0; i < inputPoints.Length; i++)
        {
            keyframesX[i] = new Keyframe(i, inputPoints[i].x);
            keyframesY[i] = new Keyframe(i, inputPoints[i].y);
            keyframesZ[i] = new Keyframe(i, inputPoints[i].z);
        }
        curveX.keys = keyframesX;
        curveY.keys = keyframesY;
        curveZ.keys = keyframesZ;

        for (int i = 0; i < inputPoints.Length; i++)
        {
            // Smooths each key's in and out tangents so the curves have no corners at the input
            // points.
            curveX.SmoothTangents(i, 0);
            curveY.SmoothTangents(i, 0);
            curveZ.SmoothTangents(i, 0);
        }

        List<Vector3> verticesList = new();
        for (int k = 0; k < inputPoints.Length; k++)
        {
            verticesList.Add(inputPoints[k]);
            if (blockedIndex == k)
            {
                // Output index of the requested input point; stays 0 when blockedIndex matches no
                // input index.
                segmentBlockedIndex = verticesList.Count - 1;
            }

            if (k + 1 < inputPoints.Length)
            {
                // l is the floored count of segmentSize steps in the gap, and l-1 samples are
                // added, e.g. 0.5 apart with size 0.15 gives l 3 and samples at k+1/3 and k+2/3.
                int l = (int)(Vector3.Distance(inputPoints[k], inputPoints[k + 1]) / segmentSize);
                for (int i = 1; i < l; i++)
                {
                    float t = (float)i / l + k;
                    Vector3 point = new(curveX.Evaluate(t), curveY.Evaluate(t), curveZ.Evaluate(t));
                    verticesList.Add(point);
                }
            }
        }

        return verticesList.ToArray();
    }
}
