/*
 * Shows one stack of a resource, up to max units, in a slot by keeping a single child
 * ResourceInstance in step with the count. UpdateResource clamps the count into 0..max. It
 * destroys the child when the count is empty; otherwise it creates or replaces the child so its
 * type matches, and tells it how many to show.
 */
using UnityEngine;

public class StorageSlot : MonoBehaviour
{
    public int max = 12;
    public int currentNumber = 0;

    ResourceInstance resourceInstance;
    public Resource currentType;

    public void UpdateResource(Resource type, int number)
    {
        // The type is stored even when the count turns out to be zero, so an emptied slot still
        // reports the last type it was given.
        currentType = type;
        currentNumber = number;
        if (currentNumber > max)
        {
            currentNumber = max;
        }

        if (currentNumber <= 0)
        {
            currentNumber = 0;
            if (resourceInstance != null)
            {
                Destroy(resourceInstance.gameObject);
                resourceInstance = null;
            }
        }
        else
        {
            if (resourceInstance == null)
            {
                resourceInstance = Instantiate(GameController.GetInstance().resourceData.GetResourceObject(type), transform);
                // The new child's local scale is forced to 1, whatever scale the prefab carries.
                resourceInstance.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                // A change of type replaces the whole child object rather than reusing it, so the
                // right prefab is shown.
                if (resourceInstance.myType != type)
                {
                    Destroy(resourceInstance.gameObject);
                    resourceInstance = Instantiate(GameController.GetInstance().resourceData.GetResourceObject(type), transform);
                    resourceInstance.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            resourceInstance.Show(currentNumber);
        }
    }
}
