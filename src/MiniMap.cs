using UnityEngine;

/// <summary>
/// Sits on the minimap panel, with the blips as its children. Maps world positions onto the panel
/// as seen from the centre object (the car), scaled by zoom.
/// </summary>
public class MiniMap : MonoBehaviour
{
    public Transform center;
    public float zoom = 1.0f;

    /// <summary>
    /// The offset on the ground plane (x, z) from the centre object, scaled: a position on the
    /// panel, whose middle is the centre object.
    /// </summary>
    public Vector2 TransformPosition(Vector3 position)
    {
        Vector3 offset = position - center.position;
        return new Vector2(offset.x * zoom, offset.z * zoom);
    }

    /// <summary>
    /// Keeps a point inside the panel's rect, so that a point off the map sits on its edge.
    /// </summary>
    public Vector2 MoveInside(Vector2 point)
    {
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        point.x = Mathf.Clamp(point.x, -size.x / 2, size.x / 2);
        point.y = Mathf.Clamp(point.y, -size.y / 2, size.y / 2);
        return point;
    }
}
