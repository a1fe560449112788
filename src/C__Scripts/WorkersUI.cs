using UnityEngine;

public class WorkersUI : MonoBehaviour
{
    public void Show(Jobs job)
    {
    }
}
