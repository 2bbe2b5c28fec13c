/*
 * Recolours a UI graphic's vertices with a vertical gradient from bottomColor at its lowest vertex
 * to topColor at its highest.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	[SerializeField] Color32 topColor = Color.white;
	[SerializeField] Color32 bottomColor = Color.black;

    /// <summary>
    /// Expands the mesh into a triangle stream, recolours it, and replaces the mesh contents with
    /// the result. An inactive component leaves the mesh unchanged.
    /// </summary>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        var vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);

        ModifyVertices(vertexList);

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    public void ModifyVertices(List<UIVertex> vertexList)
    {
        var count = vertexList.Count;
        if (count == 0)
        {
            return;
        }

		float bottomY = vertexList[0].position.y;
		float topY = vertexList[0].position.y;

		// Both bounds start at the first vertex, so one pass finds the lowest and highest y.
		for (int i = 1; i < count; i++) {
			float y = vertexList [i].position.y;
			if (y > topY) {
				topY = y;
			} else if (y < bottomY) {
				bottomY = y;
			}
		}

        float height = topY - bottomY;

        for (int i = 0; i < count; i++)
        {
            UIVertex uiVertex = vertexList[i];
            // t is the vertex's share of the height: with bottomY 0 and topY 100, a vertex at y 25
            // gets the colour a quarter of the way from bottomColor to topColor.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / height);
            vertexList[i] = uiVertex;
        }
    }
}
