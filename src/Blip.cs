/*
 * Positions this UI element on a parent MiniMap so it follows a target's world position,
 * optionally clamped inside the map.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blip : MonoBehaviour
{
    public Transform target;
    public bool KeepInBounds;
    MiniMap[] map;
    RectTransform myRect;
    public bool LockScale;
    public bool LockRotation;

    // Use this for initialization
    void Start()
    {
        map = GetComponentsInParent<MiniMap>();
        myRect = GetComponentInParent<RectTransform>();

    }

    /// <summary>
    /// Runs after all Update calls, so the target has already moved this frame.
    /// </summary>
    void LateUpdate()
    {
        Vector2 p = map[0].TransformPosition(target.position);
        if (KeepInBounds)
            p = map[0].MoveInside(p);
        myRect.localPosition = p;

}
}
