/*
 * Scales the object linearly with camera zoom, even in the editor; a zoom of 0.5 with the defaults
 * gives 0.01 + 0.04 * 0.5 = 0.03.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleWithCameraZoom : MonoBehaviour
{
    public float minScale = 0.01f;
    public float maxScale = 0.05f;

    [Range(0, 1)]
    public float scaleLevel;

    void LateUpdate()
    {
        scaleLevel = CameraMovement.CurrentZoom;
        var scale = minScale + (maxScale - minScale) * scaleLevel;
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
