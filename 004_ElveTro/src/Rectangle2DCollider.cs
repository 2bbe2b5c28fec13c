/*
 * At Start, replaces the PolygonCollider2D's paths with rectangles. Path 0 is centered on the
 * object with the given size, and each RectData adds one more path centered at its own position.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RectData
{
    public Vector2 size;
    public Vector2 position;
}

[RequireComponent(typeof(PolygonCollider2D))]
public class Rectangle2DCollider : MonoBehaviour
{
    [SerializeField] public Vector2 size;
    [SerializeField] public List<RectData> rectDatas;

    void Start()
    {
        var collider = GetComponent<PolygonCollider2D>();

        // Corners run bottom-left, top-left, top-right, bottom-right, so a size of (2,1) gives
        // (-1,-0.5), (-1,0.5), (1,0.5), (1,-0.5).
        var points = new Vector2[4];
        var half = size * 0.5f;

        points[0] = new Vector2(-half.x, -half.y);
        points[1] = new Vector2(-half.x, half.y);
        points[2] = new Vector2(half.x, half.y);
        points[3] = new Vector2(half.x, -half.y);

        // The path count is set before SetPath writes to index 1 and up; an empty rectDatas leaves
        // only the main rectangle.
        collider.pathCount = rectDatas.Count + 1;

        collider.SetPath(0, points);
        var _offset = 1;
        foreach (var rectData in rectDatas)
        {
            points = new Vector2[4];
            half = rectData.size * 0.5f;
            points[0] = rectData.position + new Vector2(-half.x, -half.y);
            points[1] = rectData.position + new Vector2(-half.x, half.y);
            points[2] = rectData.position + new Vector2(half.x, half.y);
            points[3] = rectData.position + new Vector2(half.x, -half.y);

            collider.SetPath(_offset, points);
            _offset++;
        }
    }
}
