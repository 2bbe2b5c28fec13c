/*
 * Uses the same floor-line depth rule as IsometricDynamicLayer, but z is computed only once in
 * Start, so later moves keep the old z. The gizmo marks the floor line.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IsometricStaticLayer : MonoBehaviour
{
    [SerializeField] float floorHeight;
    [SerializeField] float spriteLowerBound;
    [SerializeField] float spriteHalfWidth;

    readonly float tan30 = Mathf.Tan(Mathf.PI / 5.0f);
    Transform m_Transform;

    void Awake()
    {
        // The bounds come from a child SpriteRenderer's world-space size when one exists, and
        // otherwise from the serialized fields.
        var spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteLowerBound = spriteRenderer.bounds.size.y * 0.5f;
            spriteHalfWidth = spriteRenderer.bounds.size.x * 0.5f;
        }

        m_Transform = transform;
    }

    void Start()
    {
        Calculate();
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

        var halfwidth = spriteHalfWidth;
        // A zero half-width, such as with no SpriteRenderer and an unset field, falls back to 0.5
        // so the gizmo line still has length.
        if (halfwidth == 0)
        {
            halfwidth = 0.5f;
        }

        Gizmos.DrawLine(newPos + Vector3.left * halfwidth, newPos + Vector3.right * halfwidth);
    }

    private void Calculate()
    {
        if (m_Transform == null)
        {
            m_Transform = transform;
        }

        var pos = m_Transform.position;
        // Only z changes, becoming the floor line's height times tan30, so a higher floor line
        // gives a larger z.
        var newPos = new Vector3(pos.x, pos.y, (pos.y - spriteLowerBound + floorHeight) * tan30);

        m_Transform.position = newPos;
    }
}
