/*
 * Draws a smoothed line on the attached LineRenderer, tiles its texture by length and tints it red
 * from a chosen input point onward. GenerateLine gets the denser path and the blocked point's new
 * index from LineSmoother.SmoothLine, then turns that index into a 0–1 gradient position by arc
 * length. InitLine must run before GenerateLine or SetAlpha, which both use the cached line.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class CurvedLineRenderer : MonoBehaviour
{
    /// <summary>
    /// Texture repeats per world unit; the texture's X scale is the total line length times this
    /// value.
    /// </summary>
    [SerializeField] public float onePointSize = 1;

    public float lineSegmentSize = 0.15f;
    public float lineWidth = 0.1f;
    public LineRenderer line;

    public void InitLine()
    {
        line = GetComponent<LineRenderer>();
    }

    /// <summary>
    /// blockedIndex indexes linePoints, with -1 meaning nothing is blocked and 0 making the whole
    /// line red.
    /// </summary>
    public void GenerateLine(Vector3[] linePoints, int blockedIndex)
    {
        Vector3[] processedLine = LineSmoother.SmoothLine(linePoints, lineSegmentSize, blockedIndex, out var segmentBlockedIndex);
        line.positionCount = processedLine.Length;
        line.SetPositions(processedLine);
        line.startWidth = lineWidth;
        line.endWidth = lineWidth;

        // With two or fewer smoothed points, the texture scale and gradient keep their previous
        // values.
        if (processedLine.Length > 2)
        {
            float lineLenght = 0f;
            float blockedLenght = 0f;

            for (int i = 1; i < processedLine.Length; i++)
            {
                lineLenght += Vector3.Distance(processedLine[i - 1], processedLine[i]);
                if (i == segmentBlockedIndex)
                {
                    blockedLenght = lineLenght;
                }
            }
            // Share of arc length before the blocked vertex, e.g. 4 of 10 gives 0.4: white up to
            // 0.39, then red to the end.
            float blockedPercent = blockedLenght / lineLenght;
            line.material.SetTextureScale("_MainTex", new Vector2(lineLenght * onePointSize, 1));

            UnityEngine.Gradient gradient = new UnityEngine.Gradient();
            if (blockedIndex == -1)
            {
                gradient.SetKeys(
                    new GradientColorKey[]
                    {
                        new GradientColorKey(Color.white, 0.0f),
                        new GradientColorKey(Color.white, 1.0f)
                    },
                    new GradientAlphaKey[]
                    {
                        new GradientAlphaKey(1.0f, 0.0f),
                        new GradientAlphaKey(1.0f, 1.0f)
                    });
            }
            else
            {
                gradient.SetKeys(
                    new GradientColorKey[]
                    {
                        new GradientColorKey(blockedIndex == 0 ? Color.red : Color.white, 0.0f),
                        new GradientColorKey(blockedIndex == 0 ? Color.red : Color.white, blockedPercent - 0.01f),
                        new GradientColorKey(Color.red, blockedPercent),
                        new GradientColorKey(Color.red, 1.0f)
                    },
                    new GradientAlphaKey[]
                    {
                        new GradientAlphaKey(1.0f, 0.0f),
                        new GradientAlphaKey(1.0f, 1.0f)
                    });
            }
            line.colorGradient = gradient;
        }
    }

    public void SetAlpha(float alpha)
    {
        // Keeps the color keys and sets one uniform alpha; assigning the gradient back applies the
        // change.
        UnityEngine.Gradient gradient = line.colorGradient;
        gradient.alphaKeys = new GradientAlphaKey[]
        {
            new GradientAlphaKey(alpha, 0f),
            new GradientAlphaKey(alpha, 1f)
        };
        line.colorGradient = gradient;
    }
}
