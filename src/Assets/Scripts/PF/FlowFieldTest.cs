/*
 * Builds a grid of VectorDisplay objects, one per cell, and redraws them from one flow field held
 * by the FlowField singleton. Initialize must run before Show, because Show reads the instances
 * array; index picks which flow field is drawn.
 */
using UnityEngine;

public class FlowFieldTest : MonoBehaviour
{
    public bool showField;
    public int index;
    public VectorDisplay prefab;
    public VectorDisplay[,] instances;

    public void Initialize(int x, int y)
    {
        instances = new VectorDisplay[x, y];
        for (int i = 0; i < x; i++)
        {
            for (int j = 0; j < y; j++)
            {
                // Each display sits at its cell centre on the XZ plane, e.g. cell (2,3) at (2.5,
                // 0, 3.5).
                Vector3 pos = new Vector3(i + 0.5f, 0f, j + 0.5f);
                VectorDisplay instance = Instantiate(prefab, pos, Quaternion.identity);
                instance.transform.SetParent(this.transform);
                instances[i, j] = instance;
                // showField only sets visibility here, at creation.
                instance.gameObject.SetActive(showField);
            }
        }
    }
    public void Show()
    {
        // An index past the list's end leaves the displays unchanged.
        if (index >= FlowField.GetInstance().flowFields.Count)
        {
            return;
        }

        for (int x = 0; x < instances.GetLength(0); x++)
        {
            for (int y = 0; y < instances.GetLength(1); y++)
            {
                var vectorField = FlowField.GetInstance().flowFields[index].GetVectorFieldXY(x, y);
                // The field vector's y becomes world Z, so arrows lie flat on the ground.
                instances[x, y].Set(new Vector3(vectorField.x, 0f, vectorField.y));
            }
        }
    }
}
