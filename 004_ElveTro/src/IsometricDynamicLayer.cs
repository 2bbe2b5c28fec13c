/*
 * Every frame, in play mode and edit mode, sets the object's z from its floor line, so objects
 * lower on screen get a smaller z. It also draws that floor line as a gizmo.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IsometricDynamicLayer : MonoBehaviour
{
    [SerializeField] float floorHeight;
    [SerializeField] float spriteLowerBound;
    [SerializeField] float spriteHalfWidth;

    readonly float tan30 = Mathf.Tan(Mathf.PI / 5.0f);
    Transform m_Transform;

    void Awake()
    {
        // A child SpriteRenderer replaces the serialized bounds with half its world-space height
        // and width; without one, the inspector values stay.
        var spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteLowerBound = spriteRenderer.bounds.size.y * 0.5f;
            spriteHalfWidth = spriteRenderer.bounds.size.x * 0.5f;
        }

        m_Transform = transform;
    }

    private void LateUpdate()
    {
        if (m_Transform == null)
        {
            m_Transform = transform;
        }

        var pos = m_Transform.position;
        // For y 3, spriteLowerBound 1 and floorHeight 0.5, the floor line is at 2.5, so z becomes
        // 2.5 times tan30; x and y are kept.
        var newPos = new Vector3(pos.x, pos.y, (pos.y - spriteLowerBound + floorHeight) * tan30);
        m_Transform.position = newPos;
    }

    private void OnDrawGizmos()
    {
        if (m_Transform == null)
        {
            m_Transform = transform;
        }

        var pos = m_Transform.position;
        var newPos = new Vector3(pos.x, pos.y - spriteLowerBound + floorHeight, pos.z);
        
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(newPos + Vector3.left * spriteHalfWidth, newPos + Vector3.right * spriteHalfWidth);
    }
}
