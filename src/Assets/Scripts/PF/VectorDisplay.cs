using UnityEngine;

// one arrow of the flow-field debug grid: points along the direction, hidden where there is none
public class VectorDisplay : MonoBehaviour
{
    public GameObject arrow;

    public void Set(Vector3 direction)
    {
        bool hasDirection = direction.sqrMagnitude > 0f;
        arrow.SetActive(hasDirection);
        if (hasDirection)
        {
            transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
    }
}
