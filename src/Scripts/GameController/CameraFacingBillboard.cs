/*
 * Turns the object every frame, even in the editor, to face the main camera's horizontal view
 * direction while staying upright.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFacingBillboard : MonoBehaviour
{
    void LateUpdate()
    {
        Vector3 targetPosition = transform.position + Camera.main.transform.rotation * Vector3.forward;
        targetPosition.y = transform.position.y;
        transform.LookAt(targetPosition, Vector3.up);
    }
}
